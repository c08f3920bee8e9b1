/*
 * Builds the main tabbed screen for a signed-in loyalty card holder from static values in
 * ParametriTMP, which must be set before the page is created. The constructor assigns the list
 * templates, shows the card number as a barcode, starts the promotions download without waiting
 * for it and fills the profile labels. Each time the page appears it reloads the card data and
 * then runs a background version check. Leaving the app and logging out both ask first; logging
 * out also deletes the stored login before closing the main window.
 */
using LoyaltyCard.Klase;
using LoyaltyCard.Model;
using Newtonsoft.Json;
using Plugin.FirebasePushNotification;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Glavna : TabbedPage
    {
        /// <summary>
        /// Runs each time the page appears: loads the card's balance into the purchases tab and
        /// checks for a newer version. Any error is shown as an alert after the loading dialog is
        /// hidden.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Prikupljam podatke.\nMolim pričekajte.", Acr.UserDialogs.MaskType.None);

                // The pause yields to the UI so the loading overlay can show before the data load
                // begins.
                await Task.Delay(500);

                var appVersion = Xamarin.Essentials.VersionTracking.CurrentVersion;
                var platform = Device.RuntimePlatform;

                string brkart = ParametriTMP.BrojKartice;

                // Awaited before HideLoading, so the overlay stays up for the whole load.
                await napunistanje(brkart);

                Acr.UserDialogs.UserDialogs.Instance.HideLoading();

                // Not awaited and declared async void, so it runs after the overlay is gone and
                // its failures never reach this catch.
                update_version(appVersion, platform);

                // Skipped when the load throws.
                base.OnAppearing();


            }
            catch (Exception z)
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                await DisplayAlert("Greška", z.Message.ToString(), "OK");
            }
        }



        /// <summary>
        /// Downloads the promotions, strips HTML from each short description, binds the list to
        /// ProductsCollectionView and returns it. An empty body or malformed JSON yields a new
        /// empty list. A non-success status returns the empty list created below and leaves
        /// ItemsSource unchanged. Every path hides the overlay, and other errors are rethrown.
        /// </summary>
        public async Task<List<AkcijaProduct>> GetAkcije()
        {
            try
            {
                Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Prikupljam podatke.\nMolim pričekajte.", null);

                await Task.Delay(300);

                List<AkcijaProduct> dir = new List<AkcijaProduct>();
                string RequestUri = "https://loyalty-shop.example/wp-json/shop/v3/" + "akcija-products";

                // The BaseAddress is the same full URL, and GetAsync is called with that absolute
                // URI.
                var httpClient = new HttpClient { BaseAddress = new Uri(RequestUri) };

                var response = await httpClient.GetAsync(RequestUri);

                // ✅ Provera statusa i prazan JSON
                if (response.IsSuccessStatusCode)
                {
                    var jsonResult = await response.Content.ReadAsStringAsync();

                    // 📌 **Provera prazan JSON odgovor**
                    if (string.IsNullOrEmpty(jsonResult))
                    {
                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                        return new List<AkcijaProduct>();
                    }

                    // 📌 **Deserializacija JSON podataka**
                    try
                    {
                        // A body of the literal JSON null deserializes to null, so dir becomes
                        // null, the block below is skipped and null is returned.
                        dir = JsonConvert.DeserializeObject<List<AkcijaProduct>>(jsonResult);
                    }
                    catch (JsonException)
                    {
                        // Malformed JSON is treated as "no promotions" rather than as an error.
                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                        return new List<AkcijaProduct>();
                    }

                    if (dir != null)
                    {
                        foreach (var s in dir)
                        {
                            // Null entries in the array stay in the list but are not cleaned.
                            if (s != null)
                            {
                                s.ShortDescription = Klase.Funkcije.RemoveHtmlTags(s.ShortDescription);
                            }
                        }

                        if (dir.Count > 0)
                        {
                            ProductsCollectionView.ItemsSource = dir;
                        }
                        else
                        {
                            // Clearing the source removes items left from an earlier load.
                            ProductsCollectionView.ItemsSource = null;
                        }
                    }
                }

                Acr.UserDialogs.UserDialogs.Instance.HideLoading();

                return await Task.FromResult(dir);
            }
            catch (Exception )
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                // Bare throw keeps the original stack trace.
                throw; 
            }
        }

        /// <summary>
        /// Returning true cancels the default back navigation. The question runs after this method
        /// returns, and "Yes" closes the main window.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                var result2 = await DisplayAlert("Pitanje", "Želite li izaći iz aplikacije ?", "Yes", "No");
                if (result2 == true)
                {
                    System.Diagnostics.Process.GetCurrentProcess().CloseMainWindow();
                }

            });

            return true;
        }

        public Glavna()
        {
            try
            {
                InitializeComponent();
                ProductsCollectionView.ItemTemplate = CreateOfferTemplate();
                PrometCollectionView.ItemTemplate = new DataTemplate(LoadDataTemplate);
            
                // An empty card number clears the barcode instead of encoding an empty value.
                if (string.IsNullOrEmpty(ParametriTMP.BrojKartice)) { txtbarkod.BarcodeValue = null; }
                else { txtbarkod.BarcodeValue = ParametriTMP.BrojKartice; }
                
                // The returned task is discarded. Even a failure before the first await is stored
                // in that task, so the catch below never sees it.
                GetAkcije();

                napunipodatakeokorisniku();
            }
            catch (Exception )
            { }
        }

        /// <summary>
        /// Offers the Upgrade page when the newest version listed for this client is newer than
        /// the installed one. A failed check leaves the page as it is.
        /// </summary>
        async void update_version(string appVersion, string platform)
        {
            try
            {
                var verzije = await Sistem.UpgradeHelper.GetVerzijaAPI();
                // Picks the entry with the highest Verzija but compares its VerzijaOznaka as a
                // System.Version. For example, "1.10" beats an installed "1.2", because 10 > 2
                // component-wise. An unparsable installed version throws and is silently ignored.
                // The alert is only shown when the version is newer.
                var najnovija = verzije?.OrderByDescending(v => v.Verzija).FirstOrDefault();
                if (najnovija != null && Version.TryParse(najnovija.VerzijaOznaka, out var nova) && nova > Version.Parse(appVersion)
                    && await DisplayAlert("Nova verzija", "Dostupna je nova verzija aplikacije " + najnovija.VerzijaOznaka + ". Želite li je preuzeti ?", "Da", "Ne"))
                {
                    await Navigation.PushAsync(new Sistem.Upgrade());
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Copies six ParametriTMP values straight into the profile labels, with no formatting.
        /// </summary>
        void napunipodatakeokorisniku()
        {
            string imeiprezime = ParametriTMP.ImeiPrezime;
            string adresa = ParametriTMP.Adresa;
            string grad = ParametriTMP.Grad;
            string telefon = ParametriTMP.Telefon;
            string email = ParametriTMP.Email;
            string kartica = ParametriTMP.BrojKartice;

            txtimeprezime.Text = imeiprezime;
            txtadresa.Text = adresa;
            txtgrad.Text = grad;
            txttelefon.Text = telefon;
            txtemail.Text = email;
            txtbrkartice.Text = kartica;
        }

        private async void btnodjavise_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The try only covers scheduling the dialog. Errors inside the lambda are not
                // caught here, and ObrisiLogin handles its own.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var result = await DisplayAlert("Pitanje", "Želite li se želite odjaviti iz aplikacije ?", "Da", "Ne");
                    if (result == true)
                    {
                        ObrisiLogin();
                    }
                });
            }
            catch (Exception x)
            {
                await DisplayAlert("Greška.", x.Message.ToString(), "OK");
            }
        }
        /// <summary>
        /// The window closes only after the delete completes. If the delete throws, the app stays
        /// open and shows the error.
        /// </summary>
        async void ObrisiLogin()
        {
            try
            {
                await App.MyDB.DeleteLogin<tbl_Login>();
                System.Diagnostics.Process.GetCurrentProcess().CloseMainWindow();
            }
            catch (Exception x)
            {
                await DisplayAlert("Greška", x.Message.ToString(), "Zatvori");
            }
        }

        private async void btnupdate_Clicked(object sender, EventArgs e)
        {
            // Opens the upgrade page directly, without the version comparison done in
            // update_version.
            await Navigation.PushAsync(new Sistem.Upgrade());
        }
    }
}
