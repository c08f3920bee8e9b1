/*
 * Shows a list of app versions loaded through UpgradeHelper.GetVerzijaAPI and lets the user
 * download or open the file of the chosen one. Picking an item in aa stores its file name in
 * NazivFile and sets selektovan, and both buttons depend on that state, so a selection must come
 * first. The accept button asks for confirmation, subscribes to the files service's download event
 * and starts the download. When the event reports a saved file, the page opens it. The install
 * button opens the stored file name straight away.
 */
using DevExpress.XamarinForms.Editors;
using LoyaltyCard.Klase;
using LoyaltyCard.Model;
using LoyaltyCard.Model.Events;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Sistem{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Upgrade : ContentPage
    {
        private HttpClient client;
        private readonly LoyaltyCard.Interfaces.IFilesService filesService;

        public static string webApiUrl = "http://updates.example/api/tverzijakomitent";
        public bool selektovan = false;
        public string NazivFile;

        public Upgrade()
        {
            InitializeComponent();


            client = new HttpClient();
            filesService = DependencyService.Get<Interfaces.IFilesService>();
        }
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // A null result leaves the list untouched, and no loading dialog is shown.
                var ucitaj=await UpgradeHelper.GetVerzijaAPI();
                if(ucitaj!=null)
                {
                    Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Provjeravam podatke.\nMolim pričekajte.");
                    // Keeps the loading dialog up for at least 300 ms before the items are bound.
                    await System.Threading.Tasks.Task.Delay(300);
                    aa.ItemsSource = ucitaj;
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška", ex.ToString(), "OK");
            }
        }
        public async System.Threading.Tasks.Task<System.Collections.Generic.List<UpgradeModel>> GetRepositoriesAsync(string uri)
        {
            // Stays null when the status is not a success or when any exception occurs, so callers
            // must check for null.
            System.Collections.Generic.List<UpgradeModel> repositories = null;
            try
            {
                HttpResponseMessage response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    repositories = JsonConvert.DeserializeObject<System.Collections.Generic.List<UpgradeModel>>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception)
            {

            }

            return repositories;
        }

        public ICommand DownloadApkFileCommand { get; private set; }
        public ICommand OpenApkFileCommand { get; private set; }

        private async void btnprihvati_Clicked(object sender, EventArgs e)
        {
            if(selektovan)
            {
                bool answer = await DisplayAlert("Pitanje !", "Želite li skinuti označenu verziju aplikacije ?", "Da", "Ne");
                if (answer == true)
                {
                    // Not awaited: the download finishes through the OnFileDownloaded event, not
                    // through this call.
                    DownloadApkAsync();
                }
            }
            else
            {
                await DisplayAlert("Greška","Morate označiti stavku.","OK");
            }
        }

        /// <summary>
        /// The downloaded version is opened once its download has finished.
        /// </summary>
        private void FilesService_OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            // Unsubscribing first means each download opens the file once. Without it, every later
            // download would add another handler.
            filesService.OnFileDownloaded -= FilesService_OnFileDownloaded;
            if (e.FileSaved)
            {
                // NazivFile is read when the download completes, so a selection changed in the
                // meantime opens the newer name.
                filesService.OpenFile(NazivFile);
            }
        }

        private void DownloadApkAsync()
        {
            filesService.OnFileDownloaded += FilesService_OnFileDownloaded;
            // The customer code and the file name go into the query, and the file is saved under
            // "Apk" with that same name.
            filesService.DownloadFile(@"https://updates.example/api/Downloads/download?komp=" +ParametriTMP.SifraKomitenta + "&file=" + NazivFile, "Apk", NazivFile);
        }

        private void aa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var selection = e.CurrentSelection;
                // An empty selection, or an item that is not an UpgradeModel, throws here, and the
                // catch shows the exception. selektovan is never reset to false afterwards.
                var ucitaj = selection[0] as UpgradeModel;
                NazivFile = ucitaj.NazivFile;
                selektovan = true;
            }
            catch (Exception ex)
            {
                DisplayAlert("Greška",ex.ToString(),"OK");
               
            }
        }

        private async void btninstall_Clicked(object sender, EventArgs e)
        {
            if (selektovan)
            {
                // Nothing checks that this file was downloaded; the call relies on an earlier
                // download under the same name.
                filesService.OpenFile(NazivFile);
            }
            else
            {
                await DisplayAlert("Greška", "Morate označiti stavku.", "OK");
            }
        }
    }
}
