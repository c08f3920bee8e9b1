/*
 * Drives the entry of one line of an outgoing order on a handheld device. It loads the expected
 * line (location, SSCC, article, ordered quantity) into labels, then walks the user through
 * location, SSCC, article and quantity, checking each entry against the database or the expected
 * values and moving focus to the next field. The quantity step saves the line through stored
 * procedures, clears the fields and loads the next line, so the page cycles until no lines remain.
 * Shared state lives in the static ParametriTMP (server address, document numbers, output-pallet
 * SSCC) and in the page title, which carries the line number as "RBR: n" and is parsed back when
 * skipping or saving. Each database step first opens a TcpClient to the configured address and
 * port, so an unreachable server throws before any SQL runs.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LoyaltyCard.Klase;
using System.Net.Sockets;




namespace LoyaltyCard.Izlazi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IzlazStavka : ContentPage
    {
        /// <summary>
        /// Line number passed in as rbr. "0" makes napuninarednu fetch the next open line of the
        /// temporary document automatically; any other value is sent as the line number, but only
        /// when tip is "P".
        /// </summary>
        string brojdokumenta;
        string tip;
        /// <summary>
        /// Article code used only to look up the line being corrected in "Ispravi" mode.
        /// </summary>
        string art;

        /// <summary>
        /// Holds the article text exactly as scanned, before txtsifra_Completed replaces the field
        /// text with the article id returned by the database.
        /// </summary>
        string uneseniartikal;
        int uredno = 1;     //  Uredu je == 0 => sve je Ok, ostalo Greška

        /// <summary>
        /// Only stores the arguments; all loading is done in OnAppearing, which runs each time the
        /// page becomes visible again, for example after returning from the picture or stock page.
        /// </summary>
        public IzlazStavka(string rbr, string isp, string artikal)
        {
            InitializeComponent();
            brojdokumenta = rbr;
            tip = isp;
            art = artikal;

        }


        /// <summary>
        /// In correction mode, reloads a saved line for editing. Otherwise, loads the next expected
        /// line and makes sure an output-pallet SSCC is set.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                frmstavka.Title = "Unos";
                // In correction mode, the stored line fills both the expected values (labels) and
                // the values entered earlier (entry fields), with Lokacija1, Lokacija1Id and Sscc1
                // holding the entered ones. Quantities appear here without the "Nar.:" prefix that
                // napuninarednu adds.
                if (tip == "Ispravi")
                {
                    // The TcpClient constructor connects to ParametriTMP.IpAdresa and Port at
                    // once, so an unreachable host raises a SocketException that the catch below
                    // shows, and no SQL is attempted.
                    try
                    {
                        using TcpClient client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));

                        using (SqlConnection sqlconn = Konekcije.getSqlServer_Konektor())
                        {
                            sqlconn.Open();
                            DataTable dt = new DataTable();
                            SqlCommand cmd = new SqlCommand("sp_AND_IzlazStavkaIspravka", sqlconn);
                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.Parameters.AddWithValue("@BrojDokumenta", ParametriTMP.BrojTmpDokumenta);
                            cmd.Parameters.AddWithValue("@BrojPodDokumenta", ParametriTMP.BrojPodNarudzbe);
                            cmd.Parameters.AddWithValue("@SifraArtikla", art);
                            SqlDataAdapter da = new SqlDataAdapter(cmd);
                            da.Fill(dt);
                            if (dt.Rows.Count > 0)
                            {
                                // If several rows come back, each one overwrites the same fields,
                                // so the last row is what the user sees.
                                foreach (DataRow dr in dt.Rows)
                                {
                                    lbllokacijatrazena.Text = Convert.ToString(dr["Lokacija"]);
                                    lbllokacijatrazenaId.Text = Convert.ToString(dr["LokacijaId"]);
                                    lblsscc.Text = Convert.ToString(dr["Sscc"]);
                                    lblsifart.Text = Convert.ToString(dr["SifraArtikla"]);
                                    lblbarkod.Text = Convert.ToString(dr["Barkod"]);
                                    lblnazivartikla.Text = Convert.ToString(dr["NazivArtikla"]);
                                    txtlokacija.Text= Convert.ToString(dr["Lokacija1"]);
                                    txtlokacijaid.Text = Convert.ToString(dr["Lokacija1Id"]);
                                    txtsscc.Text = Convert.ToString(dr["Sscc1"]);
                                    txtsifra.Text= Convert.ToString(dr["SifraArtikla"]);
                                    txtkolicina.Text = Convert.ToString(dr["KolicinaIsporuceno"]);
                                    txtkolicinanar.Text = Convert.ToString(dr["KolicinaNaruceno"]);
                                    frmstavka.Title = "RBR: "+ Convert.ToString(dr["RBRSTAVKE"]);

                                }
                            }
                            else
                            {
                                // The fields stay empty, but focus still moves to the quantity
                                // field below.
                                await DisplayAlert("Info....", "Tražena stavka ne postoji.", "Ok");
                            }
                            client.Close();
                        }
                        // Location, SSCC and article are already filled from the saved line, so
                        // editing starts at the quantity.
                        txtkolicina.Focus();
                    }
                    catch (Exception er)
                    {
                        await DisplayAlert("Greška!", er.ToString(), "Ok");
                    }
                }
                else
                {
                    // napuninarednu is async void and not awaited, but its database calls are
                    // synchronous, so the labels are filled before it returns. Only its alerts and
                    // the page pop finish later.
                    napuninarednu();
                    // The output-pallet SSCC lives in ParametriTMP across lines and pages. The
                    // prompt therefore appears only when no SSCC is set yet, including after an
                    // earlier prompt gave back nothing.
                    if (ParametriTMP.TmpSSCC == "" || ParametriTMP.TmpSSCC == null )
                    {
                        ParametriTMP.TmpSSCC= await DisplayPromptAsync("Unesite SSCC", "Skenirajte SSCC kod za izlaznu paletu:", "OK", "Cancel", null, -1, Keyboard.Numeric,"");
                    }

                    // A new line starts at the location field, the first step of the scan
                    // sequence.
                    txtlokacija.Focus();
                }
            }
            catch(Exception er) {
                throw;   
            }



        }


        /// <summary>
        /// True when every character is a Unicode number (Char.IsNumber, which accepts more than
        /// 0-9). An empty string counts as numeric, and a null value makes All throw
        /// ArgumentNullException.
        /// </summary>
        public bool IsNumeric(string value)
        {
            return value.All(Char.IsNumber);
        }





        /// <summary>
        /// Returning true cancels the default back navigation. The override cannot await, so the
        /// confirmation dialog is queued on the main thread and the page is popped only when the
        /// user answers "DA".
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                var result =  await DisplayAlert("Upozorenje!", "Da li želite prekinuti unos dokumenta ?", "DA", "NE");
                if (result)
                {
                   await Navigation.PopAsync();
                }
            });


            return true;
        }




        private async void napuninarednu()
        {
            try
            {
                if (brojdokumenta == "0")
                {
                    using TcpClient client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));
                    try
                    {
                        using (SqlConnection sqlconn = Konekcije.getSqlServer_Konektor())
                        {
                            sqlconn.Open();
                            DataTable dt = new DataTable();
                            SqlCommand cmd = new SqlCommand("sp_IzlazNarKupacStavkeAuto", sqlconn);
                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.Parameters.AddWithValue("@BrojDokumenta", ParametriTMP.BrojTmpDokumenta);
                            cmd.Parameters.AddWithValue("@BrojPodnarudzbe", ParametriTMP.BrojPodNarudzbe);
                            cmd.Parameters.AddWithValue("@RBRStavke", 0);
                            cmd.Parameters.AddWithValue("@Tip", "O");
                            SqlDataAdapter da = new SqlDataAdapter(cmd);
                            da.Fill(dt);
                            if (dt.Rows.Count > 0)
                            {
                                foreach (DataRow dr in dt.Rows)
                                {
                                    lblnazivartikla.Text = Convert.ToString(dr["nazart"]);
                                    lblsifart.Text= Convert.ToString(dr["sifart"]);
                                    lblbarkod.Text= Convert.ToString(dr["primarnibarkod"]);
                                    // The ordered quantity is shown with the "Nar.:" prefix, which
                                    // dodajstavku strips before comparing it with the entered
                                    // quantity.
                                    txtkolicinanar.Text= "Nar.:"+ Convert.ToString(dr["kolnar"]);
                                    lblsscc.Text= Convert.ToString(dr["sscc"]);
                                    lbllokacijatrazena.Text= Convert.ToString(dr["lokacija_a"]);
                                    lbllokacijatrazenaId.Text = Convert.ToString(dr["lokacijaid"]);
                                     // The title is the only place the current line number is
                                     // kept; the skip and save handlers read it back by removing
                                     // "RBR: ".
                                     frmstavka.Title = "RBR: " + Convert.ToString(dr["rbr"]);
                                }
                                
                            }
                            else
                            {
                                // No remaining line ends the work on this order: after the alert,
                                // the page closes.
                                await DisplayAlert("Info....", "Nema više stavki za unos.", "Ok");
                                await Navigation.PopAsync();
                            }
                            client.Close();
                            txtlokacija.Focus();
                        }
                    }
                    catch (Exception er)
                    {
                       await  DisplayAlert("Greška!", er.ToString(), "Ok");
                    }
                }
                else
                {
                    if (tip == "P")
                    {
                        using TcpClient client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));
                        using (SqlConnection sqlconn = Konekcije.getSqlServer_Konektor())
                        {
                            sqlconn.Open();
                            DataTable dt = new DataTable();
                            SqlCommand cmd = new SqlCommand("sp_IzlazNarKupacStavkeAuto", sqlconn);
                            cmd.CommandType = CommandType.StoredProcedure;
                            // The "P" lookup uses the order number, not the temporary document
                            // number, and sends brojdokumenta as the line number.
                            cmd.Parameters.AddWithValue("@BrojDokumenta", ParametriTMP.BrojNarudzbe);
                            cmd.Parameters.AddWithValue("@BrojPodnarudzbe", ParametriTMP.BrojPodNarudzbe);
                            cmd.Parameters.AddWithValue("@RBRStavke", brojdokumenta);
                            cmd.Parameters.AddWithValue("@Tip", "P");
                            SqlDataAdapter da = new SqlDataAdapter(cmd);
                            da.Fill(dt);
                            if (dt.Rows.Count > 0)
                            {
                                foreach (DataRow dr in dt.Rows)
                                {
                                    lblnazivartikla.Text = Convert.ToString(dr["nazart"]);
                                    lblsifart.Text = Convert.ToString(dr["sifart"]);
                                    lblbarkod.Text = Convert.ToString(dr["primarnibarkod"]);
                                    txtkolicinanar.Text = "Nar.:" + Convert.ToString(dr["kolnar"]);
                                    lblsscc.Text = Convert.ToString(dr["sscc"]);
                                    lbllokacijatrazena.Text = Convert.ToString(dr["lokacija_a"]);
                                    lbllokacijatrazenaId.Text = Convert.ToString(dr["lokacijaid"]);
                                    frmstavka.Title = "RBR: " + Convert.ToString(dr["rbr"]);
                                }

                            }

                        }
                        client.Close();
                        txtlokacija.Focus();
                    }
                }

            }
            catch (Exception er)
            {
                await DisplayAlert("Greška!", er.ToString(), "Ok");
            }
        }


        private async void txtlokacija_Completed(object sender, EventArgs e)
        {
            try
            {
                int idLokacija = 0;

                if (IsNumeric(txtlokacija.Text)){
                    idLokacija = 1;
                }else {
                    idLokacija =2;
                }

                using TcpClient client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));


                    using (SqlConnection sqlconn = Konekcije.getSqlServer_Konektor())
                {
                    sqlconn.Open();
                    DataTable dt = new DataTable();
                    SqlCommand cmd = new SqlCommand("sp_GetLokacijaArtikal", sqlconn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@LokacijaPar", Convert.ToString(txtlokacija.Text));
                    cmd.Parameters.AddWithValue("@Tip", Convert.ToInt32(idLokacija));
                    cmd.Parameters.AddWithValue("@Artikal",Convert.ToString( lblsifart.Text));
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    da.Fill(dt);
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {

                            // Columns are read by position: column 0 becomes the location id and
                            // column 1 the displayed location.
                            txtlokacijaid.Text = Convert.ToString(dr[0]);
                            txtlokacija.Text = Convert.ToString(dr[1]);

                        }


                        client.Close();
                        // SSCC is the next step only after the location has been found.
                        txtsscc.Focus();
                    }
                    else
                    {
                        await DisplayAlert("Greška!", "Lokacija ne postoji u bazi ili artikal ne postoji na lokaciji.", "Ok");
                        txtlokacija.Focus();
                    }


                }

            }

            catch (Exception er)
            {
                await DisplayAlert("Greška!", er.ToString(), "Ok");
            }

        }

        /// <summary>
        /// A mismatch with the expected SSCC only warns. Focus moves to the article either way, and
        /// dodajstavku sends the scanned value, not the expected one.
        /// </summary>
        private async void txtsscc_Completed(object sender, EventArgs e)
        {
            if (txtsscc.Text != lblsscc.Text)
            {
                await DisplayAlert("Upozorenje....", "SSCC se ne slažu.", "Ok");
            }
            txtsifra.Focus();
        }




        /// <summary>
        /// Looks up the scanned article code or barcode with sp_GetArtikalAtributi.
        /// </summary>
        private async void txtsifra_Completed(object sender, EventArgs e)
        {
            try
            {

                uneseniartikal = txtsifra.Text;
                using TcpClient client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));

                using (SqlConnection sqlconn = Konekcije.getSqlServer_Konektor())
                {
                    sqlconn.Open();
                    DataTable dt = new DataTable();
                    SqlCommand cmd = new SqlCommand("sp_GetArtikalAtributi", sqlconn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@SifraArtikla", txtsifra.Text);
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    da.Fill(dt);
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            // The field text is replaced with the article id from the database, so
                            // later comparisons with lblsifart, including the one in dodajstavku,
                            // use the id rather than the raw scan.
                            txtsifra.Text = Convert.ToString(dr["idartikal"]);

                            // A different article only warns here; dodajstavku refuses to save
                            // until the two match.
                            if (txtsifra.Text != lblsifart.Text)
                            {
                                await DisplayAlert("Upozorenje....", "Artikli se ne slažu.", "Ok");
                            }
                        }
                        txtkolicina.Focus();

                    }
                    else
                    {
                        // With no row, the scan stays in the field and focus returns to it for a
                        // new attempt.
                        await DisplayAlert("Greška!", "Artikal ili Barkod  ne postoji u bazi.", "Ok");
                        txtsifra.Focus();
                    }

                }
                client.Close();


            }
            catch (Exception er)
            {

                await DisplayAlert("Greška!", er.ToString(), "Ok");
            }

        }






        /// <summary>
        /// Selecting the whole text lets a new scan or typed value replace the previous quantity,
        /// such as the "0" set by OcistiStavke.
        /// </summary>
        private void txtkolicina_Focused(object sender, FocusEventArgs e)
        {
            txtkolicina.CursorPosition = 0;         //Ukoliko je fokus u prvom polju
            txtkolicina.SelectionLength = txtkolicina.Text.Length;
        }

        /// <summary>
        /// Clears only the entry fields; the labels and title keep the old line until napuninarednu
        /// overwrites them. The quantity becomes "0", which Convert.ToDecimal in dodajstavku can
        /// parse, unlike an empty string.
        /// </summary>
        private void OcistiStavke()
        {
            txtsifra.Text = "";
            txtlokacija.Text = "";
            txtlokacijaid.Text = "";
            txtkolicina.Text = "0";
            txtkolicinanar.Text = "";
            txtsscc.Text = "";
        }



        /// <summary>
        /// After confirmation, marks the current line as skipped through
        /// sp_AND_IzlazStavkePreskoci, using the output-pallet SSCC, the document numbers and the
        /// line number from the title.
        /// </summary>
        private async void btnpreskocimeni_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The question shows the bare line number; for example, title "RBR: 7" shows 7.
                if (await DisplayAlert("Pitanje?", "Želite li preskočiti stavku sa rednim brojem: " + frmstavka.Title.Replace("RBR: ", string.Empty) + " ?", "Da", "Ne"))
                {
                    using TcpClient client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));

                    using (SqlConnection sqlconn = Konekcije.getSqlServer_Konektor())
                    {
                        sqlconn.Open();
                        SqlCommand cmd = new SqlCommand("sp_AND_IzlazStavkePreskoci", sqlconn);
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add("@SSCCIzlazni", System.Data.SqlDbType.NVarChar, 150).Value = ParametriTMP.TmpSSCC;
                        cmd.Parameters.Add("@BrojDokumenta", System.Data.SqlDbType.NVarChar, 150).Value = ParametriTMP.BrojTmpDokumenta;
                        cmd.Parameters.Add("@BrojPodDokumenta", System.Data.SqlDbType.NVarChar, 150).Value = ParametriTMP.BrojPodNarudzbe;
                        // This throws a FormatException if the title does not end in a number
                        // after "RBR: "; the catch below shows it.
                        cmd.Parameters.Add("@RedniBrojStavke", System.Data.SqlDbType.Int).Value = Convert.ToInt32(frmstavka.Title.ToString().Replace("RBR: ", string.Empty));
                        // The procedure answers through two output parameters: @Informacija 0
                        // means success, and any other value is an error whose text is in @Poruka.
                        var Poruka = cmd.Parameters.Add("@Poruka", System.Data.SqlDbType.NVarChar, 255);
                        Poruka.Direction = ParameterDirection.Output;
                        var Informacija = cmd.Parameters.Add("@Informacija", System.Data.SqlDbType.Int);
                        Informacija.Direction = ParameterDirection.Output;
                        cmd.ExecuteNonQuery();
                        uredno = Convert.ToInt32(Informacija.Value);

                        if (Convert.ToInt32(Informacija.Value) != 0)
                        {
                            await DisplayAlert("Greška!", Poruka.Value.ToString(), "Ok");
                        }
                        else
                        {
                            // On success, an empty message means there is nothing to report, so
                            // only a non-empty one is shown.
                            if (Poruka.Value.ToString() != "")
                            {
                                await DisplayAlert("Info...", Poruka.Value.ToString(), "Ok");
                            }
                            // The fields are cleared before the next line is loaded, so no old
                            // entries carry over to it.
                            OcistiStavke();
                            napuninarednu();
                            txtlokacija.Focus();
                        }
                        client.Close();
                    }


                }
            }
            catch (Exception er)
            {
                await DisplayAlert("Greška!", er.ToString(), "Ok");
            }



        }



        /// <summary>
        /// Saves the entered line, asking first when the entered quantity differs from the ordered
        /// one. Either way, the entered article must equal the expected one. sp_NarStvCheckUpdate
        /// then checks stock at the entered location and SSCC for that quantity. Only when it
        /// returns a row is sp_AND_IzlazStavkeAdd called, with the output-pallet SSCC, document
        /// numbers, entered values, line number and mode. Its outputs are handled as in the skip
        /// handler.
        /// </summary>
        private async void dodajstavku()
        {
            // This happens before the save, whether or not it succeeds. The field keeps "I", so
            // later OnAppearing calls no longer reload the line as a correction.
            if (tip == "Ispravi")
            {
                tip = "I";
            }
            try
            {
                // Both sides are converted with the current culture. A value the culture cannot
                // parse throws a FormatException, which the handler below shows.
                if (Convert.ToDecimal(txtkolicina.Text) != Convert.ToDecimal(txtkolicinanar.Text.Replace("Nar.:", string.Empty)))
                {
                    // Example: an entry of 8 against "Nar.:10" compares 8 with 10, so this
                    // question appears; answering "Ne" returns focus to the quantity without
                    // saving.
                    if (await DisplayAlert("Pitanje?", "Količina koju ste unijeli se razlikuje od naručene količine.\nŽelite li nastaviti ?", "Da", "Ne"))
                    {
                        // The article id set by txtsifra_Completed must equal the expected one.
                        // The earlier warning did not stop the user, but this check does.
                        if (txtsifra.Text == lblsifart.Text)
                        {
                            using TcpClient client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));

                            using (SqlConnection sqlconn = Konekcije.getSqlServer_Konektor())
                            {
                                sqlconn.Open();
                                DataTable dt = new DataTable();
                                SqlCommand cmd = new SqlCommand("sp_NarStvCheckUpdate", sqlconn);
                                cmd.CommandType = CommandType.StoredProcedure;
                                cmd.Parameters.AddWithValue("@Lokacija", Convert.ToString(txtlokacijaid.Text));
                                cmd.Parameters.AddWithValue("@SSCC", Convert.ToString(txtsscc.Text));
                                cmd.Parameters.AddWithValue("@Artikal", txtsifra.Text);
                                cmd.Parameters.AddWithValue("@Kolicina", txtkolicina.Text);
                                SqlDataAdapter da = new SqlDataAdapter(cmd);
                                da.Fill(dt);
                                // No row means the stock check failed for this location, SSCC,
                                // article and quantity, so nothing is written.
                                if (dt.Rows.Count == 0)
                                {
                                    await DisplayAlert("Greška!", "Ne postoji Artikal sa Lokacijom i SSCC-om u zalihama ili je količina nedovoljna.", "Ok");
                                    txtlokacija.Focus();
                                }
                                else
                                {
                                    if (dt.Rows.Count > 0)
                                    {
                                        // The write uses a second connection while the first is
                                        // still open; both are disposed by their using blocks.
                                        using (SqlConnection sqlconn1 = Konekcije.getSqlServer_Konektor())
                                        {
                                            sqlconn1.Open();
                                            SqlCommand cmd1 = new SqlCommand("sp_AND_IzlazStavkeAdd", sqlconn1);
                                            cmd1.CommandType = CommandType.StoredProcedure;
                                            cmd1.Parameters.Add("@SSCCIzlazni", System.Data.SqlDbType.NVarChar, 150).Value = ParametriTMP.TmpSSCC;
                                            cmd1.Parameters.Add("@BrojDokumenta", System.Data.SqlDbType.NVarChar, 150).Value = ParametriTMP.BrojTmpDokumenta;
                                            cmd1.Parameters.Add("@BrojPodDokumenta", System.Data.SqlDbType.NVarChar, 150).Value = ParametriTMP.BrojPodNarudzbe;
                                            cmd1.Parameters.Add("@LokacijaId", System.Data.SqlDbType.NVarChar, 150).Value = Convert.ToString(txtlokacijaid.Text);
                                            cmd1.Parameters.Add("@SSCC", System.Data.SqlDbType.NVarChar, 150).Value = Convert.ToString(txtsscc.Text);
                                            cmd1.Parameters.Add("@Artikal", System.Data.SqlDbType.NVarChar, 150).Value = Convert.ToString(txtsifra.Text);
                                            // Unlike the skip procedure, this one receives the
                                            // line number as text, not parsed to an int.
                                            cmd1.Parameters.Add("@RedniBrojStavke", System.Data.SqlDbType.NVarChar, 150).Value = frmstavka.Title.ToString().Replace("RBR: ", string.Empty);
                                            // The quantity text is assigned to a Decimal
                                            // parameter; SqlClient converts it when the command
                                            // executes.
                                            cmd1.Parameters.Add("@Kolicina", System.Data.SqlDbType.Decimal).Value = txtkolicina.Text;
                                            cmd1.Parameters.Add("@Tip", System.Data.SqlDbType.NVarChar, 150).Value = tip;
                                            var Poruka = cmd1.Parameters.Add("@Poruka", System.Data.SqlDbType.NVarChar, 255);
                                            Poruka.Direction = ParameterDirection.Output;
                                            var Informacija = cmd1.Parameters.Add("@Informacija", System.Data.SqlDbType.Int);
                                            Informacija.Direction = ParameterDirection.Output;
                                            cmd1.ExecuteNonQuery();
                                            // uredno keeps the last status code, where 0 means the
                                            // line was added.
                                            uredno = Convert.ToInt32(Informacija.Value);
                                            if (Convert.ToInt32(Informacija.Value) != 0)
                                            {
                                                await DisplayAlert("Greška!", Poruka.Value.ToString(), "Ok");
                                            }
                                            else
                                            {
                                                if (Poruka.Value.ToString() != "")
                                                {
                                                    await DisplayAlert("Info...", Poruka.Value.ToString(), "Ok");
                                                }
                                                // On success, the page is reset and the next line is
                                                // loaded, so the user continues at the location
                                                // field.
                                                OcistiStavke();
                                                napuninarednu();
                                                txtlokacija.Focus();
                                            }
                                        }
                                    }
                                }
                                client.Close();
                            }
                        }
                        else
                        {
                            await DisplayAlert("Greška!", "Šifre artikala se ne poklapaju.\nUneseni podaci se ne poklapaju sa podacima na narudžbi.", "Ok");
                        }
                    }
                    else
                    {
                        txtkolicina.Focus();
                    }
                }
                else
                {
                    // Same flow as above without the quantity question, used when the entered
                    // quantity equals the ordered one.
                    if (txtsifra.Text == lblsifart.Text)
                    {
                        using TcpClient client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));

                        using (SqlConnection sqlconn = Konekcije.getSqlServer_Konektor())
                        {
                            sqlconn.Open();
                            DataTable dt = new DataTable();
                            SqlCommand cmd = new SqlCommand("sp_NarStvCheckUpdate", sqlconn);
                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.Parameters.AddWithValue("@Lokacija", Convert.ToString(txtlokacijaid.Text));
                            cmd.Parameters.AddWithValue("@SSCC", Convert.ToString(txtsscc.Text));
                            cmd.Parameters.AddWithValue("@Artikal", txtsifra.Text);
                            cmd.Parameters.AddWithValue("@Kolicina", txtkolicina.Text);
                            SqlDataAdapter da = new SqlDataAdapter(cmd);
                            da.Fill(dt);
                            if (dt.Rows.Count == 0)
                            {
                                await DisplayAlert("Greška!", "Ne postoji Artikal sa Lokacijom i SSCC-om u zalihama ili je količina nedovoljna.", "Ok");
                                txtlokacija.Focus();
                            }
                            else
                            {
                                if (dt.Rows.Count > 0)
                                {
                                    using (SqlConnection sqlconn1 = Konekcije.getSqlServer_Konektor())
                                    {
                                        sqlconn1.Open();
                                        SqlCommand cmd1 = new SqlCommand("sp_AND_IzlazStavkeAdd", sqlconn1);
                                        cmd1.CommandType = CommandType.StoredProcedure;
                                        cmd1.Parameters.Add("@SSCCIzlazni", System.Data.SqlDbType.NVarChar, 150).Value = ParametriTMP.TmpSSCC;
                                        cmd1.Parameters.Add("@BrojDokumenta", System.Data.SqlDbType.NVarChar, 150).Value = ParametriTMP.BrojTmpDokumenta;
                                        cmd1.Parameters.Add("@BrojPodDokumenta", System.Data.SqlDbType.NVarChar, 150).Value = ParametriTMP.BrojPodNarudzbe;
                                        cmd1.Parameters.Add("@LokacijaId", System.Data.SqlDbType.NVarChar, 150).Value = Convert.ToString(txtlokacijaid.Text);
                                        cmd1.Parameters.Add("@SSCC", System.Data.SqlDbType.NVarChar, 150).Value = Convert.ToString(txtsscc.Text);
                                        cmd1.Parameters.Add("@Artikal", System.Data.SqlDbType.NVarChar, 150).Value = Convert.ToString(txtsifra.Text);
                                        cmd1.Parameters.Add("@RedniBrojStavke", System.Data.SqlDbType.NVarChar, 150).Value = frmstavka.Title.ToString().Replace("RBR: ", string.Empty);
                                        cmd1.Parameters.Add("@Kolicina", System.Data.SqlDbType.Decimal).Value = txtkolicina.Text;
                                        cmd1.Parameters.Add("@Tip", System.Data.SqlDbType.NVarChar, 150).Value = tip;
                                        var Poruka = cmd1.Parameters.Add("@Poruka", System.Data.SqlDbType.NVarChar, 255);
                                        Poruka.Direction = ParameterDirection.Output;
                                        var Informacija = cmd1.Parameters.Add("@Informacija", System.Data.SqlDbType.Int);
                                        Informacija.Direction = ParameterDirection.Output;
                                        cmd1.ExecuteNonQuery();
                                        uredno = Convert.ToInt32(Informacija.Value);
                                        if (Convert.ToInt32(Informacija.Value) != 0)
                                        {
                                            await DisplayAlert("Greška!", Poruka.Value.ToString(), "Ok");
                                        }
                                        else
                                        {
                                            if (Poruka.Value.ToString() != "")
                                            {
                                                await DisplayAlert("Info...", Poruka.Value.ToString(), "Ok");
                                            }
                                            OcistiStavke();
                                            napuninarednu();
                                            txtlokacija.Focus();
                                        }
                                    }
                                }
                            }
                            // The connectivity client is closed here, after both procedures have
                            // run.
                            client.Close();
                        }
                    }
                    else
                    {
                        await DisplayAlert("Greška!", "Šifre artikala se ne poklapaju.\nUneseni podaci se ne poklapaju sa podacima na narudžbi.", "Ok");
                    }

                }





            }
            catch (Exception er)
            {
                await DisplayAlert("Greška!", er.ToString(), "Ok");
            }





        }







        /// <summary>
        /// A line cannot be saved without an output-pallet SSCC. If none is set, the user is only
        /// prompted and must complete the quantity again to save. dodajstavku catches and shows its
        /// own errors.
        /// </summary>
        private async void  txtkolicina_Completed(object sender, EventArgs e)
        {
            try
            {
                if (ParametriTMP.TmpSSCC == "" || ParametriTMP.TmpSSCC == null )
                {
                    ParametriTMP.TmpSSCC = await DisplayPromptAsync("Unesite SSCC", "Skenirajte SSCC kod za izlaznu paletu:", "OK", "Cancel", null, -1, Keyboard.Numeric,"");
                }
                else
                {
                    dodajstavku();
                }
            }
            catch (SqlException er)
            {

                await DisplayAlert("Greška!", er.ToString(), "Ok");
            }
        }




        /// <summary>
        /// Lets the user replace the output-pallet SSCC at any time. Every later skip and save uses
        /// the new value.
        /// </summary>
        private async void btnsscc_Clicked(object sender, EventArgs e)
        {
            try
            {
                ParametriTMP.TmpSSCC = await DisplayPromptAsync("Unesite SSCC", "Skenirajte SSCC kod za izlaznu paletu:", "OK", "Cancel", null, -1, Keyboard.Numeric,"");
            }
            catch (SqlException er)
            {

                await DisplayAlert("Greška!", er.ToString(), "Ok");
            }
        }




        private async void btnprihvatimeni_Clicked(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Opens the picture page for the expected article code from the label, not for the scanned
        /// one.
        /// </summary>
        private async void btnslika_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new IzlazSlika( lblsifart.Text));
        }

        /// <summary>
        /// Selects all text so the next scan overwrites it. Any exception from setting the
        /// selection, such as when the text is null, is ignored.
        /// </summary>
        private void txtsifra_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                txtsifra.CursorPosition = 0;
                txtsifra.SelectionLength = txtsifra.Text.Length;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same select-all behaviour for the SSCC field, so a new pallet scan replaces the old
        /// value.
        /// </summary>
        private void txtsscc_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                txtsscc.CursorPosition = 0;
                txtsscc.SelectionLength = txtsscc.Text.Length;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same select-all behaviour for the location id field.
        /// </summary>
        private void txtlokacijaid_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                txtlokacijaid.CursorPosition = 0;
                txtlokacijaid.SelectionLength = txtlokacijaid.Text.Length;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same select-all behaviour for the location field, the first field of every line.
        /// </summary>
        private void txtlokacija_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                txtlokacija.CursorPosition = 0;
                txtlokacija.SelectionLength = txtlokacija.Text.Length;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens the stock page for the expected article code from the label.
        /// </summary>
        private async void btnzaliha_Clicked(object sender, EventArgs e)
        {

            await Navigation.PushAsync(new IzlaziZaliha(lblsifart.Text));
        }
    }
}
