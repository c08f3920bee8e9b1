/*
 * Runs the entry screen for the items of one order document, whose number is held in
 * ParametriTMP.BrojTmpDokumenta. On the first tab an article code is looked up with
 * sp_GetArtikalAtributi, a quantity is typed, and sp_AND_Add_NarudzbeStavka stores the item. The
 * second tab reloads the document's items through NarudzbeHelper.GetStavke. Selecting a row and
 * pressing the edit button copies it back to the first tab and sets ispravi to 1, so the next add
 * is sent with @Tip 1. Pausing or closing the document calls sp_AND_Clo_NarudzbeZaglavlje with
 * TipTr "1" or "2". Each database action first connects a TcpClient to ParametriTMP.IpAdresa and
 * Port; if that fails, the exception text is shown and no SQL runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Sockets;
using Acr.UserDialogs;
using LoyaltyCard.Dijeljeni;
using LoyaltyCard.Klase;
using LoyaltyCard.Model;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Narudzbe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NarudzbeStavke : TabbedPage
    {
        int uredno = 1;
        /// <summary>
        /// Holds the list last loaded by NapuniStavke, which is also the list bound to aa.
        /// </summary>
        List<NarudzbeStavkeModel> narudzbeStavke;
        int ispravi;
        /// <summary>
        /// Set once a row is selected in aa. Nothing shown resets it, so after the first selection
        /// the edit button always takes the edit path.
        /// </summary>
        public bool selektovan;
        /// <summary>
        /// Rbr through Kolicina hold a copy of the selected row's values, filled in
        /// aa_SelectionChanged and used by btnIspravi_Clicked.
        /// </summary>
        public string Rbr;
        public string Sifart;
        public string Nazart;
        public string jmj;
        public string Kolicina;
        public NarudzbeStavke()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Ucitaj contains no await, so the labels are set before the focus call below.
                Ucitaj();
                this.txtean.Focus();
            }
            catch (Exception)
            {
                throw;
            }
        }
        private async void Ucitaj()
        {         
            lblbrdok.Text = "Broj dokumenta: " + LoyaltyCard.Klase.ParametriTMP.BrojTmpDokumenta;
            txtkolicina.Text = "0";
        }

        /// <summary>
        /// Children[0] is the entry tab and Children[1] is the item list; Children[2] only gets the
        /// tab colour.
        /// </summary>
        protected override void OnCurrentPageChanged()
        {
            if (CurrentPage == Children[0])
            {
                this.txtean.Focus();
                this.SelectedTabColor = Color.AliceBlue;
            }
            else if (CurrentPage == Children[1])
            {
                this.SelectedTabColor = Color.AliceBlue;
                // The list is fetched again each time its tab is shown, so items added on the
                // entry tab appear without a manual refresh.
                NapuniStavke();
            }
            else if (CurrentPage == Children[2])
            {
                this.SelectedTabColor = Color.AliceBlue;
            }
            base.OnCurrentPageChanged();
        }
        protected async void NapuniStavke()
        {
            narudzbeStavke = await NarudzbeHelper.GetStavke(LoyaltyCard.Klase.ParametriTMP.BrojTmpDokumenta);
            aa.ItemsSource = narudzbeStavke;
            // Count() is the LINQ extension; on a List it gives the same value as Count.
            lblbrstv.Text = "Broj stavki: " + narudzbeStavke.Count().ToString();
        }

        private async void btnNapomena_Clicked(object sender, EventArgs e)
        {
         
            await Navigation.PushAsync(new Napomena());
        }
        private async void btnZakljuci_Clicked(object sender, EventArgs e)
        {

            try
            {
                bool result = await DisplayAlert("Pitanje !", "Želite li zaključiti dokument ?", "Da", "Ne");
                // The TcpClient constructor connects at once. If the server cannot be reached it
                // throws, the catch shows the exception, and the stored procedure is never called.
                if (result)
                {
                    using TcpClient tcp = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));
                    using SqlConnection konekcija = LoyaltyCard.Klase.Konekcije.getSqlServer_Konektor();
                    konekcija.Open();

                    SqlCommand com = new SqlCommand("sp_AND_Clo_NarudzbeZaglavlje", konekcija);
                    com.CommandType = CommandType.StoredProcedure;
                    com.Parameters.Add("@BrojDokumenta", System.Data.SqlDbType.NVarChar, 150).Value = ParametriTMP.BrojTmpDokumenta;
                    com.Parameters.Add("@Napomena", System.Data.SqlDbType.NVarChar, 150).Value = ParametriTMP.Napomena == null ? "" : ParametriTMP.Napomena;
                    // The same procedure handles pausing (TipTr "1" in btnUPripremu_Clicked) and
                    // closing (TipTr "2").
                    com.Parameters.Add("@TipTr", System.Data.SqlDbType.NVarChar, 150).Value = "2"; //zakljucavanje dokumenta
                    // @Poruka returns a message for the user and @Informacija returns a status
                    // code. Both are read only after ExecuteNonQuery.
                    SqlParameter par1 = com.Parameters.Add("@Poruka", System.Data.SqlDbType.NVarChar, 255);
                    par1.Direction = ParameterDirection.Output;
                    SqlParameter par2 = com.Parameters.Add("@Informacija", System.Data.SqlDbType.Int);
                    par2.Direction = ParameterDirection.Output;                         
                    com.ExecuteNonQuery();
                    
                    uredno = Convert.ToInt32(par2.Value);

                    if (Convert.ToInt32(par2.Value) != 0)
                    {
                        await DisplayAlert("Greška!", par1.Value.ToString(), "Ok");
                    }
                    else
                    {
                        // On success, the page leaves only when the message is non-empty. An empty
                        // @Poruka keeps the user on this screen without any notice.
                        if (par1.Value.ToString() != "")
                        {
                            await DisplayAlert("Info...", par1.Value.ToString(), "Ok");
                            // The pop goes through the application's main page navigation rather
                            // than this page's own Navigation property.
                            await Application.Current.MainPage.Navigation.PopAsync();
                        }
                    }
                    tcp.Close();
                }
            }
            catch (Exception ex)
            {
                // ex.ToString() shows the exception type, message and stack trace, not only the
                // message.
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
                return;
            }
        }


        private async void txtean_Completed(object sender, EventArgs e)
        {
            try
            {
                using TcpClient tcp = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));
                using SqlConnection konekcija = LoyaltyCard.Klase.Konekcije.getSqlServer_Konektor();
                konekcija.Open();
                DataTable dt = new DataTable();
                SqlCommand com = new SqlCommand("sp_GetArtikalAtributi", konekcija);
                com.CommandType = CommandType.StoredProcedure;
                // The lookup key is whatever was typed or scanned into txtean.
                com.Parameters.AddWithValue("@SifraArtikla", txtean.Text);
                SqlDataAdapter da = new SqlDataAdapter(com);
                da.Fill(dt);
                if (dt.Rows.Count !=0)
                {
                   // Each row overwrites the fields, so the last row wins when several are
                   // returned. txtean is replaced by idartikal, and that value is later sent as
                   // @ArtikalID.
                   foreach (DataRow item in dt.Rows)
                    {                          
                        txtean.Text = Convert.ToString(item["idartikal"]);
                        txtnazivartikla.Text = Convert.ToString(item["NazivArtikla"]);
                        txtjmj.Text = Convert.ToString(item["JedinicaMjereId"]);
                    }
                   // Moving focus raises txtkolicina_Focused, which selects the quantity so typing
                   // replaces it.
                   txtkolicina.Focus();
                }
                else
                {
                    await DisplayAlert("Greška!", "Artikal ne postoji u bazi.", "Ok");
                }
        
                tcp.Close();

            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
                return;
            }
        }

        private void txtkolicina_Focused(object sender, FocusEventArgs e)
        {
            // Selecting the whole text means a typed digit replaces the default "0". For example,
            // typing 5 gives "5", not "05".
            txtkolicina.CursorPosition = 0;
            txtkolicina.SelectionLength = txtkolicina.Text.Length;
        }

        private void btnOcisti_Clicked(object sender, EventArgs e)
        {
            txtean.Text = "";
            txtnazivartikla.Text = "";
            txtjmj.Text = "";
            txtkolicina.Text = "0";
            txtean.Focus();
        }

        private async void btnDodaj_Clicked(object sender, EventArgs e)
        {

            // If either field is empty, the database call is skipped. The reset at the end of the
            // method still runs.
            if ((txtean.Text != "")&&(txtkolicina.Text !=""))
            {
                try
                {
                    using TcpClient tcp = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));
                    using SqlConnection konekcija = LoyaltyCard.Klase.Konekcije.getSqlServer_Konektor();
                    konekcija.Open();
                    SqlCommand com = new SqlCommand("sp_AND_Add_NarudzbeStavka", konekcija);
                    com.CommandType = CommandType.StoredProcedure;
                    com.Parameters.Add("@BrojDokumenta", System.Data.SqlDbType.NVarChar, 150).Value = ParametriTMP.BrojTmpDokumenta;
                    com.Parameters.Add("@SkladisteID", System.Data.SqlDbType.NVarChar, 150).Value = ParametriTMP.SkladisteId;
                    com.Parameters.Add("@ArtikalID", System.Data.SqlDbType.NVarChar, 150).Value = txtean.Text;
                    // Convert.ToDecimal parses with the current culture, so whether "1,5" or "1.5"
                    // is accepted depends on the device locale. Text that is not a number throws
                    // and is shown by the catch.
                    com.Parameters.Add("@Kolicina", System.Data.SqlDbType.Decimal,18).Value = Convert.ToDecimal(txtkolicina.Text);
                    // ispravi lets the procedure tell a new item (0) from an edit of an existing
                    // one (1).
                    com.Parameters.Add("@Tip", System.Data.SqlDbType.Int).Value = ispravi;
                    SqlParameter par1 = com.Parameters.Add("@Poruka", System.Data.SqlDbType.NVarChar, 255);
                    par1.Direction = ParameterDirection.Output;
                    SqlParameter par2 = com.Parameters.Add("@Informacija", System.Data.SqlDbType.Int);
                    par2.Direction = ParameterDirection.Output;
                    com.ExecuteNonQuery();
                    uredno = Convert.ToInt32(par2.Value);

                    if (Convert.ToInt32(par2.Value) != 0)
                    {
                        await DisplayAlert("Greška!", par1.Value.ToString(), "Ok");
                    }
                    else
                    {
                        // Fields are cleared only on success with a non-empty message. Quantity is
                        // left blank here, while btnOcisti_Clicked resets it to "0".
                        if (par1.Value.ToString() != "")
                        {                                 
                            txtean.Text = "";
                            txtnazivartikla.Text = "";
                            txtjmj.Text = "";
                            txtkolicina.Text = "";
                        }
                    }
                    tcp.Close();
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Greška!", ex.ToString(), "Ok");
                    // This early return skips the reset below, so after an exception ispravi and
                    // the disabled txtean stay as edit mode left them.
                    return;
                }
            }

            // Leaves edit mode after each add attempt and re-enables the code field that
            // btnIspravi_Clicked disabled.
            ispravi = 0;
            txtean.IsEnabled = true;
            txtean.Focus();
        }
        protected override bool OnBackButtonPressed()
        {
             
             // Returning true cancels the default back navigation. The confirmation runs on the
             // main thread and pops the page only when the answer is yes.
             Device.BeginInvokeOnMainThread(async () =>
             {
                 var result = await DisplayAlert("Upororenje!", "Da li želite zatvoriti dokument ?", "DA", "NE");
                 if (result == true) //Yes Button Pressed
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
                // An empty CurrentSelection makes [0] throw, and an item of another type makes
                // item null. Both end in the catch.
                var item = e.CurrentSelection[0] as NarudzbeStavkeModel;
                Rbr = item.Rbr;
                Sifart = item.SifraArtikla;
                Nazart = item.NazivArtikla;
                jmj = item.JMJ;
                Kolicina = item.Kolicina;
                selektovan = true;
            }
            catch (Exception ex)
            {
                // The alert is not awaited because this handler is synchronous.
                DisplayAlert("Greška", ex.ToString(), "OK");
            }
            
        }

        private async void btnIspravi_Clicked(object sender, EventArgs e)
        {

            if (selektovan == true)
            {
                try
                {
                    // ispravi is set before the fields are filled, so the next btnDodaj_Clicked
                    // sends @Tip 1.
                    ispravi = 1;
                    txtean.Text = Sifart;
                    txtnazivartikla.Text = Nazart;
                    txtjmj.Text = jmj;
                    txtkolicina.Text = Kolicina;
                    // The article code is locked so that an edit changes only the quantity of the
                    // selected item.
                    txtean.IsEnabled = false;
                    // Switching tabs runs OnCurrentPageChanged, which focuses txtean; the quantity
                    // field is focused right after it.
                    this.CurrentPage = this.Children[0];
                    txtkolicina.Focus();
                    // The text is selected again here, since focusing from code may not raise the
                    // Focused handler when the field already has focus.
                    txtkolicina.CursorPosition = 0;
                    txtkolicina.SelectionLength = txtkolicina.Text.Length;
                }
                catch(Exception ex)
                {
                    await DisplayAlert("Greška", ex.ToString(), "OK");
                }
               

            }
            else
            {
                await DisplayAlert("Greška", "Morate označiti red koji želite obrađivati.", "OK");
            }
        }

        /// <summary>
        /// Follows the same path as btnZakljuci_Clicked but sends TipTr "1", which pauses the
        /// document instead of closing it.
        /// </summary>
        private async void btnUPripremu_Clicked(object sender, EventArgs e)
        {
            try
            {
                bool result = await DisplayAlert("Pitanje !", "Želite li pauzirati dokument ?", "Da", "Ne");
                if (result)
                {
                    using TcpClient tcp = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));
                    using SqlConnection konekcija = LoyaltyCard.Klase.Konekcije.getSqlServer_Konektor();
                    konekcija.Open();

                    SqlCommand com = new SqlCommand("sp_AND_Clo_NarudzbeZaglavlje", konekcija);
                    com.CommandType = CommandType.StoredProcedure;
                    com.Parameters.Add("@BrojDokumenta", System.Data.SqlDbType.NVarChar, 150).Value = ParametriTMP.BrojTmpDokumenta;
                    com.Parameters.Add("@Napomena", System.Data.SqlDbType.NVarChar, 150).Value = ParametriTMP.Napomena == null ? "" : ParametriTMP.Napomena;
                    com.Parameters.Add("@TipTr", System.Data.SqlDbType.NVarChar, 150).Value = "1"; //pauziranje dokumenta
                    SqlParameter par1 = com.Parameters.Add("@Poruka", System.Data.SqlDbType.NVarChar, 255);
                    par1.Direction = ParameterDirection.Output;
                    SqlParameter par2 = com.Parameters.Add("@Informacija", System.Data.SqlDbType.Int);
                    par2.Direction = ParameterDirection.Output;

                    com.ExecuteNonQuery();

                    uredno = Convert.ToInt32(par2.Value);

                    if (Convert.ToInt32(par2.Value) != 0)
                    {
                        await DisplayAlert("Greška!", par1.Value.ToString(), "Ok");
                    }
                    else
                    {
                        // As with closing, the page is popped only when the procedure returns a
                        // non-empty message with status 0.
                        if (par1.Value.ToString() != "")
                        {
                            await DisplayAlert("Info...", par1.Value.ToString(), "Ok");
                            await Application.Current.MainPage.Navigation.PopAsync();
                        }
                    }
                    tcp.Close();
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
                return;
            }
        }
    }
}
