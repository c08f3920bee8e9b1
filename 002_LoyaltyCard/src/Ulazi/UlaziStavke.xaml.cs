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
        public bool selektovan;
        public string Rbr;
        public string Sifart;
        public string Nazart;
        public string jmj;
        public string Kolicina;
        public string KolicinaNar;
        public string sscc;
        public string Napomena;
        private int ispravi = 0;
        private List<UlaziStavkeModel> ulazistavkeN;
        private List<UlazStavkeRazlikeModel> ulazistavkerazlike;



        public UlaziStavke()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected async override void OnAppearing()
        {
            Ucitaj();
        }

        protected override void OnCurrentPageChanged()
        {
            if (this.CurrentPage == this.Children[0])
            {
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

        protected async void NapuniStavke()
        {

            try
            {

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

        private async void Ucitaj()
        {
       
                lblbrdok.Text = "Broj dokumenta: " + ParametriTMP.BrojTmpDokumenta;
                lblbrnar.Text = "Broj narudžbe: " + ParametriTMP.BrojDokumenta + " / " + ParametriTMP.BrojNarudzbe;
                lblsifpart.Text = "Šifra partnera: " + ParametriTMP.NazivPartnera;
                lblRampa.Text = "Rampa za odlaganje broj: " + ParametriTMP.Rampa;

        }

        async void txtsscc_Completed(object sender, EventArgs e)
        {
            // Only the minimum length is enforced, so codes longer than 20 characters pass; a null
            // Text would throw here because there is no guard.
            if(txtsscc.Text.Length < 20)
            {
                 await DisplayAlert("Upozorenje!", "SSCC mora imati 20 znakova!", "OK");
                txtsscc.Text = "";
                txtsscc.Focus();
            }
            else
            {
                // A first duplicate check against the temporary document, done before any
                // conversion so a repeated scan is rejected cheaply.
                int broj = StavkeDAL.BrojNaDokumentu(ParametriTMP.BrojTmpDokumenta,txtsscc.Text);

                if (broj > 0)
                {
                    await DisplayAlert("Upozorenje!", "Već ste unjeli ovaj SSCC!", "OK");
                    txtsscc.Text = "";
                    txtsscc.Focus();
                    return;
                }

                // The SSCC is converted to a number and then rendered in base 36; everything but
                // the last character of that result is parsed as a long and used as the key for
                // the duplicate checks below. If the conversion yields an empty string, focus
                // simply stays on the SSCC field.
                long number = (long)LoyaltyCard.Klase.Helper.GetNumber(txtsscc.Text);

                string ovlastenaract = LoyaltyCard.Klase.Helper.ConvertFromBase(number, 36);

                if (ovlastenaract != "")
                {

                    long sifrat = Convert.ToInt64(ovlastenaract.Substring(0, ovlastenaract.Length - 1));

                    // The result of this lookup is not used by the branch below; only the
                    // per-document check decides whether the scan is refused.
                    var kontrola = StavkeDAL.DaLiPostojiSSCC(sifrat, 2);

                    var kontrolanadokumentu = StavkeDAL.DaLiPostojiSSCCDatog(ParametriTMP.BrojTmpDokumenta, sifrat, 1, 2);

                    if (kontrolanadokumentu)
                    {
                        await DisplayAlert("Upozorenje!", "Već ste unjeli ovaj SSCC!", "OK");
                        txtsscc.Text = "";
                        txtsscc.Focus();
                        return;
                    }

                    txtean.Focus();

                }

            }

        }

        async void txtean_Completed(object sender, EventArgs e)
        {
            // A scanned value containing this prefix is rejected as an article code because it is
            // read as a pallet SSCC landing in the article field; the field is cleared so the user
            // can rescan.
            if (txtean.Text.Contains("299999010"))
            {
                await DisplayAlert("Upozorenje!", "SKENIRATE SSCC!\n Skenirajte još jednom ili unesite ručno", "OK");
                txtean.Text = "";
                txtean.Focus();
                return;
            }

            if (txtsscc.Text == "" || txtean.Text == "")
            {
                await DisplayAlert("Upozorenje!", "Morate skenirati SSCC i/ili artikal!", "OK");
                txtean.Text = "";
                txtean.Focus();
                return;
            }

            try
            {

                // Scanning only books a line when no correction is pending; while ispravi is 1 a
                // completed article scan does nothing, and the quantity has to be confirmed
                // through the add button instead.
                if (ispravi == 0)
                {
                    int ulaz1 = -1;
                    var artikal = UlaziHelper.ProvjeriArtikal(ParametriTMP.BrojDokumenta, txtean.Text);

                    if (artikal.Count == 0)
                    {
                        await DisplayAlert("Greška!", "Artikal nije pronađen u narudžbi!", "Ok");
                        txtean.Text = "";
                        txtean.Focus();
                        return;
                    }

                    var nesovpadajuci = UlaziHelper.ProvjeriNesovpadajuci(ParametriTMP.BrojDokumenta, txtean.Text, 1);

                    // A positive order number means the receipt is against a real order, so each
                    // article is checked against it; zero means only pallet codes are recorded
                    // without articles. A non-numeric or empty order number makes Int32.Parse
                    // throw and ends in the error alert.
                    if (Int32.Parse(ParametriTMP.BrojNarudzbe) > 0)
                    {
                        // An empty result means the article matches the order, so it is booked
                        // normally; otherwise it goes to the mismatch path.
                        if (nesovpadajuci.Count == 0)
                        {
                            // The "unoskomada" setting chooses between booking the full ordered
                            // amount at once and booking zero with a quantity check. The cast
                            // throws if the key was never stored in Application properties.
                            bool unoskomada = (bool)Application.Current.Properties["unoskomada"];

                            // In this mode the line is booked with the ordered quantity and the
                            // remaining quantity taken from the order lookup, and the form resets
                            // for the next pallet.
                            if (unoskomada)
                            {
                                Modules.ErrorModule em = new Modules.ErrorModule();

                                ulaz1 = UlaziHelper.InsertUlaz(1, txtsscc.Text, txtean.Text, artikal[0].NazivArtikla, artikal[0].JedinicaMjere,
                                    Int32.Parse(artikal[0].Kolicina), Int32.Parse(artikal[0].KolicinaPreostalo), em);

                                await DisplayAlert("Čestitamo!", "Stavka uspješno uknjižena!", "Ok");

                                ulazistavkeN = await UlaziHelper.GetStavke(ParametriTMP.BrojTmpDokumenta, "", 1, 1);
                                aa.ItemsSource = ulazistavkeN;

                                txtsscc.Text = "";
                                txtean.Text = "";
                                txtsscc.IsEnabled = true;
                                txtean.IsEnabled = true;
                                txtkolicina.Text = "";
                                txtnaruceno.Text = "";
                                txtnazivartikla.Text = "";
                                txtjmj.Text = "";
                                txtsscc.Focus();
                            }
                            else
                            {
                                bool ponovi = false;

                                // When the ordered quantity exceeds what remains on the order, the
                                // line is still inserted with zero, but the form is then locked
                                // into correction mode so the user enters a real quantity. For
                                // example, ordered 10 and remaining 4 triggers the warning.
                                if(Int32.Parse(artikal[0].Kolicina) > Int32.Parse(artikal[0].KolicinaPreostalo))
                                {
                                    await DisplayAlert("Upozorenje!", "Količina je veća od preostale!\n Gledajte u zadnji tab.", "OK");
                                    ponovi = true;
                                }

                                Modules.ErrorModule em = new Modules.ErrorModule();

                                ulaz1 = UlaziHelper.InsertUlaz(1, txtsscc.Text, txtean.Text, artikal[0].NazivArtikla, artikal[0].JedinicaMjere,
                                   0, Int32.Parse(artikal[0].Kolicina), em);

                                // The insert reports a duplicate SSCC through the error module
                                // instead of throwing, so the pallet field is cleared and nothing
                                // else is reset.
                                if (em.Greska)
                                {
                                    await DisplayAlert("Upozorenje!", "SSCC već postoji!", "OK");
                                    txtsscc.Text = "";
                                    txtsscc.Focus();
                                }
                                else
                                {
                                    // In correction mode both scan fields are disabled, the order
                                    // data is shown and ispravi is set to 1; ispravi is never
                                    // reset to 0 in this class, so later scans stop booking until
                                    // the page is recreated.
                                    if (ponovi)
                                    {
                                        txtsscc.IsEnabled = false;
                                        txtean.IsEnabled = false;
                                        txtkolicina.Text = "";
                                        txtnaruceno.Text = artikal[0].Kolicina;
                                        txtnazivartikla.Text = artikal[0].NazivArtikla;
                                        txtjmj.Text = artikal[0].JedinicaMjere;
                                        ispravi = 1;
                                        txtkolicina.Focus();
                                    }
                                    else
                                    {
                                        await DisplayAlert("Čestitamo!", "Stavka uspješno ažurirana!", "Ok");

                                        ulazistavkeN = await UlaziHelper.GetStavke(ParametriTMP.BrojTmpDokumenta, "", 1, 1);
                                        aa.ItemsSource = ulazistavkeN;

                                        txtsscc.Text = "";
                                        txtean.Text = "";
                                        txtsscc.IsEnabled = true;
                                        txtean.IsEnabled = true;
                                        txtkolicina.Text = "";
                                        txtnaruceno.Text = "";
                                        txtnazivartikla.Text = "";
                                        txtjmj.Text = "";
                                        txtsscc.Focus();
                                    }

                                }
                            }
                        }

                        else
                        {
                            // Articles that do not match the order are stored separately, with the
                            // ordered quantity from the lookup.
                            int ulaz = UlaziHelper.InsertNesovpadajuci(txtsscc.Text, ParametriTMP.BrojDokumenta,
                                ParametriTMP.BrojNarudzbe, txtean.Text, artikal[0].NazivArtikla,
                                artikal[0].JedinicaMjere, Int32.Parse(artikal[0].Kolicina), 1);

                            await DisplayAlert("Upozorenje!", "Stavka uspješno uknjižena!", "Ok");

                            ulazistavkeN = await UlaziHelper.GetStavke(ParametriTMP.BrojTmpDokumenta, "", 1, 1);
                            aa.ItemsSource = ulazistavkeN;

                            txtsscc.Text = "";
                            txtean.Text = "";
                            txtsscc.IsEnabled = true;
                            txtean.IsEnabled = true;
                            txtkolicina.Text = "";
                            txtnaruceno.Text = "";
                            txtnazivartikla.Text = "";
                            txtjmj.Text = "";
                            txtsscc.IsEnabled = true;
                            txtean.IsEnabled = true;
                            btnOcisti.IsEnabled = true;
                            btnUPripremu.IsEnabled = true;
                            btnZakljuci.IsEnabled = true;
                            btnIspravi.IsEnabled = true;
                            btnBrisi.IsEnabled = true;
                        }
                    }

                    else
                    {
                        // Without an order the article text is stored as entered, with empty name
                        // and unit and zero quantities; the only check is that the SSCC is not
                        // already on the document.
                        await DisplayAlert("Obavijest!", "Unešene su samo SSCC bez Artikala", "OK");

                        int broj = UlaziHelper.DaLiPostojiSsccuStavkama(ParametriTMP.BrojDokumenta, txtsscc.Text);

                        if (broj > 0)
                        {
                            await DisplayAlert("Greška!", "SSCC već postoji!", "Ok");

                            txtsscc.Text = "";
                            txtsscc.Focus();
                        }
                        else
                        {
                            ulaz1 = UlaziHelper.InsertUlazBezTrebo(1, txtsscc.Text, txtean.Text, "", "", 0, 0);

                            ulazistavkeN = await UlaziHelper.GetStavke(ParametriTMP.BrojTmpDokumenta, "", 1, 1);
                            aa.ItemsSource = ulazistavkeN;

                            txtsscc.Text = "";
                            txtean.Text = "";
                            txtsscc.IsEnabled = true;
                            txtean.IsEnabled = true;
                            btnOcisti.IsEnabled = true;
                            btnUPripremu.IsEnabled = true;
                            btnZakljuci.IsEnabled = true;
                            btnIspravi.IsEnabled = true;
                            btnBrisi.IsEnabled = true;
                        }

                    }

                }

            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška", ex.ToString(), "OK");
            }

        }

        void txtkolicina_Completed(object sender, EventArgs e)
        {
            txtNapomena.Focus();
        }

        async void btnNarIsp_Clicked(object sender, EventArgs e)
        {
            try
            {

                // The button caption doubles as the view state: with "Nar/Isp" it switches the
                // list to mode 2, with "Stavke" it switches back to mode 1. Changing the caption
                // text breaks the toggle.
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
            txtsscc.Text = "";
            txtean.Text = "";
            txtnazivartikla.Text = "";
            txtjmj.Text = "";
            txtkolicina.Text = "";
            txtnaruceno.Text = "";
            txtNapomena.Text = "";
            txtsscc.Focus();
        }

        private async void btnDodaj_Clicked(object sender, EventArgs e)
        {
            // Both quantity fields are parsed directly, so an empty or non-numeric entry throws,
            // and nothing here catches it.
            int ulaz = UlaziHelper.InsertUlaz(1, txtsscc.Text, txtean.Text, txtnazivartikla.Text, txtjmj.Text,
                Int32.Parse(txtnaruceno.Text), Int32.Parse(txtkolicina.Text), txtNapomena.Text);

            await DisplayAlert("Čestitanmo!", "Stavka uspješno uknjižena!", "Ok");

            ulazistavkeN = await UlaziHelper.GetStavke(ParametriTMP.BrojTmpDokumenta, "", 1, 1);
            aa.ItemsSource = ulazistavkeN;

            txtsscc.Text = "";
            txtean.Text = "";
            txtnazivartikla.Text = "";
            txtjmj.Text = "";
            txtkolicina.Text = "";
            txtnaruceno.Text = "";
            txtsscc.IsEnabled = true;
            txtean.IsEnabled = true;
            txtsscc.Focus();
        }

        private async void btnUPripremu_Clicked(object sender, EventArgs e)
        {
            try
            {
                Modules.ErrorModule em = new Modules.ErrorModule();

                // The same header note is created here as in closing; PartnerId is parsed without
                // an empty check, so an empty partner id throws here, unlike in closing.
                NotaModel notamodel = new NotaModel
                {
                    Broj = 1,
                    Datum = DateTime.Today,
                    PartnerId = Int32.Parse(ParametriTMP.PartnerId),
                    UserId = ParametriTMP.UserId,
                    NabavPr = '*',
                    Fiskal = '*',
                    Mpc = '*',
                    Status = '*',
                    OrgJed = 1
                };

                UlaziHelper.CreateNota(notamodel);

                UlaziHelper.PrepisiUUlaz(em, ParametriTMP.BrojTmpDokumenta,
                    ParametriTMP.BrojDokumenta, ParametriTMP.PartnerId);

                await DisplayAlert("Obavještenje", "Stavka(e) uspješno prebačena u pripremu!", "OK");

                txtsscc.Text = "";
                txtean.Text = "";
                txtnazivartikla.Text = "";
                txtjmj.Text = "";
                txtkolicina.Text = "";
                txtnaruceno.Text = "";
                txtsscc.IsEnabled = true;
                txtean.IsEnabled = true;

                await Navigation.PopAsync();
            }
            catch(Exception ex)
            {
                await DisplayAlert("Greška", ex.ToString(), "OK");
            }

        }

        private async void btnZakljuci_Clicked(object sender, EventArgs e)
        {
            try
            {
                Modules.ErrorModule em = new Modules.ErrorModule();

               
                // Throws if the "ulaznepsms" setting was never stored; the SMS question is only
                // offered when it is true and the order has mismatched items.
                bool ulaznepsms = (bool)Application.Current.Properties["ulaznepsms"];

                NotaModel notamodel = new NotaModel
                {
                    Broj = 1,
                    Datum = DateTime.Today,
                    PartnerId = ParametriTMP.PartnerId != "" ? Int32.Parse(ParametriTMP.PartnerId) : 0,
                    UserId = ParametriTMP.UserId,
                    NabavPr = '*',
                    Fiskal = '*',
                    Mpc = '*',
                    Status = '*',
                    OrgJed = 1
                };

                UlaziHelper.CreateNota(notamodel);

                if (ParametriTMP.BrojNarudzbe != "")
                {
                    if (await UlaziHelper.DaLiPostojeNesovpadajuci(ParametriTMP.BrojDokumenta))
                    {
                        if (ulaznepsms == true)
                        {
                            if (await DisplayAlert("Upozorenje", "Da li želite obavijestiti dobavljača o ne kompletnim informacijama(SMS)?", "Da", "Ne"))
                            {
                                UlaucUlazDAL.UpdatePoruka(ParametriTMP.BrojDokumenta);
                            }
                        }
                    }
                }

                // Order of steps: article codes are updated first, then lines are copied into the
                // receipt, then counts and sums are read from it for the document totals, so
                // reordering would total stale data.
                UlaucUlaz1DAL.UpdateSifArt(ParametriTMP.BrojTmpDokumenta, ParametriTMP.BrojDokumenta);

                PrimkaHelper.PrepisiUUlaz(ParametriTMP.BrojDokumenta, em);

                int brojeva = UlaziHelper.BrojeviIzDokumenta(ParametriTMP.BrojDokumenta);

                int brojsuma = UlaziHelper.SumaIzDokumenta(ParametriTMP.BrojDokumenta);

                UlaucDokDAL.UlaucDokSum(brojeva, brojsuma,1, ParametriTMP.BrojDokumenta, "", 1);

                string admin = "admin";

                await LogoviDAL.Dodajlog(ParametriTMP.BrojDokumenta, 0, "", "",admin);

                await DisplayAlert("Obavještenje", "Stavka(e) uspješno prebačena u zaključnicu!", "OK");

                txtsscc.Text = "";
                txtean.Text = "";
                txtnazivartikla.Text = "";
                txtjmj.Text = "";
                txtkolicina.Text = "";
                txtnaruceno.Text = "";
                txtsscc.IsEnabled = true;
                txtean.IsEnabled = true;

                // The page is popped before the export call, so any failure in the request is
                // shown as an alert after the screen has already closed.
                await Navigation.PopAsync();

                var response2 = await NavHelper.Server();

                if (response2 != "")
                {
                    // The server reply is expected as "database&server"; a reply without '&' makes
                    // index 1 throw, which is caught by the outer handler.
                    string database = response2.Split('&')[0];
                    string server = response2.Split('&')[1];

                    if (server != "" && database != "")
                    {
                        // The export request is limited to 30 seconds; its response body is read
                        // but not checked.
                        using (var httpClient = new HttpClient { Timeout = new TimeSpan(0, 0, 30) })
                        {
                            var response = await httpClient.GetAsync("http://" + server + "/MobilniApiDotNet/api/ExportFinished?server=" + server
                            + "&database=" + database + "&broj=" + ParametriTMP.BrojDokumenta);

                            string apiResponse = await response.Content.ReadAsStringAsync();
                        }
                    }

                }
            }

            catch(Exception ex)
            {
                await DisplayAlert("Greška", ex.ToString(), "OK");
            }

        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true always swallows the hardware back press; the page is popped only
            // after the user confirms in the dialog.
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
                // Throws when the selection is cleared (an empty CurrentSelection), and the catch
                // then shows the error; the selected values are kept in fields for the correction
                // button.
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
                // The alert is not awaited because this handler is synchronous.
                DisplayAlert("Greška", ex.ToString(), "OK");
            }

        }

        private void btnIspravi_Clicked(object sender, EventArgs e)
        {

            try
            {
                // If nothing was selected, the fields hold null and Text.Length below throws into
                // the catch.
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
                // Switch to the entry tab first so focusing and selecting the quantity applies to
                // a visible field.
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

        void txtkolicina_Focused(object sender, FocusEventArgs e)
        {
            // Selecting the whole quantity on focus lets a new value overwrite the old one in one
            // entry; a null Text would throw here.
            txtkolicina.CursorPosition = 0;
            txtkolicina.SelectionLength = txtkolicina.Text.Length;

        }

        async void txtpretraga_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Search mode 2 filters by the typed text; errors are ignored on purpose so that
                // typing is not interrupted by alerts.
                ulazistavkeN = await UlaziHelper.GetStavke(ParametriTMP.BrojTmpDokumenta, txtpretraga.Text, 1, 2);
                aa.ItemsSource = ulazistavkeN;
            }

            catch (Exception)
            {
            }
        }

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
