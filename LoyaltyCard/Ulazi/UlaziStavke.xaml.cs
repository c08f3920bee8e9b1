/*
 * Code-behind for a four-tab receiving page. The first tab is an entry form: an SSCC is scanned,
 * then an article code, a quantity and a note. The second and third tabs list the document's items
 * and its differences. Each list is reloaded through UlaziHelper whenever its tab becomes current
 * or its search box changes, always keyed by ParametriTMP.BrojTmpDokumenta. Picking a row in the
 * item list stores its values in public fields, and btnIspravi_Clicked later copies those values
 * back into the entry form for editing.
 */
using LoyaltyCard.Dijeljeni;
using LoyaltyCard.Klase;
using LoyaltyCard.Model;
using System;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Ulazi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UlaziStavke : TabbedPage 
    {
        private int tipdokokumenta;
        private string unesenartikal;
        int uredno = 1;
        /// <summary>
        /// Values of the row last picked in the aa list. aa_SelectionChanged fills them and
        /// btnIspravi_Clicked reads them back into the form, so they stay null until a row has been
        /// picked.
        /// </summary>
        public bool selektovan;
        public string Rbr;
        public string Sifart;
        public string Nazart;
        public string jmj;
        public string Kolicina;
        public string KolicinaNar;
        public string sscc;
        public string Napomena;
        /// <summary>
        /// Set to 1 when btnIspravi_Clicked puts the form into editing mode for an existing row.
        /// </summary>
        private int ispravi = 0;
        /// <summary>
        /// Hold the lists most recently bound to aa and bb, replaced on every reload or search.
        /// </summary>
        private List<UlaziStavkeModel> ulazistavkeN;
        private List<UlazStavkeRazlikeModel> ulazistavkerazlike;



        public UlaziStavke()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// Tabs are matched by position in Children, so reordering the tabs in XAML changes which
        /// branch runs. The item and difference lists are fetched again every time their tab is
        /// opened, so they show the current server state after new entries.
        /// </summary>
        protected override void OnCurrentPageChanged()
        {
            if (this.CurrentPage == this.Children[0])
            {
                // Returning to the form puts the cursor in the SSCC box, which is where the scan
                // sequence starts.
                txtsscc.Focus();
                this.SelectedTabColor = Color.AliceBlue;
            }
            else if (this.CurrentPage == this.Children[1])
            {
                this.SelectedTabColor = Color.AliceBlue;
                NapuniStavke();
            }

           else if (this.CurrentPage == this.Children[2])
            {
          
                this.SelectedTabColor = Color.AliceBlue;
                NapuniRazlike();
            }
            else if (this.CurrentPage == this.Children[3])
            {
                this.SelectedTabColor = Color.AliceBlue;
            }

            base.OnCurrentPageChanged();
        }

        /// <summary>
        /// The method is async void because it is started from OnCurrentPageChanged without
        /// awaiting. Any exception therefore has to be caught here, and it is shown to the user as
        /// the full exception text.
        /// </summary>
        protected async void NapuniStavke()
        {

            try
            {

                // The third and fourth arguments are fixed at 1 and 1, so the plain item view
                // loads regardless of the current caption of btnNarIsp.
                ulazistavkeN = await UlaziHelper.GetStavke(ParametriTMP.BrojTmpDokumenta, "", 1, 1);
                aa.ItemsSource = ulazistavkeN;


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

                // Uses 2 as the third argument where the item list uses 1.
                ulazistavkerazlike = await UlaziHelper.GetStavkeRazlike(ParametriTMP.BrojTmpDokumenta, "", 2, 1);
                bb.ItemsSource = ulazistavkerazlike;

            }

            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }

        }

        private List<ZonaModel> GetUlaznaZona()
        {

            var list = UlaziHelper.GetUlazneZone();

            return list.Result;

        }

        /// <summary>
        /// Fills the header labels from the shared ParametriTMP values; nothing in this class calls
        /// it.
        /// </summary>
        private async void Ucitaj()
        {
       
                lblbrdok.Text = "Broj dokumenta: " + ParametriTMP.BrojTmpDokumenta;
                lblbrnar.Text = "Broj narudžbe: " + ParametriTMP.BrojDokumenta + " / " + ParametriTMP.BrojNarudzbe;
                lblsifpart.Text = "Šifra partnera: " + ParametriTMP.NazivPartnera;
                lblRampa.Text = "Rampa za odlaganje broj: " + ParametriTMP.Rampa;

        }

        async void txtsscc_Completed(object sender, EventArgs e)
        {
            // Only inputs shorter than 20 characters are rejected. An input of 20 or more
            // characters goes on to verification.
            if(txtsscc.Text.Length < 20)
            {
                 await DisplayAlert("Upozorenje!", "SSCC mora imati 20 znakova!", "OK");
                txtsscc.Text = "";
                txtsscc.Focus();
            }
            else
            {
                DohVerifikujSSCC(sender, e);
            }

        }

        async void txtean_Completed(object sender, EventArgs e)
        {
            // An input containing this fixed digit sequence is treated as the wrong barcode. It is
            // cleared and refocused before any lookup happens.
            if (txtean.Text.Contains("299999010"))
            {
                await DisplayAlert("Upozorenje!", "SKENIRATE SSCC!\n Skenirajte još jednom ili unesite ručno", "OK");
                txtean.Text = "";
                txtean.Focus();
                return;
            }

            // An article lookup needs both codes: the SSCC scanned first and the article code just
            // entered.
            if (txtsscc.Text == "" || txtean.Text == "")
            {
                await DisplayAlert("Upozorenje!", "Morate skenirati SSCC i/ili artikal!", "OK");
                txtean.Text = "";
                txtean.Focus();
                return;
            }

            DohvatiArtikal(sender, e);
        }

        void txtkolicina_Completed(object sender, EventArgs e)
        {
            // Enter in the quantity box moves the cursor on to the note, continuing the form's
            // fixed input order.
            txtNapomena.Focus();
        }

        async void btnNarIsp_Clicked(object sender, EventArgs e)
        {
            try
            {

                // The button caption doubles as the toggle state. "Nar/Isp" switches the list to
                // third argument 2 and highlights the button. "Stavke" goes back to 1 with the
                // default colour. Both branches change the caption before loading.
                if (btnNarIsp.Text == "Nar/Isp")
                {
                    btnNarIsp.Text = "Stavke";
                    ulazistavkeN = await UlaziHelper.GetStavke(ParametriTMP.BrojTmpDokumenta, "", 2, 1);
                    aa.ItemsSource = ulazistavkeN;
                    btnNarIsp.BackgroundColor = Color.GreenYellow;
                }
                else if (btnNarIsp.Text == "Stavke")
                {
                    btnNarIsp.Text = "Nar/Isp";
                    btnNarIsp.BackgroundColor = Color.Default;
                    ulazistavkeN = await UlaziHelper.GetStavke(ParametriTMP.BrojTmpDokumenta, "", 1, 1);
                    aa.ItemsSource = ulazistavkeN;
                }

            }
            catch(Exception ex)
            {
                await DisplayAlert("Greška", ex.ToString(), "OK");
            }

        }

        async void btnNapomena_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Dijeljeni.Napomena());
        }

        private void btnOcisti_Clicked(object sender, EventArgs e)
        {
            // Empties every entry box and returns focus to the SSCC box, ready for the next pallet
            // scan.
            txtsscc.Text = "";
            txtean.Text = "";
            txtnazivartikla.Text = "";
            txtjmj.Text = "";
            txtkolicina.Text = "";
            txtnaruceno.Text = "";
            txtNapomena.Text = "";
            txtsscc.Focus();
        }

        /// <summary>
        /// Returning true cancels the default back action. The confirmation dialog then runs on the
        /// main thread, and the page is popped only if the user answers "DA".
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await DisplayAlert("Upororenje!", "Da li želite zatvoriti dokument ?", "DA", "NE"))
                {
                    await Navigation.PopAsync();
                }

            });
            return true;
        }

        private void aa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            try
            {
                // Only the first selected row is used. Its values are copied into the fields so
                // they survive later reloads of the list.
                var selectivanaStavka = e.CurrentSelection[0] as UlaziStavkeModel;
                 Rbr = selectivanaStavka.Rbr;
                 Sifart = selectivanaStavka.SifraArtikla;
                 Nazart = selectivanaStavka.NazivArtikla;
                 jmj = selectivanaStavka.JMJ;
                 Kolicina = selectivanaStavka.Kolicina;
                 KolicinaNar = selectivanaStavka.KolicinaNarucena;
                 sscc = selectivanaStavka.SSCC;
                 Napomena = selectivanaStavka.Napomena;
                 selektovan = true;
            }

            catch (Exception ex)
            {
                DisplayAlert("Greška", ex.ToString(), "OK");
            }

        }

        /// <summary>
        /// Copies the last picked row into the form and disables both code boxes, so that only the
        /// quantity and the note can be changed. It then switches to the first tab and selects the
        /// whole quantity so the next input replaces it.
        /// </summary>
        private void btnIspravi_Clicked(object sender, EventArgs e)
        {

            try
            {
                ispravi = 1;
                txtsscc.Text = sscc;
                txtean.Text = Sifart;
                txtnazivartikla.Text = Nazart;
                txtjmj.Text = jmj;
                txtnaruceno.Text = KolicinaNar;
                txtkolicina.Text = Kolicina;
                txtsscc.IsEnabled = false;
                txtean.IsEnabled = false;
                txtNapomena.Text = Napomena;
                this.CurrentPage = this.Children[0];
                txtkolicina.Focus();
                txtkolicina.CursorPosition = 0;
                txtkolicina.SelectionLength = txtkolicina.Text.Length;

            }

            catch(Exception ex)
            {
                DisplayAlert("Greška", ex.ToString(), "OK");
            }

        }

        /// <summary>
        /// Selecting the whole text on focus means a scanned or typed quantity overwrites the old
        /// one instead of being appended to it.
        /// </summary>
        void txtkolicina_Focused(object sender, FocusEventArgs e)
        {
            txtkolicina.CursorPosition = 0;
            txtkolicina.SelectionLength = txtkolicina.Text.Length;

        }

        /// <summary>
        /// Each keystroke sends the search text with 2 as the fourth argument. Errors are
        /// swallowed, so after a failed lookup the list keeps its previous contents.
        /// </summary>
        async void txtpretraga_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                ulazistavkeN = await UlaziHelper.GetStavke(ParametriTMP.BrojTmpDokumenta, txtpretraga.Text, 1, 2);
                aa.ItemsSource = ulazistavkeN;
            }

            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Searches the difference list in the same way, but any error is shown to the user instead
        /// of being ignored.
        /// </summary>
        async void txtpretragaraz_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {

                ulazistavkerazlike = await UlaziHelper.GetStavkeRazlike(ParametriTMP.BrojTmpDokumenta, txtpretragaraz.Text, 2, 2);
                bb.ItemsSource = ulazistavkerazlike;


            }

            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }
    }

}
