/*
 * Shows a komitent ID from App.MyDB in an entry and saves an edited one back. On appearing, the
 * first stored komitent's KomitentId fills the entry, or an alert says none is set. Accepting
 * needs a non-empty entry. Azuriraj then stores the value with DodajKomitenta and copies it into
 * ParametriTMP, and the page closes only if both steps succeed.
 */
using LoyaltyCard.Klase;
using LoyaltyCard.Model;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Parametri
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Komitent : ContentPage
    {
        #region Konstruktori
        public Komitent()
        {
            InitializeComponent();
        }
        #endregion

        #region Metode

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // ucitajParametre is async void and is not awaited, so Focus runs before the load
            // finishes and the entry text may change afterward.
            ucitajParametre();
            txtkomitent.Focus();
        }
        //********************************************************
        private async void ucitajParametre()
        {
            try
            {
                List<tbl_Komitent> lstkomt = new List<tbl_Komitent>();
                lstkomt = await App.MyDB.getKomitenti();
                // Only element 0 is shown; with an empty list the entry keeps whatever text it
                // had.
                if (lstkomt.Count > 0)
                {
                    txtkomitent.Text = lstkomt[0].KomitentId.ToString();
                }
                else
                {
                    await DisplayAlert("Greška", "Komitent nije podešen !\n Molimo podesite komitenta.", "Zatvori");
                    return;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška", ex.Message.ToString(), "Zatvori");
            }
        }
        //********************************************************
        private async void btnprihvati_Clicked(object sender, EventArgs e)
        {
            // Whitespace-only text passes this check and is saved as is.
            if (String.IsNullOrEmpty(txtkomitent.Text))
            {
                await DisplayAlert("Greška !", "Polje Komitent mora biti popunjeno !", "Zatvori");
                txtkomitent.Focus();
                return;
            }
            // The success alert and PopAsync run only once the save has succeeded; a failed save
            // shows its error and keeps the page open.
            if (await Azuriraj())
            {
                await DisplayAlert("Info", "Komitent je uspješno spašen !", "Zatvori");
                await Navigation.PopAsync();
            }
        }
        //************************************************
        private async System.Threading.Tasks.Task<bool> Azuriraj()
        {
            try
            {
                await App.MyDB.DodajKomitenta(new tbl_Komitent()
                {
                    KomitentId = txtkomitent.Text
                });
                // This runs only after DodajKomitenta completed; if it throws, the catch below
                // reports failure even though the database write already happened.
                podesiparametre();
                return true;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška", ex.Message.ToString(), "Zatvori");
                return false;
            }
        }
        //*************************************************
        private void podesiparametre()
        {
            try
            {
                ParametriTMP.set_SifraKomitenta(txtkomitent.Text);
            }
            catch (Exception)
            {
                // The rethrow hands the exception to Azuriraj's catch, which shows the message and
                // returns false.
                throw;
            }
        }
        #endregion
    }
}
