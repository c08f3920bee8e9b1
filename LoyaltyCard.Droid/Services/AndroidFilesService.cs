/*
 * Downloads a file into a folder under the app's external files directory and opens a file through
 * a FileProvider. Dependency registration exposes it to shared code as IFilesService. DownloadFile
 * shows a loading dialog, starts a WebClient download and returns without waiting.
 * DownloadCompleted then hides the dialog, raises OnFileDownloaded with a success flag and shows
 * an alert. OpenFile resolves the target under the Apk subfolder and asks Android to view it with
 * the MIME type taken from the extension.
 */
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Print;
using Android.Webkit;
using Android.Widget;
using AndroidX.Core.Content;
using Java.IO;
using LoyaltyCard.Droid.Services;
using LoyaltyCard.Interfaces;
using LoyaltyCard.Model.Events;
using Environment = System.Environment;
using File = Java.IO.File;
using Uri = global::Android.Net.Uri;

[assembly: Xamarin.Forms.Dependency(typeof(AndroidFilesService))]

namespace LoyaltyCard.Droid.Services
{
    public class AndroidFilesService : IFilesService
    {
        private string putanja = "";
        public event System.EventHandler<DownloadEventArgs> OnFileDownloaded;
        /// <summary>
        /// Async void, so callers cannot await it; the outcome arrives only through
        /// OnFileDownloaded.
        /// </summary>
        public async void DownloadFile(string url, string folder, string filename)
        {
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Provjeravam podatke.\nMolim pričekajte.");
            await Task.Delay(300);
            var sdCard = StorageDirectory;
            var folderPath = Path.Combine(sdCard, folder);
            // CreateDirectory does nothing if the folder already exists, so repeated downloads
            // into the same folder are fine.
            Directory.CreateDirectory(folderPath);

            try
            {
                
                WebClient client = new WebClient();
                // DownloadFileAsync returns immediately; network and write failures reach
                // DownloadCompleted through e.Error, while failures that occur while the download
                // is being started land in the catch below.
                client.DownloadFileCompleted += new AsyncCompletedEventHandler(DownloadCompleted);

                // Path.GetFileName keeps only the last segment, so a filename of "sub/app.apk" is
                // saved as "app.apk" directly in folderPath.
                var _path = Path.Combine(folderPath, Path.GetFileName(filename));
                putanja = _path;
                client.DownloadFileAsync(new System.Uri(url), _path);
            }
            catch (System.Exception)
            {
                // Failures are reported as false, but only when a handler is attached.
                if (OnFileDownloaded != null)
                {
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    OnFileDownloaded(this, new DownloadEventArgs(false));
                }
            }
        }
        public async void OpenFile(string path)
        {
            if (path is not null)
            {
                var sdCard = StorageDirectory;
                var folder = Path.Combine(sdCard, "Apk");                
                // Only the file name of path is used, so "/any/dir/app.apk" resolves to
                // "<StorageDirectory>/Apk/app.apk".
                var filepath = string.Concat(folder, "/", Path.GetFileName(path));

                // For "/x/app.apk" the file URI yields extension "apk", and MimeTypeMap maps that
                // to its registered MIME type.
                string extension = Android.Webkit.MimeTypeMap.GetFileExtensionFromUrl(Uri.FromFile(new File(path)).ToString());
                string mimeType = Android.Webkit.MimeTypeMap.Singleton.GetMimeTypeFromExtension(extension);

                Context context = Application.Context;
                // FileProvider requires the authority to match a provider declared for this
                // package; the returned content URI replaces a raw file path.
                var fileUri = FileProvider.GetUriForFile(context, context.PackageName + ".provider", new File(filepath));
                
                Intent intent = new Intent(Intent.ActionView);
                intent.SetDataAndType(fileUri, mimeType);
                intent.AddFlags(ActivityFlags.NewTask);
                // The read grant lets the receiving app open the content URI.
                intent.AddFlags(ActivityFlags.GrantReadUriPermission);

                Intent chooser = Intent.CreateChooser(intent, "Open with:");
                chooser.AddFlags(ActivityFlags.NewTask);

                try
                {
                    context.StartActivity(intent);
                }
                catch (System.Exception)
                {
                    Toast.MakeText(context, "No application available", ToastLength.Short).Show();
                }
            }
            else
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Greška!", "Označite verziju koju želite instalirati.","OK");
            }
        }
        private async void DownloadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // e.Error is set when the download failed; otherwise it is treated as a success.
            if (e.Error != null)
            {
                if (OnFileDownloaded != null)
                {
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    OnFileDownloaded(this, new DownloadEventArgs(false));
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Greška!", "Desila se greška u skidanju file-a.", "OK");
                }
            }
            else
            {
                if (OnFileDownloaded != null)
                {
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    OnFileDownloaded(this, new DownloadEventArgs(true));
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Info....", "Uspješno ste skinuli označenu verziju.", "OK");
                }                
            }
        }

        public string StorageDirectory
        {
            // GetExternalFilesDir(null) returns the root of the app-specific external storage
            // directory.
            get { return Application.Context.GetExternalFilesDir(null).AbsolutePath; }
        }
    }
}
