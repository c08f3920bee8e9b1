// Stand-in phone: the file service that the Android head hands the app on a phone
// (IFilesService). It downloads into the phone's storage and reports a file it opens.
using System;
using System.IO;
using System.Net.Http;
using Acr.UserDialogs;
using LoyaltyCard.Interfaces;
using LoyaltyCard.Model.Events;
using Xamarin.Forms;

namespace Phone
{
    class Datoteke : IFilesService
    {
        readonly Telefon telefon;

        public Datoteke(Telefon telefon, string folder)
        {
            this.telefon = telefon;
            StorageDirectory = folder;
        }

        public string StorageDirectory { get; }

        public event EventHandler<DownloadEventArgs> OnFileDownloaded;

        public async void DownloadFile(string url, string folder, string filename)
        {
            UserDialogs.Instance.ShowLoading("Provjeravam podatke.\nMolim pričekajte.");
            bool spaseno;
            try
            {
                var put = Path.Combine(StorageDirectory, folder, Path.GetFileName(filename));
                Directory.CreateDirectory(Path.GetDirectoryName(put));
                File.WriteAllBytes(put, await new HttpClient().GetByteArrayAsync(url));
                spaseno = true;
            }
            catch (Exception)
            {
                spaseno = false;
            }
            UserDialogs.Instance.HideLoading();
            OnFileDownloaded?.Invoke(this, new DownloadEventArgs(spaseno));
            if (spaseno) await Application.Current.MainPage.DisplayAlert("Info....", "Uspješno ste skinuli označenu verziju.", "OK");
            else await Application.Current.MainPage.DisplayAlert("Greška!", "Desila se greška u skidanju file-a.", "OK");
        }

        // As on Android, the file is looked for among the downloads.
        public void OpenFile(string path)
        {
            var datoteka = Path.Combine(StorageDirectory, "Apk", Path.GetFileName(path));
            telefon.Javi(File.Exists(datoteka) ? "opens " + datoteka + " (" + new FileInfo(datoteka).Length + " bytes)" : "No application available");
        }
    }
}
