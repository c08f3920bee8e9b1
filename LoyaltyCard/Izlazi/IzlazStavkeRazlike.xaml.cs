/*
 * Shows the rows of the current temporary output document, loading item rows when Tip is 1 and
 * difference rows otherwise. Rows come from IzlaziHelper, using the document and sub-order numbers
 * held in ParametriTMP. The loaded list stays in izlazistavkeN so the search box can filter it.
 * Selecting a row copies its fields into the page's public fields, and the correct button reads
 * them to open IzlazStavka for that article.
 */
using LoyaltyCard.Klase;
using LoyaltyCard.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;

namespace LoyaltyCard.Izlazi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IzlazStavkeRazlike : ContentPage
    {
        /// <summary>
        /// 1 selects the items view; any other value selects the differences view and disables
        /// correcting.
        /// </summary>
        int Tip;
        int ispravi;
        public bool selektovan;
        List<IzlazStavkeModel> izlazistavkeN;
        public string Rb;
        public string SifArt;
        public string NazArt;
        public string KolNar;
        public string KolIsp;
        public string SSCC;
        public string Lokacija;
        public string TipSt;
        public string Obradjeno;
        public string UnosSn;
        IzlazStavkeModel izlstavke;

        public IzlazStavkeRazlike(int _tip)
        {
            InitializeComponent();
            Tip = _tip;
           
        }


        /// <summary>
        /// Runs on every appearance, so coming back from IzlazStavka reloads the list. The fill
        /// methods are async void and not awaited, so their errors are caught in their own
        /// handlers, not in this try.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();


            try
            {

                if (Tip == 1)
                {
                    frmprgstvraz.Title = "Stavke";
                    NapuniStavke();
                }
                else
                {
                    frmprgstvraz.Title = "Razlike";
                    // Correcting is offered only in the items view.
                    btnispravi.IsEnabled = false;
                    NapuniRazlike();
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        protected async void NapuniStavke()
        {
            try
            {
                // Replaces the list the search filter works from; until this finishes on first
                // appearance izlazistavkeN is still null.
                izlazistavkeN = await IzlaziHelper.GetStavke(ParametriTMP.BrojTmpDokumenta, ParametriTMP.BrojPodNarudzbe);
                aa.ItemsSource = izlazistavkeN;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }

       
        protected async void NapuniRazlike()
        {
            try
            {
                izlazistavkeN = await IzlaziHelper.GetRazlike(ParametriTMP.BrojTmpDokumenta, ParametriTMP.BrojPodNarudzbe);
                aa.ItemsSource = izlazistavkeN;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }

        }

       
        private async void txtpretraga_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Filters the full loaded list, not the one on screen, so each keystroke starts
                // over. The article code is matched against the upper-cased text and the barcode
                // against the text as typed. For example, "ab12" finds article code "AB12" but not
                // barcode "ab12x" unless it holds "ab12". Empty text keeps every row.
                aa.ItemsSource = izlazistavkeN.Where(p=>p.SifArt.Contains(txtpretraga.Text.ToUpper()) || p.PrimarniBarKod.Contains(txtpretraga.Text.ToString()));  
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška",ex.ToString(),"OK");
            }
        }

        private async void btnispravi_Clicked(object sender, EventArgs e)
        {
            try
            {
                // selektovan is cleared when the selection empties, so an old selection can't be
                // corrected after the list changes.
                if (selektovan == true)
                {
                    // Only items already processed can be corrected. Obradjeno is the value copied
                    // from the last selected row.
                    if(Obradjeno != "0")
                        await Navigation.PushAsync(new IzlazStavka("0", "Ispravi", SifArt));
                    else
                        await DisplayAlert("Greška", "Neobrađena stavka se ne može ispravljati.", "OK");
                }
                else
                    await DisplayAlert("Greška", "Označite stavku koju želite ispraviti.", "OK");

            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška",ex.ToString(),"OK");
            }
        }

        private async void aa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // SelectionChanged also fires when the selection is cleared or when ItemsSource is
                // replaced. Then CurrentSelection is empty and nothing stays picked.
                if (e.CurrentSelection.Count == 0)
                {
                    selektovan = false;
                    return;
                }
                // Fields are copied so the button handler works from the last picked row without
                // reading the list again.
                var aa = e.CurrentSelection[0] as IzlazStavkeModel;
                Rb = aa.Rb;
                Obradjeno = aa.Obradjeno;
                SifArt = aa.SifArt;
                izlstavke = aa;
                selektovan = true;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška",ex.ToString(),"OK");
            }
        }

     
    }
}
