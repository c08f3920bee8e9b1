using System;

namespace LoyaltyCard.Model.Events
{
    //Event args for File downloaded event
    public class DownloadEventArgs : EventArgs
    {
        /// <summary>
        /// A public field rather than a property, set once by the constructor.
        /// </summary>
        public bool FileSaved;
        public DownloadEventArgs(bool fileSaved)
        {
            FileSaved = fileSaved;
        }
    }
}
