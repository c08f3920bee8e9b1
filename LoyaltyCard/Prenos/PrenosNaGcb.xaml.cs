/*
 * Loads a list of BirackaMjesta items through PrenosHelper.GetBm and shows them in the collection
 * view aa. Typing in txtpretraga narrows that view, and picking a row stores the item and sets
 * selektovan. The accept button then opens PrenosNaGcbStavke with the stored item. Each step
 * catches its own errors and shows them in an alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LoyaltyCard.Model;
using ZXing.Net.Mobile.Forms;
using Newtonsoft.Json;

namespace LoyaltyCard.Prenos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrenosNaGcb : ContentPage
    {
        /// <summary>
        /// Holds the full loaded list, so each search filters all items rather than the previous
        /// result.
        /// </summary>
        List<BirackaMjesta> BirackaMjesta;
        int ispravi = 0;
        public bool selektovan = false;
        public int _Id;
        int uredno = 1;
        BirackaMjesta IzabranoBM;

        public PrenosNaGcb()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // GetBM is not awaited, so focus is set while the data may still be loading.
                GetBM();
                txtpretraga.Focus();
                
            }
            catch (Exception)
            {

                throw;
            }
        }

        protected async void GetBM()
        {
            try
            {
                Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Dohvaćam podatke.\nMolim pričekajte.");
                await Task.Delay(200);
                BirackaMjesta = await PrenosHelper.GetBm();
                // Every appearance reloads the list and shows it unfiltered.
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
            // Opens the detail screen for the station last stored by the selection handler; a
            // station must be picked first.
            if (selektovan)
                await Navigation.PushAsync(new PrenosNaGcbStavke(IzabranoBM));
            else
                await DisplayAlert("Greška!", "Morate označiti red.", "Ok");
        }

        private  void txtpretraga_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Contains is case-sensitive, so typing "ab" matches only codes or names holding
                // "AB". If the list is still null or the text is null, the exception goes to the
                // alert.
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
                // An empty selection makes [0] throw into the alert, leaving the earlier choice
                // and flag unchanged.
                BirackaMjesta selectovaniBM = e.CurrentSelection[0] as BirackaMjesta;
                _Id = selectovaniBM.Id;
                IzabranoBM = selectovaniBM;
                selektovan = true;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška", ex.ToString(), "OK");
            }
        }
    }
}
