/*
 * Lets the user pick one unit from a list loaded through ZaduzenjeHelper and open ZaduzenjeStavke
 * for it. Each time the page appears the list is reloaded and bound to the aa view, and typing in
 * txtpretraga narrows what aa shows. The selection handler stores the picked code in kod and sets
 * selektovan; the confirm button reads both, so selecting must happen before confirming.
 */
using LoyaltyCard.Model;
using Plugin.FirebasePushNotification;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Linq;
using LoyaltyCard.Klase;
using System;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Zaduzenje
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IzborneJedinice : ContentPage
    {
        int uredno = 1;
        /// <summary>
        /// Keeps the full loaded list, so that each filter pass starts from every unit rather than
        /// from the current filtered view.
        /// </summary>
        private List<IzborneJediniceModel> _izborneJedinice;
        string kod;
        public bool selektovan = false;
        public IzborneJedinice()
        {
            InitializeComponent();

        }
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // NapuniStavke is async void and cannot be awaited, so focus is set before the
                // list has arrived.
                NapuniStavke();
                txtpretraga.Focus();

            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        ///slaze se lista izbornih jedinica
        /// </summary>

        private async void NapuniStavke()
        {
            try
            {
                _izborneJedinice = await ZaduzenjeHelper.GetIzborneJedinice();
                aa.ItemsSource = _izborneJedinice;

            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška", ex.ToString(), "OK");
            }

        }



        private async void txtpretraga_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {

                // Deleting characters widens the results again because the filter always starts
                // from the full list; Contains is case-sensitive, so "AB" matches code "xABy" but
                // not "xaby".
                aa.ItemsSource = _izborneJedinice.Where(a => a.KodIj.Contains(txtpretraga.Text) || a.Naziv.Contains(txtpretraga.Text));
                txtpretraga.Focus();

            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška", ex.ToString(), "OK");
            }
        }

        private async void btnprihvati_Clicked(object sender, System.EventArgs e)
        {

            // Confirming only works while an item is selected.
            if (selektovan)
            {
                // Passes the chosen code through the static ParametriTMP before the push.
                ParametriTMP.BrojTmpDokumenta = kod;
                try
                {
                    await Navigation.PushAsync(new ZaduzenjeStavke());
                }
                catch (Exception ex)

                {
                    await DisplayAlert("Greška!", ex.ToString(), "Ok");

                }

            }
            else
            {
                await DisplayAlert("Greška!", $"Potrebno je označiti stavku koju želite obrađivati.", "ok");
            }

        }

        private async void aa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // When the filter replaces ItemsSource the selection can become empty; then no
                // unit stays picked.
                if (e.CurrentSelection.Count == 0)
                {
                    selektovan = false;
                    return;
                }
                // Only the first selected item is read; its KodIj becomes the code that confirming
                // will pass on.
                var odabran = e.CurrentSelection[0] as IzborneJediniceModel;
                kod = odabran.KodIj;
                selektovan = true;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška", ex.ToString(), "OK");
            }
        }
    }
}
