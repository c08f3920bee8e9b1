/*
 * Implements a two-tab inventory count entry page. On the first tab the user scans a location, an
 * SSCC and an article, each resolved or checked against SQL Server stored procedures, then enters
 * a quantity and saves the line. On the second tab the user searches lines of the current count by
 * location, SSCC or article, picks one, and presses Ispravi to load it back into the first tab for
 * correction. The fields ispravka and selektovan carry that choice between tabs. Every database
 * action first opens a TcpClient to ParametriTMP.IpAdresa and port, so an unreachable server stops
 * the action before any SQL runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Sockets;
using LoyaltyCard.Klase;
using LoyaltyCard.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Inventura
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventuraStavke : TabbedPage
    {
        int novisscc = 0;
        /// <summary>
        /// Values of the line picked on the search tab, written by lstStavke_SelectionChanged and
        /// copied into the input fields by btnispravi_Clicked; rbr becomes the last field of the
        /// update string.
        /// </summary>
        string rbr = "", lokid = "", lok = "", scc = "", art = "", nazart = "", kol = "", lot = "", rok = "";

        /// <summary>
        /// ispravka is set by btnispravi_Clicked and makes btnprihvati_Clicked send an update
        /// instead of an insert; selektovan is set when a line is picked and reset after each
        /// accept and by ocististavke.
        /// </summary>
        bool ispravka = false, obavezanrok = false, obavezanlot = false, selektovan = false;
        public InventuraStavke()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Runs each time the page appears, so the quantity goes back to 0 while the other inputs
        /// keep their text.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // The quantity starts at 0 so Convert.ToDecimal in the save path has a number to
                // parse even if the user never types one.
                txtkolicina.Text = "0";
                txtLokacija.Focus();
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Returns true only when every character is a Unicode number, so "123" gives true and
        /// "A-12" gives false; an empty string also gives true because All has nothing to test.
        /// </summary>
        public bool IsNumeric(string value)
        {
            return value.All(char.IsNumber);
        }
        /// <summary>
        /// Resolves the scanned or typed location through sp_GetLokacija and, on success, fills the
        /// hidden id field the save path requires and moves focus to the SSCC.
        /// </summary>
        private async void txtLokacija_Completed(object sender, EventArgs e)
        {
            try
            {
                int tipLokacija = 0;
                // All digits are sent as Tip 1 (location code), anything else as Tip 2 (location
                // barcode), so "0412" is looked up as a code and "L-04-12" as a barcode.
                if (IsNumeric(txtLokacija.Text))
                    tipLokacija = 1; //sifra lokacije
                else
                    tipLokacija = 2; //barkod lokacije

                // The TcpClient constructor connects immediately and throws if the host or port
                // can't be reached; that exception lands in the catch below and is shown as an
                // alert, so no SQL is tried.
                using var client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));

                using SqlConnection con = Konekcije.getSqlServer_Konektor();
                con.Open();
                DataTable dt = new DataTable();
                SqlCommand cmd = new SqlCommand("sp_GetLokacija", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@LokacijaPar", Convert.ToString(txtLokacija.Text));
                cmd.Parameters.AddWithValue("@Tip", Convert.ToInt32(tipLokacija));
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(dt);


                // If several rows come back, the loop overwrites the fields each time and the last
                // row wins; column 0 is the id and column 1 the display code.
                if (dt.Rows.Count != 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        txtLokacijaId.Text = Convert.ToString(row[0]);
                        txtLokacija.Text = Convert.ToString(row[1]);
                    }
                    txtSSCC.Focus();
                    client.Close();
                }
                else
                    await DisplayAlert("Greška!", "Lokacija ne postoji u bazi.", "Ok");


            }
            catch (Exception p)
            {
                await DisplayAlert("Greška!", p.ToString(), "Ok");
            }

        }

        /// <summary>
        /// The SSCC is not checked here; it only has to be non-empty when the line is saved.
        /// </summary>
        private async void txtSSCC_Completed(object sender, EventArgs e)
        {
            try
            {
                txtArtrikal.Focus();

            }
            catch (Exception p)
            {
                await DisplayAlert("Greška!", p.ToString(), "Ok");
            }
        }

        /// <summary>
        /// Looks the article up with sp_GetArtikalAtributi and replaces the entered text with the
        /// idartikal value, so a scanned code is stored as the article id used by the save string.
        /// </summary>
        private async void txtArtrikal_Completed(object sender, EventArgs e)
        {
            try
            {
                using var client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));

                using SqlConnection con = Konekcije.getSqlServer_Konektor();
                con.Open();
                DataTable dt = new DataTable();
                SqlCommand cmd = new SqlCommand("sp_GetArtikalAtributi", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@SifraArtikla", txtArtrikal.Text);
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(dt);


                if (dt.Rows.Count != 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        txtArtrikal.Text = Convert.ToString(row["idartikal"]);
                        txtnazivartikla.Text = Convert.ToString(row["NazivArtikla"]);
                    }
                    // Focus moves to quantity only on a match; on no match the alert below is
                    // shown and the article field is focused again for another scan.
                    txtkolicina.Focus();
                }
                else
                {
                    await DisplayAlert("Greška!", "Artikal ne postoji u bazi.", "Ok");
                    txtArtrikal.Focus();
                }

                client.Close();

            }
            catch (Exception p)
            {
                await DisplayAlert("Greška!", p.ToString(), "Ok");
            }
        }

        /// <summary>
        /// Completing the quantity keeps focus on it, so Enter does not move to another field and
        /// the line is saved only through Prihvati.
        /// </summary>
        private void txtkolicina_Completed(object sender, EventArgs e)
        {
            txtkolicina.Focus();
        }

        /// <summary>
        /// Saves the current input as a line of the count document ParametriTMP.BrojDokumenta,
        /// either as an update of the picked line or as a new line after a stock check.
        /// </summary>
        private async void btnprihvati_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Convert.ToDecimal throws on text that isn't a number; that is caught at the end
                // and shown as an alert, so nothing is saved.
                if (Convert.ToDecimal(txtkolicina.Text) >= 0)
                {
                    string upit = null;
                    using var client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));

                    // Location id, SSCC and article id are required; lot and expiry may be empty
                    // and are sent as empty fields.
                    if (txtLokacijaId.Text != "" && txtSSCC.Text != "" && txtArtrikal.Text != "")
                    {
                        if (ispravka)
                        {
                            // Fields are joined with "¤" in a fixed order: location id, SSCC,
                            // article, lot, expiry, quantity, user, document type, warehouse, line
                            // number. A comma in the quantity becomes a dot, so "12,5" is sent as
                            // 12.5.
                            upit = txtLokacijaId.Text + "¤" + txtSSCC.Text + "¤" + txtArtrikal.Text + "¤" +
                                   txtlot.Text + "¤" + txtrok.Text + "¤" +
                                   txtkolicina.Text.Replace(",", ".") + "¤" + ParametriTMP.Korisnik + "¤" +
                                   ParametriTMP.TipDokumenta + "¤" +
                                   ParametriTMP.SkladisteId + "¤" + rbr;

                            // Type 2 means an update of the line identified by rbr. The save
                            // clears the fields and the correction only when it succeeds.
                            await InsertUpdate(upit, 2);
                            txtLokacija.Focus();
                        }
                        else
                        {



                            // The check string has only the first five fields;
                            // sp_GetArtikalInventura with Tip 1 reports through @Informacija
                            // whether this location, SSCC, article, lot and expiry combination
                            // exists in stock.
                            upit = txtLokacijaId.Text + "¤" + txtSSCC.Text + "¤" + txtArtrikal.Text + "¤" +
                                   txtlot.Text + "¤" + txtrok.Text;
                                using SqlConnection con = Konekcije.getSqlServer_Konektor();
                                con.Open();
                                SqlCommand cmd = new SqlCommand("sp_GetArtikalInventura", con);
                                cmd.CommandType = CommandType.StoredProcedure;
                                cmd.Parameters.AddWithValue("@BrojInventure",
                                    ParametriTMP.BrojDokumenta);
                                cmd.Parameters.AddWithValue("@Str", upit);
                                cmd.Parameters.AddWithValue("@Tip", 1);
                                SqlParameter Poruka =
                                    cmd.Parameters.Add("@Poruka", SqlDbType.NVarChar, 255);
                                Poruka.Direction = ParameterDirection.Output;
                                SqlParameter Informacija =
                                    cmd.Parameters.Add("@Informacija", SqlDbType.Int);
                                Informacija.Direction = ParameterDirection.Output;
                                SqlParameter Zaliha =
                                    cmd.Parameters.Add("@Zaliha", SqlDbType.NVarChar, 255);
                                Zaliha.Direction = ParameterDirection.Output;
                                cmd.ExecuteNonQuery();

                                // Informacija 0 means the combination is in stock, 1 that it isn't
                                // and the user decides, 2 an error with its text in @Poruka; any
                                // other value saves nothing.
                                var inf = Convert.ToInt32(Informacija.Value);
                                if (Convert.ToInt32(Informacija.Value) == 1)
                                {
                                    //Dodavanje novog artikla na inventuri koji ne postoji u zalihama
                                    bool izbor = await DisplayAlert("Upozorenje..?", "Kombinacija ne postoji u zalihama.\nŽelite li ipak unijeti kombinaciju na inventuri ?", "Da", "Ne");

                                    if (izbor)
                                    {
                                        // The fixed lot "0" and expiry after the article replace
                                        // the entered lot and expiry, so a line added outside
                                        // stock always carries those two values.
                                        upit = txtLokacijaId.Text + "¤" + txtSSCC.Text + "¤" + txtArtrikal.Text + "¤0¤2050-01-01¤" +
                                               txtkolicina.Text.Replace(",", ".") + "¤" + ParametriTMP.Korisnik + "¤" +
                                               ParametriTMP.TipDokumenta + "¤" +
                                               ParametriTMP.SkladisteId + "¤" + ParametriTMP.BrojStavke;

                                        await InsertUpdate(upit, 1);
                                        txtLokacija.Focus();
                                    }
                                    else
                                    {
                                        txtLokacija.Focus();
                                    }
                                }
                                else if (Convert.ToInt32(Informacija.Value) == 2)
                                {
                                    await DisplayAlert("Greška!", Poruka.Value.ToString(), "Ok");
                                }
                                else if (Convert.ToInt32(Informacija.Value) == 0)
                                {
                                    // New lines use ParametriTMP.BrojStavke as the last field
                                    // where an update uses rbr.
                                    upit = txtLokacijaId.Text + "¤" + txtSSCC.Text + "¤" + txtArtrikal.Text + "¤" +
                                           txtlot.Text + "¤" + txtrok.Text + "¤" +
                                           txtkolicina.Text.Replace(",", ".") + "¤" + ParametriTMP.Korisnik + "¤" +
                                           ParametriTMP.TipDokumenta + "¤" +
                                           ParametriTMP.SkladisteId + "¤" + ParametriTMP.BrojStavke;

                                    await InsertUpdate(upit, 1);
                                    txtLokacija.Focus();
                                }
                        }
                    }
                    else
                    {
                        await DisplayAlert("Greška!", "Morate popuniti obavezna polja.", "Ok");
                        txtLokacija.Focus();
                    }

                    // selektovan is reset on every path past the quantity check, so after a save
                    // or a failed attempt a line must be picked again before Ispravi works.
                    client.Close();
                    selektovan = false;

                }
                else
                {
                    await DisplayAlert("Greška !", "Količina mora biti veća od nule.", "Ok");
                    txtkolicina.Focus();
                }

            }
            catch (Exception p)
            {
                await DisplayAlert("Greška!", p.ToString(), "Ok");
            }


        }

        private async System.Threading.Tasks.Task InsertUpdate(string upit, int tip)
        {
            try
            {
                // The quantity is checked again because this method reads txtkolicina itself, not
                // the value inside upit.
                if (Convert.ToDecimal(txtkolicina.Text) >= 0)
                {
                    using var client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));

                    using SqlConnection con = Konekcije.getSqlServer_Konektor();
                    con.Open();
                    SqlCommand cmd = new SqlCommand("sp_SetArtikalInventura", con);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@BrojInventure", ParametriTMP.BrojDokumenta);
                    cmd.Parameters.AddWithValue("@Str", upit);
                    cmd.Parameters.AddWithValue("@Tip", tip);
                    SqlParameter Poruka =
                        cmd.Parameters.Add("@Poruka", SqlDbType.NVarChar, 255);
                    Poruka.Direction = ParameterDirection.Output;
                    SqlParameter Informacija =
                        cmd.Parameters.Add("@Informacija", SqlDbType.Int);
                    Informacija.Direction = ParameterDirection.Output;
                    cmd.ExecuteNonQuery();

                    var inf = Convert.ToInt32(Informacija.Value);
                    if (Convert.ToInt32(Informacija.Value) == 0)
                    {
                        await DisplayAlert("Info....", Poruka.Value.ToString(), "Ok");

                        // Fields are cleared only on success; on an error they keep their values
                        // so the user can correct and press Prihvati again.
                        ocististavke();

                        txtLokacija.Focus();
                    }
                    else
                    {
                        await DisplayAlert("Greška!", Poruka.Value.ToString(), "Ok");
                    }

                    client.Close();
                }
                else
                {
                    await DisplayAlert("Greška!", "Količina mora biti veća ili jednako od nule.", "Ok");
                    txtkolicina.Focus();
                }
            }
            catch (Exception a)
            {
                await DisplayAlert("Greška!", a.ToString(), "Ok");
            }
        }
        /// <summary>
        /// This resets everything the save path reads: the input fields, the lot and expiry, the
        /// correction and the selection flag. It also clears the search term and result list, so a line edited on
        /// the input tab no longer shows as picked on the Stavke tab.
        /// </summary>
        private void ocististavke()
        {
            txtSSCC.Text = "";
            txtLokacija.Text = "";
            txtLokacijaId.Text = "";
            txtArtrikal.Text = "";
            txtnazivartikla.Text = "";
            txtlot.Text = "";
            txtrok.Text = "";
            ispravka = false;
            selektovan = false;
            // Quantity goes back to "0", the same start value OnAppearing sets.
            txtkolicina.Text = "0";
            txtpretraga.Text = "";
            lstStavke.ItemsSource = null;
        }
        private void btnstavke_Clicked(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Copies the stored values of the picked line into the input tab, turns on correction mode
        /// and switches to the first tab with focus on quantity.
        /// </summary>
        private async void btnispravi_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (selektovan == true)
                {
                    ispravka = true;
                    txtLokacija.Text = lok;
                    txtLokacijaId.Text = lokid;
                    txtSSCC.Text = scc;
                    txtArtrikal.Text = art;
                    txtnazivartikla.Text = nazart;
                    // The stored quantity is shown with its decimals, without trailing zeros, so
                    // 12.600 appears as 12.6 and is saved unchanged if accepted.
                    double g = Convert.ToDouble(kol);
                    string tacna = String.Format("{0}", g);
                    txtkolicina.Text = tacna;
                    txtlot.Text = lot;
                    txtrok.Text = rok;
                    // Switching tabs also runs OnCurrentPageChanged, which focuses the location
                    // field; the Focus call after it then moves focus on to quantity.
                    invst.CurrentPage = invst.Children[0];
                    txtkolicina.Focus();
                }
                else
                {
                    await DisplayAlert("Greška!", "Morate označiti stavku koju želite ispravljati.", "Ok");
                    txtLokacija.Focus();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Requires a search term and runs the search for the checked radio button; with none
        /// checked nothing is loaded.
        /// </summary>
        private async void txtpretraga_Completed(object sender, EventArgs e)
        {
            if (txtpretraga.Text != "")
            {
                try
                {
                    using var client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));


                    if (rblokacija.IsChecked)
                    {
                        // napunistavke catches and shows its own errors, so this catch only sees a
                        // failed connection from the TcpClient above.
                        napunistavke(1);
                    }
                    else if (rbsscc.IsChecked)
                    {
                        napunistavke(2);
                    }
                    else if (rbartikal.IsChecked)
                    {
                        napunistavke(3);
                    }


                    client.Close();
                }
                catch (Exception p)
                {
                    await DisplayAlert("Greška!", p.ToString(), "Ok");
                }

            }
            else
            {
                await DisplayAlert("Greška!", "Morate unijeti vrijednost.", "Ok");
                txtpretraga.Focus();
            }
        }

        private async void napunistavke(int tipizv)
        {
            try
            {
                using var client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));


                if (tipizv == 1)
                {

                    // A location is first resolved to its id with the same all-digits rule as on
                    // the input tab, and that id, not the typed text, goes into @Uslov.
                    int tip = 0;
                    if (IsNumeric(txtpretraga.Text))
                        tip = 1;
                    else
                        tip = 2;

                    using SqlConnection con2 = Konekcije.getSqlServer_Konektor();
                    con2.Open();
                    DataTable dt2 = new DataTable();
                    SqlCommand cmd2 = new SqlCommand("sp_GetLokacija", con2);
                    cmd2.CommandType = CommandType.StoredProcedure;
                    cmd2.Parameters.AddWithValue("@LokacijaPar", Convert.ToString(txtpretraga.Text));
                    cmd2.Parameters.AddWithValue("@Tip", Convert.ToInt32(tip));
                    SqlDataAdapter da2 = new SqlDataAdapter(cmd2);
                    da2.Fill(dt2);

                    if (dt2.Rows.Count != 0)
                    {
                        int lokacijaID = 0;
                        // With several matching locations the last row's id is used.
                        foreach (DataRow row2 in dt2.Rows)
                        {
                            lokacijaID = Convert.ToInt32(row2[0]);
                        }

                        using SqlConnection con = Konekcije.getSqlServer_Konektor();
                        con.Open();
                        DataTable dt = new DataTable();
                        SqlCommand cmd = new SqlCommand("sp_InventuraStavkeProvjera", con);
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.AddWithValue("@Tip", 1);
                        cmd.Parameters.AddWithValue("@Uslov", Convert.ToString(lokacijaID));
                        cmd.Parameters.AddWithValue("@BrInv", ParametriTMP.BrojDokumenta);
                        SqlDataAdapter da = new SqlDataAdapter(cmd);
                        da.Fill(dt);


                        int brojRedova = dt.Rows.Count;
                        var lista = new List<InventuraStavkeProvjera>();

                        // Columns are read by position 0 to 8, so the procedure must return line
                        // number, location id, location code, SSCC, article id, article name,
                        // quantity, lot and expiry in that order.
                        foreach (DataRow row in dt.Rows)
                        {
                            InventuraStavkeProvjera stavka = new InventuraStavkeProvjera();
                            stavka.Rbr = row[0].ToString();
                            stavka.LokacijaID = row[1].ToString();
                            stavka.SifraLokacije = row[2].ToString();
                            stavka.SSCC = row[3].ToString();
                            stavka.ArtikalId = row[4].ToString();
                            stavka.NazivArtikla = row[5].ToString();
                            stavka.Kolicina = row[6].ToString();
                            stavka.Lot = row[7].ToString();
                            stavka.RokTrajanja = Convert.ToDateTime(row[8].ToString());
                            lista.Add(stavka);

                        }


                        lstStavke.ItemsSource = lista;
                    }
                    else
                    {
                        // An unknown location or no matching lines clears the list rather than
                        // leaving an older result.
                        lstStavke.ItemsSource = null;
                    }


                }
                else if (tipizv == 2)
                {
                    using SqlConnection con = Konekcije.getSqlServer_Konektor();
                    con.Open();
                    DataTable dt = new DataTable();
                    SqlCommand cmd = new SqlCommand("sp_InventuraStavkeProvjera", con);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@Tip", 2);
                    cmd.Parameters.AddWithValue("@Uslov", Convert.ToString(txtpretraga.Text));
                    cmd.Parameters.AddWithValue("@BrInv", ParametriTMP.BrojDokumenta);
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    da.Fill(dt);


                    if (dt.Rows.Count != 0)
                    {
                        int brojRedova = dt.Rows.Count;
                        var lista = new List<InventuraStavkeProvjera>();

                        foreach (DataRow row in dt.Rows)
                        {
                            InventuraStavkeProvjera stavka = new InventuraStavkeProvjera();
                            stavka.Rbr = row[0].ToString();
                            stavka.LokacijaID = row[1].ToString();
                            stavka.SifraLokacije = row[2].ToString();
                            stavka.SSCC = row[3].ToString();
                            stavka.ArtikalId = row[4].ToString();
                            stavka.NazivArtikla = row[5].ToString();
                            stavka.Kolicina = row[6].ToString();
                            stavka.Lot = row[7].ToString();
                            stavka.RokTrajanja = Convert.ToDateTime(row[8].ToString());
                            lista.Add(stavka);

                        }


                        lstStavke.ItemsSource = lista;
                    }
                    else
                        lstStavke.ItemsSource = null;
                }
                else if (tipizv == 3)
                {
                    using SqlConnection con = Konekcije.getSqlServer_Konektor();
                    con.Open();
                    DataTable dt = new DataTable();
                    SqlCommand cmd = new SqlCommand("sp_InventuraStavkeProvjera", con);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@Tip", 3);
                    cmd.Parameters.AddWithValue("@Uslov", Convert.ToString(txtpretraga.Text));
                    cmd.Parameters.AddWithValue("@BrInv", ParametriTMP.BrojDokumenta);
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    da.Fill(dt);


                    if (dt.Rows.Count != 0)
                    {
                        int brojRedova = dt.Rows.Count;
                        var lista = new List<InventuraStavkeProvjera>();

                        foreach (DataRow row in dt.Rows)
                        {
                            InventuraStavkeProvjera stavka = new InventuraStavkeProvjera();
                            stavka.Rbr = row[0].ToString();
                            stavka.LokacijaID = row[1].ToString();
                            stavka.SifraLokacije = row[2].ToString();
                            stavka.SSCC = row[3].ToString();
                            stavka.ArtikalId = row[4].ToString();
                            stavka.NazivArtikla = row[5].ToString();
                            stavka.Kolicina = row[6].ToString();
                            stavka.Lot = row[7].ToString();
                            stavka.RokTrajanja = Convert.ToDateTime(row[8].ToString());
                            lista.Add(stavka);

                        }


                        lstStavke.ItemsSource = lista;
                    }
                    else
                        lstStavke.ItemsSource = null;
                }

                // Focus returns to the search field so the next term can be scanned right away.
                txtpretraga.Focus();
                client.Close();


            }
            catch (Exception p)
            {
                await DisplayAlert("Greška!", p.ToString(), "Ok");
            }
        }

        private void lstStavke_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Only the first selected item is read, which fits SelectionMode Single. Picking a
                // line just stores its values; nothing changes on the input tab until Ispravi is
                // pressed. A cleared selection leaves no line picked.
                if (e.CurrentSelection.Count == 0)
                {
                    selektovan = false;
                    return;
                }
                if (e.CurrentSelection[0] is InventuraStavkeProvjera stavka)
                {
                    rbr = stavka.Rbr;
                    lokid = stavka.LokacijaID;
                    lok = stavka.SifraLokacije;
                    scc = stavka.SSCC;
                    art = stavka.ArtikalId;
                    nazart = stavka.NazivArtikla;
                    kol = stavka.Kolicina;
                    lot = stavka.Lot;
                    // The expiry is stored as year-month-day text; btnispravi_Clicked puts it into
                    // txtrok and from there it goes unchanged into the update string.
                    rok = stavka.RokTrajanja.ToString("yyyy-MM-dd");

                    selektovan = true;
                }


            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sets focus for the tab just shown, location on the input tab and search on the list tab,
        /// before the base handler runs.
        /// </summary>
        protected override void OnCurrentPageChanged()
        {
            if (CurrentPage == Children[0])
            {
                txtLokacija.Focus();
                SelectedTabColor = Color.AliceBlue;
            }
            else if (CurrentPage == Children[1])
            {
                txtpretraga.Focus();
                SelectedTabColor = Color.AliceBlue;
            }

            base.OnCurrentPageChanged();
        }

        /// <summary>
        /// Selecting all text on focus lets a new scan or typed value replace the old one; any
        /// exception, for example from text that is null, is ignored.
        /// </summary>
        private void txtkolicina_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                txtkolicina.CursorPosition = 0;
                txtkolicina.SelectionLength = txtkolicina.Text.Length;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clearing asks for confirmation first because it also drops correction mode and the
        /// loaded search results.
        /// </summary>
        private async void btnocisti_Clicked(object sender, EventArgs e)
        {
            bool izbor = await DisplayAlert("Upozorenje !", "Želite li očistiti polja ?", "Da", "Ne");

            if (izbor)
            {
                ocististavke();
                txtLokacija.Focus();
            }
        }

        /// <summary>
        /// Same select-all-on-focus behaviour as the quantity field, here for the lot.
        /// </summary>
        private void txtlot_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                txtlot.CursorPosition = 0;
                txtlot.SelectionLength = txtlot.Text.Length;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Same select-all-on-focus behaviour for the expiry field.
        /// </summary>
        private void txtrok_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                txtrok.CursorPosition = 0;
                txtrok.SelectionLength = txtrok.Text.Length;
            }
            catch (Exception)
            {

            }
        }



        /// <summary>
        /// Same select-all-on-focus behaviour, so a fresh location scan replaces the resolved code.
        /// </summary>
        private void txtLokacija_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                txtLokacija.CursorPosition = 0;
                txtLokacija.SelectionLength = txtLokacija.Text.Length;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Same select-all-on-focus behaviour for the SSCC field.
        /// </summary>
        private void txtSSCC_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                txtSSCC.CursorPosition = 0;
                txtSSCC.SelectionLength = txtSSCC.Text.Length;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Same select-all-on-focus behaviour, so a new scan replaces the article id put there by
        /// the lookup.
        /// </summary>
        private void txtArtrikal_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                txtArtrikal.CursorPosition = 0;
                txtArtrikal.SelectionLength = txtArtrikal.Text.Length;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Same select-all-on-focus behaviour for the location id field.
        /// </summary>
        private void txtLokacijaId_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                txtLokacijaId.CursorPosition = 0;
                txtLokacijaId.SelectionLength = txtLokacijaId.Text.Length;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Changing the search mode clears the term so text typed for one mode is not sent as a
        /// term for another.
        /// </summary>
        private void rblokacija_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            txtpretraga.Text = "";
            txtpretraga.Focus();
        }

        /// <summary>
        /// Same reset as for the location mode, for SSCC searches.
        /// </summary>
        private void rbsscc_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            txtpretraga.Text = "";
            txtpretraga.Focus();
        }

        /// <summary>
        /// Same reset as for the location mode, for article searches.
        /// </summary>
        private void rbartikal_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            txtpretraga.Text = "";
            txtpretraga.Focus();
        }
    }

   


}
