/*
 * Loads a list of BirackaMjesta records, lets the user filter it by code or name and pick one,
 * then opens PrenosNaSklStavke for the picked record. OnAppearing starts GetBM, which fills the
 * list control aa. Typing in txtpretraga narrows that list, and selecting a row stores it and sets
 * selektovan, which the accept button checks before navigating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LoyaltyCard.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Prenos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrenosNaSkl : ContentPage

    {
        List<BirackaMjesta> BirackaMjesta;
        int uredno = 1;
        int ispravi;
        public bool selektovan;
        public int _Id;
        private BirackaMjesta IzabranoBM;
        public PrenosNaSkl()
        {
            InitializeComponent();

        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // GetBM is async void and not awaited, so focus moves to the search box while
                // loading is still running; GetBM handles its own errors.
                GetBM();
                txtpretraga.Focus();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        protected async void GetBM()
        {
            try
            {
                
                Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Dohvaćam podatke.\nMolim pričekajte.");
                await System.Threading.Tasks.Task.Delay(200);
                BirackaMjesta = await PrenosHelper.GetBm();
                // The full list stays in the BirackaMjesta field, so every filter pass searches
                // all records rather than the currently shown subset.
                aa.ItemsSource = BirackaMjesta;
                
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }
        private async void btnprihvati_Clicked(object sender, EventArgs e)
        {
            // IzabranoBM is only set by a selection, so a station must be picked first.
            if (selektovan)
                await Navigation.PushAsync(new PrenosNaSklStavke(IzabranoBM));
            else
                await DisplayAlert("Greška!", "Morate označiti red.", "Ok");
        }
        private void txtpretraga_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Typed text is upper-cased and matched with case-sensitive Contains against
                // PsCode or PsName, e.g. "za" searches for "ZA"; typing before loading finishes
                // leaves BirackaMjesta null, and the exception goes to the alert.
                aa.ItemsSource = BirackaMjesta.Where(p => p.PsCode.Contains(txtpretraga.Text.ToUpper()) || p.PsName.Contains(txtpretraga.Text.ToString().ToUpper()));
            }
            catch (Exception ex)
            {

                DisplayAlert("Greška", ex.ToString(), "OK");
            }

        }
        private async void aa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Takes the first selected item; an empty selection throws and is reported by the
                // catch below.
                var izabraniRed = e.CurrentSelection[0] as BirackaMjesta;
                _Id = izabraniRed.Id;
                IzabranoBM = izabraniRed;
                // Once set, selektovan stays true even if later filtering hides the chosen record.
                selektovan = true;

            }
            catch (Exception ex)
            {

                await DisplayAlert("Greška", ex.ToString(), "OK");
            }
        }

    }
}
