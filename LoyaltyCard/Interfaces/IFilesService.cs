/*
 * Declares file operations: a storage directory, downloading a URL to a folder and filename, a
 * download event, and opening a path.
 */
using System;
using LoyaltyCard.Model.Events;

namespace LoyaltyCard.Interfaces
{
    public interface IFilesService
    {
        string StorageDirectory { get; }
        void DownloadFile(string url, string folder, string filename);

        event EventHandler<DownloadEventArgs> OnFileDownloaded;
        void OpenFile(string path);
    }
}
