/*
 * Moves stock of one article from a source location and SSCC to a destination location and SSCC by
 * calling SQL Server stored procedures. Entering the source location starts a chain of lookups:
 * location, SSCC, article, lot and expiry. Each step fills the next field only when the database
 * returns exactly one row; otherwise it shows an alert or moves focus so the operator types the
 * value. The destination side resolves its location and, where possible, its SSCC, then moves
 * focus to quantity. The toolbar submit checks quantity and the required fields, joins them into
 * one ¤-separated string and passes it to a shared procedure helper, so the entries must be filled
 * in the order the handlers move focus.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Sockets;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Skladistenje
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SaNaArtikal : ContentPage
    {
        /// <summary>
        /// Set to 0 when an SSCC lookup for the destination location returns rows, and set to 1 by
        /// both confirmation prompts below.
        /// </summary>
        int novisscc;
        bool obavezanrok;
        bool obavezanlot;
        public SaNaArtikal()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // Focus starts on the source location entry because that entry's Completed handler
                // starts the whole lookup chain.
                txtLokacijaSa.Focus();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns true when every character is a Unicode number. An empty string also returns
        /// true, because All over no characters is true, so blank input is treated as numeric. For
        /// example, "1024" gives true and "A-12" gives false.
        /// </summary>
        public Boolean IsNumeric(string value)
        {
            return value.All(char.IsNumber);
        }

        /// <summary>
        /// Fills txtklokacija from sp_GetKLokacija. The query reads the article code from
        /// txtArtrikalSa.Text, so the caller must fill that field before the call. If several rows
        /// come back, the last row's klok is kept; if none come back, the field keeps its old text.
        /// </summary>
        public void NapuniKlokaciju(string sifraart)
        {
            // Constructing the TcpClient with the configured address and port connects at once, so
            // an endpoint that can't be reached throws before any database call. Here the
            // exception is rethrown to the calling handler, whose catch shows it.
            try
            {
                using TcpClient client = new TcpClient(LoyaltyCard.Klase.ParametriTMP.IpAdresa, Convert.ToInt32(LoyaltyCard.Klase.ParametriTMP.Port));
                using SqlConnection conn = LoyaltyCard.Klase.Konekcije.getSqlServer_Konektor();
                conn.Open();
                DataTable dtNext = new DataTable();
                SqlCommand cmdNext = new SqlCommand("sp_GetKLokacija", conn);
                cmdNext.CommandType = CommandType.StoredProcedure;
                cmdNext.Parameters.AddWithValue("@SifArt", txtArtrikalSa.Text);
                SqlDataAdapter daNext = new SqlDataAdapter(cmdNext);
                daNext.Fill(dtNext);

                foreach (DataRow row in dtNext.Rows)
                {
                    txtklokacija.Text = Convert.ToString(row["klok"]);
                }

                client.Close();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Resolves the source location, then tries to fill SSCC, article, lot and expiry
        /// automatically. Each value comes from a procedure keyed on the values found so far.
        /// </summary>
        private async void txtLokacijaSa_Completed(object sender, EventArgs e)
        {
            try
            {
                // Tip tells sp_GetLokacija how to read the entered text: 1 when it is all digits
                // (for example "1024") and 2 otherwise (for example "A-01-03"). Empty text counts
                // as digits and gives 1.
                Int32 Tip = 0;
                if(IsNumeric(txtLokacijaSa.Text) == false)
                {
                    Tip = 2;
                }
                else
                {
                    Tip = 1;
                }
                using TcpClient client = new TcpClient(LoyaltyCard.Klase.ParametriTMP.IpAdresa, Convert.ToInt32(LoyaltyCard.Klase.ParametriTMP.Port));

                using SqlConnection conn = LoyaltyCard.Klase.Konekcije.getSqlServer_Konektor();
                // Each lookup level opens its own connection from getSqlServer_Konektor, and the
                // using declarations close each one when its enclosing block ends.
                conn.Open();
                DataTable dtNext = new DataTable();
                SqlCommand cmdNext = new SqlCommand("sp_GetLokacija", conn);
                cmdNext.CommandType = CommandType.StoredProcedure;
                cmdNext.Parameters.AddWithValue("@LokacijaPar", Convert.ToString(txtLokacijaSa.Text));
                cmdNext.Parameters.AddWithValue("@Tip", Convert.ToInt32(Tip));
                SqlDataAdapter daNext = new SqlDataAdapter(cmdNext);
                daNext.Fill(dtNext);

                if (dtNext.Rows.Count != 0)
                {
                    // Column 0 is taken as the location id and column 1 as its display text. The
                    // typed text is replaced by column 1, and if several rows come back the last
                    // row wins.
                    foreach (DataRow dr in dtNext.Rows)
                    {
                        txtLokacijaSaId.Text = Convert.ToString(dr[0]);
                        txtLokacijaSa.Text = Convert.ToString(dr[1]);
                    }
                    using SqlConnection conn2 = LoyaltyCard.Klase.Konekcije.getSqlServer_Konektor();
                    // The SSCC query uses the id just written to txtLokacijaSaId, so it has to run
                    // after the loop above.
                    conn2.Open();
                    DataTable dt2 = new DataTable();
                    SqlCommand cmd2 = new SqlCommand("sp_GetSSCCZaLokaciju", conn2);
                    cmd2.CommandType = CommandType.StoredProcedure;
                    cmd2.Parameters.AddWithValue("@LokacijaId", txtLokacijaSaId.Text);
                    SqlDataAdapter da2 = new SqlDataAdapter(cmd2);
                    da2.Fill(dt2);
                    // Zero SSCCs stops the chain with an alert and one SSCC continues it. Two or
                    // more leave the choice to the operator by focusing the SSCC entry, whose own
                    // handler repeats the lookup from there.
                    if (dt2.Rows.Count == 0)
                    {
                       await DisplayAlert("Greška!", "Ne postoji SSCC na lokaciji.", "Ok");
                    }
                    else if(dt2.Rows.Count == 1)
                    {
                        foreach (DataRow dr2 in dt2.Rows)
                        {
                            txtSSCCSa.Text = Convert.ToString(dr2["SSCC"]);

                            using SqlConnection conn3 = LoyaltyCard.Klase.Konekcije.getSqlServer_Konektor();
                            conn3.Open();
                            DataTable dt3 = new DataTable();
                            // The article lookup is keyed on location id plus SSCC. A single match
                            // writes the artilaid column into txtArtrikalSa and fills the name;
                            // zero matches shows an alert; more than one moves focus to the
                            // article entry.
                            SqlCommand cmd3 = new SqlCommand("sp_GetArtikalZaLokacijuZaSSCC", conn3);
                            cmd3.CommandType = CommandType.StoredProcedure;
                            cmd3.Parameters.AddWithValue("@LokacijaId", txtLokacijaSaId.Text);
                            cmd3.Parameters.AddWithValue("@SSCC", txtSSCCSa.Text);
                            SqlDataAdapter da3 = new SqlDataAdapter(cmd3);
                            da3.Fill(dt3);
                            if (dt3.Rows.Count == 0)
                            {
                               await DisplayAlert("Greška!", "Ne postoji Artikal na lokaciji i SSCC - u.", "Ok");
                            }
                            else if (dt3.Rows.Count == 1)
                            {
                                foreach (DataRow dr3 in dt3.Rows)
                                {
                                    txtArtrikalSa.Text = Convert.ToString(dr3["artilaid"]);
                                    txtnazivartikla.Text = Convert.ToString(dr3["nazivartikla"]);

                                    using SqlConnection conn4 = LoyaltyCard.Klase.Konekcije.getSqlServer_Konektor();
                                    conn4.Open();
                                    DataTable dt4 = new DataTable();
                                    // The lot lookup adds the article to the key. Zero rows shows
                                    // an alert, one row fills txtlot and goes on to the expiry
                                    // lookup, and several rows move focus to the lot entry for
                                    // manual input.
                                    SqlCommand cmd4 = new SqlCommand("sp_GetLotZaLokacijuZaSSCCZaArtikal", conn4);
                                    cmd4.CommandType = CommandType.StoredProcedure;
                                    cmd4.Parameters.AddWithValue("@LokacijaId", txtLokacijaSaId.Text);
                                    cmd4.Parameters.AddWithValue("@SSCC", txtSSCCSa.Text);
                                    cmd4.Parameters.AddWithValue("@Artikal", txtArtrikalSa.Text);
                                    SqlDataAdapter da4 = new SqlDataAdapter(cmd4);
                                    da4.Fill(dt4);

                                    if (dt4.Rows.Count == 0)
                                    {
                                       await DisplayAlert("Greška!", "Ne postoji Lot na Artiklu, lokaciji i SSCC - u.", "Ok");
                                    }
                                    else if (dt4.Rows.Count == 1)
                                    {
                                        foreach (DataRow dr4 in dt4.Rows)
                                        {
                                            txtlot.Text = Convert.ToString(dr4["lot"]);

                                            using SqlConnection conn5 = LoyaltyCard.Klase.Konekcije.getSqlServer_Konektor();
                                            conn5.Open();
                                            DataTable dt5 = new DataTable();
                                            SqlCommand cmd5 = new SqlCommand("sp_GetRokZaLokacijuZaSSCCZaArtikalZaLot", conn5);
                                            cmd5.CommandType = CommandType.StoredProcedure;
                                            cmd5.Parameters.AddWithValue("@LokacijaId", txtLokacijaSaId.Text);
                                            cmd5.Parameters.AddWithValue("@SSCC", txtSSCCSa.Text);
                                            cmd5.Parameters.AddWithValue("@Artikal", txtArtrikalSa.Text);
                                            cmd5.Parameters.AddWithValue("@Lot", txtlot.Text);
                                            SqlDataAdapter da5 = new SqlDataAdapter(cmd5);
                                            da5.Fill(dt5);

                                            // These two checks are separate ifs, but zero and one
                                            // exclude each other, so at most one of them runs.
                                            // With two or more expiry rows nothing is filled and
                                            // focus does not move.
                                            if (dt5.Rows.Count == 0)
                                            {
                                                await DisplayAlert("Greška!", "Ne postoji Rok Trajanja na Artiklu, Lokaciji, SSCC - u i LOt-u.", "Ok");
                                            }
                                            if (dt5.Rows.Count == 1)
                                            {
                                                foreach (DataRow dr5 in dt5.Rows)
                                                {
                                                    // The expiry goes into txtrok, which the
                                                    // required-field check at submit tests.
                                                    txtrok.Text = Convert.ToString(dr5["roktrajanja"]);

                                                }

                                                // Focus jumps to the destination location only when
                                                // every source value has resolved to a single row.
                                                txtLokacijaNa.Focus();
                                            }
                                        }
                                    }

                                    else
                                    {
                                        txtlot.Focus();
                                    }

                                    // Runs whenever a single article was found, whatever happened
                                    // with lot and expiry, so txtklokacija is refreshed as soon as
                                    // the article is known.
                                    NapuniKlokaciju(txtArtrikalSa.Text);
                                }
                            }
                               
                            else
                            {
                                txtArtrikalSa.Focus();
                            }
                        }
                        
                    }
                    else
                    {
                        txtSSCCSa.Focus();
                    }
                }
                else
                {
                    // Reached when sp_GetLokacija returns no rows; nothing else on the source side
                    // is filled.
                    await DisplayAlert("Greška!", "Lokacija ne postoji u bazi.", "Ok");
                }

                client.Close();
            }
            catch (Exception ex)
            {
                // Every failure ends here and shows the full exception text. That covers
                // connection, SQL and conversion errors, as well as exceptions rethrown by
                // NapuniKlokaciju.
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }

        /// <summary>
        /// Reruns the chain from the SSCC step, using the source location id already stored in
        /// txtLokacijaSaId. The SSCC query takes only the location id. With exactly one result it
        /// overwrites whatever was typed; with several, focus returns to this same entry.
        /// </summary>
        private async void txtSSCCSa_Completed(object sender, EventArgs e)
        {
            try
            {
                using TcpClient client = new TcpClient(LoyaltyCard.Klase.ParametriTMP.IpAdresa, Convert.ToInt32(LoyaltyCard.Klase.ParametriTMP.Port));

                using SqlConnection conn2 = LoyaltyCard.Klase.Konekcije.getSqlServer_Konektor();
                conn2.Open();
                DataTable dt2 = new DataTable();
                SqlCommand cmd2 = new SqlCommand("sp_GetSSCCZaLokaciju", conn2);
                cmd2.CommandType = CommandType.StoredProcedure;
                cmd2.Parameters.AddWithValue("@LokacijaId", txtLokacijaSaId.Text);
                SqlDataAdapter da2 = new SqlDataAdapter(cmd2);
                da2.Fill(dt2);
                if (dt2.Rows.Count == 0)
                {
                    await DisplayAlert("Greška!", "Ne postoji SSCC na lokaciji.", "Ok");
                }
                else if (dt2.Rows.Count == 1)
                {
                    foreach (DataRow dr2 in dt2.Rows)
                    {
                        txtSSCCSa.Text = Convert.ToString(dr2["SSCC"]);

                        using SqlConnection conn3 = LoyaltyCard.Klase.Konekcije.getSqlServer_Konektor();
                        conn3.Open();
                        DataTable dt3 = new DataTable();
                        SqlCommand cmd3 = new SqlCommand("sp_GetArtikalZaLokacijuZaSSCC", conn3);
                        cmd3.CommandType = CommandType.StoredProcedure;
                        cmd3.Parameters.AddWithValue("@LokacijaId", txtLokacijaSaId.Text);
                        cmd3.Parameters.AddWithValue("@SSCC", txtSSCCSa.Text);
                        SqlDataAdapter da3 = new SqlDataAdapter(cmd3);
                        da3.Fill(dt3);
                        // Runs the same article, lot and expiry chain as txtLokacijaSa_Completed,
                        // with the same zero, one and many handling at each step.
                        if (dt3.Rows.Count == 0)
                        {
                            await DisplayAlert("Greška!", "Ne postoji Artikal na lokaciji i SSCC - u.", "Ok");
                        }
                        else if (dt3.Rows.Count == 1)
                        {
                            foreach (DataRow dr3 in dt3.Rows)
                            {
                                txtArtrikalSa.Text = Convert.ToString(dr3["artilaid"]);
                                txtnazivartikla.Text = Convert.ToString(dr3["nazivartikla"]);

                                using SqlConnection conn4 = LoyaltyCard.Klase.Konekcije.getSqlServer_Konektor();
                                conn4.Open();
                                DataTable dt4 = new DataTable();
                                SqlCommand cmd4 = new SqlCommand("sp_GetLotZaLokacijuZaSSCCZaArtikal", conn4);
                                cmd4.CommandType = CommandType.StoredProcedure;
                                cmd4.Parameters.AddWithValue("@LokacijaId", txtLokacijaSaId.Text);
                                cmd4.Parameters.AddWithValue("@SSCC", txtSSCCSa.Text);
                                cmd4.Parameters.AddWithValue("@Artikal", txtArtrikalSa.Text);
                                SqlDataAdapter da4 = new SqlDataAdapter(cmd4);
                                da4.Fill(dt4);

                                if (dt4.Rows.Count == 0)
                                {
                                    await DisplayAlert("Greška!", "Ne postoji Lot na Artiklu, lokaciji i SSCC - u.", "Ok");
                                }
                                else if (dt4.Rows.Count == 1)
                                {
                                    foreach (DataRow dr4 in dt4.Rows)
                                    {
                                        txtlot.Text = Convert.ToString(dr4["lot"]);

                                        using SqlConnection conn5 = LoyaltyCard.Klase.Konekcije.getSqlServer_Konektor();
                                        conn5.Open();
                                        DataTable dt5 = new DataTable();
                                        SqlCommand cmd5 = new SqlCommand("sp_GetRokZaLokacijuZaSSCCZaArtikalZaLot", conn5);
                                        cmd5.CommandType = CommandType.StoredProcedure;
                                        cmd5.Parameters.AddWithValue("@LokacijaId", txtLokacijaSaId.Text);
                                        cmd5.Parameters.AddWithValue("@SSCC", txtSSCCSa.Text);
                                        cmd5.Parameters.AddWithValue("@Artikal", txtArtrikalSa.Text);
                                        cmd5.Parameters.AddWithValue("@Lot", txtlot.Text);
                                        SqlDataAdapter da5 = new SqlDataAdapter(cmd5);
                                        da5.Fill(dt5);

                                        if (dt5.Rows.Count == 0)
                                        {
                                            await DisplayAlert("Greška!", "Ne postoji Rok Trajanja na Artiklu, Lokaciji, SSCC - u i LOt-u.", "Ok");
                                        }
                                        if (dt5.Rows.Count == 1)
                                        {
                                            foreach (DataRow dr5 in dt5.Rows)
                                            {
                                                txtrok.Text = Convert.ToString(dr5["roktrajanja"]);

                                            }

                                            txtLokacijaNa.Focus();
                                        }
                                    }
                                }

                                else
                                {
                                    txtlot.Focus();
                                }

                                // Refreshes txtklokacija from the article just resolved, as on the
                                // source-location path.
                                NapuniKlokaciju(txtArtrikalSa.Text);
                            }
                        }
                        else
                        {
                            txtArtrikalSa.Focus();
                        }
                    }
                }
                else
                {
                    txtSSCCSa.Focus();
                }


                client.Close();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }

        /// <summary>
        /// Looks up the typed article code with sp_GetArtikalAtributi, then replaces the entry with
        /// the idartikal column and fills the name. This path sets neither lot nor expiry, so the
        /// submit still requires them from the lookup chain or from manual input.
        /// </summary>
        private async void txtArtrikalSa_Completed(object sender, EventArgs e)
        {
            try
            {
                using TcpClient client = new TcpClient(LoyaltyCard.Klase.ParametriTMP.IpAdresa, Convert.ToInt32(LoyaltyCard.Klase.ParametriTMP.Port));

                using SqlConnection conn = LoyaltyCard.Klase.Konekcije.getSqlServer_Konektor();
                conn.Open();
                DataTable dt = new DataTable();
                SqlCommand cmd = new SqlCommand("sp_GetArtikalAtributi", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@SifraArtikla", txtArtrikalSa.Text);
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(dt);
                // With several rows the last one wins. With none, both fields keep their text, and
                // focus still moves to the destination location.
                foreach (DataRow dr in dt.Rows)
                {
                    txtArtrikalSa.Text = Convert.ToString(dr["idartikal"]);
                    txtnazivartikla.Text = Convert.ToString(dr["NazivArtikla"]);
                }
                txtLokacijaNa.Focus();
                client.Close();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }

        /// <summary>
        /// Resolves the destination location the same way as the source side (Tip 1 for all digits,
        /// 2 otherwise). It writes the id into txtLokacijaNaId, which the submit string uses.
        /// </summary>
        private async void txtLokacijaNa_Completed(object sender, EventArgs e)
        {
            try
            {
                using TcpClient client = new TcpClient(LoyaltyCard.Klase.ParametriTMP.IpAdresa, Convert.ToInt32(LoyaltyCard.Klase.ParametriTMP.Port));
                int Tip = 0;
                if (IsNumeric(txtLokacijaNa.Text))
                {
                    Tip = 1;
                }
                else
                {
                    Tip = 2;
                }
                using SqlConnection conn = LoyaltyCard.Klase.Konekcije.getSqlServer_Konektor();
                conn.Open();
                DataTable dtNext = new DataTable();
                SqlCommand cmdNext = new SqlCommand("sp_GetLokacija", conn);
                cmdNext.CommandType = CommandType.StoredProcedure;
                cmdNext.Parameters.AddWithValue("@LokacijaPar", Convert.ToString(txtLokacijaNa.Text));
                cmdNext.Parameters.AddWithValue("@Tip", Convert.ToInt32(Tip));
                SqlDataAdapter daNext = new SqlDataAdapter(cmdNext);
                daNext.Fill(dtNext);

                if (dtNext.Rows.Count != 0)
                {
                    foreach (DataRow dr in dtNext.Rows)
                    {
                        txtLokacijaNaId.Text = Convert.ToString(dr[0]);
                        txtLokacijaNa.Text = Convert.ToString(dr[1]);
                    }
                    using SqlConnection conn2 = LoyaltyCard.Klase.Konekcije.getSqlServer_Konektor();
                    conn2.Open();
                    DataTable dt2 = new DataTable();
                    SqlCommand cmd2 = new SqlCommand("sp_GetSSCCZaLokaciju", conn2);
                    cmd2.CommandType = CommandType.StoredProcedure;
                    cmd2.Parameters.AddWithValue("@LokacijaId", txtLokacijaNaId.Text);
                    SqlDataAdapter da2 = new SqlDataAdapter(cmd2);
                    da2.Fill(dt2);
                    // One SSCC at the destination fills txtSSCCNa and moves straight to quantity,
                    // and several move focus to the destination SSCC entry. None leaves the SSCC
                    // field and focus unchanged and shows no message.
                    if (dt2.Rows.Count == 1)
                    {
                        foreach (DataRow dr2 in dt2.Rows)
                        {
                            txtSSCCNa.Text = Convert.ToString(dr2["SSCC"]);
                            // 0 here marks that the destination location has an existing SSCC.
                            novisscc = 0;
                            txtkolicina.Focus();
                        }
                    }
                    else if (dt2.Rows.Count != 0)
                    {
                        novisscc = 0;
                        txtSSCCNa.Focus();
                    }
                }
                else
                {
                    await DisplayAlert("Greška!", "Lokacija ne postoji u bazi.", "Ok");
                }
                client.Close();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }




        }

        /// <summary>
        /// Asks a yes/no question about the destination SSCC. Either answer sets novisscc to 1, and
        /// only the focus target differs: the destination SSCC on yes, the destination location on
        /// no.
        /// </summary>
        async void ProvjeriSSCC()
        {
            if (await DisplayAlert("Info..?", "Ne postoji SSCC na lokaciji. Želite li prebaciti na novi SSCC ?", "DA", "NE"))
            {
                novisscc = 1;
                txtSSCCNa.Focus();
            }
            else
            {
                novisscc = 1;
                txtLokacijaNa.Focus();
            }
        }

        /// <summary>
        /// Uses the same prompt pattern, but both answers set novisscc to 1 and focus quantity, so
        /// the answer changes nothing on the page.
        /// </summary>
        async void ProvjeriSSCC2()
        {
            if (await DisplayAlert("Info..?", "Ne postoji SSCC na lokaciji. Želite li zadržati SSCC ?", "DA", "NE"))
            {
                novisscc = 1;
               txtkolicina.Focus();
            }
            else
            {
                novisscc = 1;
                txtkolicina.Focus();
            }
        }

        /// <summary>
        /// Finishing the quantity entry does nothing here; submission happens in
        /// ToolbarItem_Clicked.
        /// </summary>
        private async void txtkolicina_Completed(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Re-queries the SSCCs for the destination location id. With exactly one, the entry is
        /// overwritten by it; with several, the typed value is kept. In both cases novisscc becomes
        /// 0 and focus moves to quantity. With no rows nothing changes and no message is shown.
        /// </summary>
        private async void txtSSCCNa_Completed(object sender, EventArgs e)
        {
            try
            {
                using TcpClient client = new TcpClient(LoyaltyCard.Klase.ParametriTMP.IpAdresa, Convert.ToInt32(LoyaltyCard.Klase.ParametriTMP.Port));
                using SqlConnection conn4 = LoyaltyCard.Klase.Konekcije.getSqlServer_Konektor();
                conn4.Open();
                DataTable dt4 = new DataTable();
                SqlCommand cmd4 = new SqlCommand("sp_GetSSCCZaLokaciju", conn4);
                cmd4.CommandType = CommandType.StoredProcedure;
                cmd4.Parameters.AddWithValue("@LokacijaId", txtLokacijaNaId.Text);
                SqlDataAdapter da4 = new SqlDataAdapter(cmd4);
                da4.Fill(dt4);
                if (dt4.Rows.Count != 0)
                {
                    if (dt4.Rows.Count == 1)
                    {
                        foreach (DataRow dr4 in dt4.Rows)
                        {
                            txtSSCCNa.Text = Convert.ToString(dr4["SSCC"]);
                            novisscc = 0;
                            txtkolicina.Focus();
                        }
                    }
                    else
                    {
                        novisscc = 0;
                        txtkolicina.Focus();
                    }
                }
                client.Close();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }

        /// <summary>
        /// Submits the transfer only after three gates: quantity above zero, seven required fields
        /// not empty, and an explicit Da in the confirmation dialog.
        /// </summary>
        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Convert.ToDecimal uses the current culture. "2,5" reads as 2.5 where comma is
                // the decimal separator, but as 25 where comma groups thousands. Empty or
                // non-numeric text throws and is reported by the catch below, while zero or a
                // negative value gets the quantity alert instead.
                if(Convert.ToDecimal(txtkolicina.Text) > 0)
                    {
                        using TcpClient client = new TcpClient(LoyaltyCard.Klase.ParametriTMP.IpAdresa, Convert.ToInt32(LoyaltyCard.Klase.ParametriTMP.Port));
                        if (LoyaltyCard.Klase.ParametriTMP.Napomena == null)
                            {
                            // A null note is stored back as empty, so later reads of
                            // ParametriTMP.Napomena see text.
                            LoyaltyCard.Klase.ParametriTMP.Napomena = "";
                            }

                        // The article name and txtklokacija are not required, but lot and expiry
                        // are, so a move needs them filled either by the lookup chain or by hand.
                        if (txtLokacijaSaId.Text != "" && txtLokacijaNaId.Text != "" && txtSSCCSa.Text != "" && txtArtrikalSa.Text != "" && txtSSCCNa.Text != "" &&  txtlot.Text != "" && txtrok.Text != "")
                        {
                            if (await DisplayAlert("Pitanje?", "Želite li prebaciti na novu lokaciju i SSCC ?", "Da", "Ne"))
                            {
                               // Nine values are joined with ¤ in a fixed order: source location
                               // id, source SSCC, article, lot, expiry, destination location id,
                               // destination SSCC, quantity, note. Commas in the quantity become
                               // dots, so "12,50" is sent as "12.50".
                               String str = txtLokacijaSaId.Text + "¤" + txtSSCCSa.Text + "¤" + txtArtrikalSa.Text + "¤" + txtlot.Text + "¤" + txtrok.Text + "¤" + txtLokacijaNaId.Text + "¤" + txtSSCCNa.Text + "¤" + txtkolicina.Text.ToString().Replace(",", ".") + "¤" +  LoyaltyCard.Klase.ParametriTMP.Napomena;
                                // Provjera starts at "1", so unless the helper sets it to "0" the
                                // result is shown as an error.
                                String Provjera = "1";
                                String Poruka = null;

                                // The helper receives a fresh connection, which this page never
                                // opens, along with the procedure name and both parameter
                                // name/value pairs. It reports back through Provjera and Poruka by
                                // reference.
                                LoyaltyCard.Klase.Funkcije.sp_PrenosSaNa_SSCC(LoyaltyCard.Klase.Konekcije.getSqlServer_Konektor(), "dbo.sp_PrenosSaNa_Artikal", "@Str", str, "@Kor", LoyaltyCard.Klase.ParametriTMP.UserName, ref Provjera, ref Poruka);

                                // On success every entry and the note are cleared and focus
                                // returns to the source location for the next move. Quantity is
                                // reset to "0,00", which the zero check rejects until a new amount
                                // is typed.
                                if (Provjera == "0")
                                {
                                    await DisplayAlert("Info!", Poruka.ToString(), "Ok");
                                    LoyaltyCard.Klase.ParametriTMP.Napomena = "";
                                    txtSSCCSa.Text = "";
                                    txtlot.Text = "";
                                    txtrok.Text = "";
                                    txtLokacijaSaId.Text = "";
                                    txtArtrikalSa.Text = "";
                                    txtLokacijaNaId.Text = "";
                                    txtLokacijaSa.Text = "";
                                    txtLokacijaNa.Text = "";
                                    txtSSCCNa.Text = "";
                                    txtklokacija.Text = "";
                                    txtnazivartikla.Text = "";
                                    txtkolicina.Text = "0,00";
                                    txtLokacijaSa.Focus();
                                }
                                else
                                {
                                    // On failure the fields are kept, so the operator can correct
                                    // them and submit again.
                                    await DisplayAlert("Greška...", Poruka.ToString(), "Ok");
                                }
                            }
                        }
                        else
                        {
                            // Any one empty required field blocks the submit, and focus restarts
                            // at the source location.
                            await DisplayAlert("Greška...", "Morate popuniti obavezna polja.", "Ok");
                            txtLokacijaSa.Focus();
                        }
                        client.Close();
                }
                    else
                    {
                        await DisplayAlert("Greška...", "Količina mora biti veća od nule.", "Ok");
                        txtkolicina.Focus();
                    }

            }
            catch (Exception ex)
            {

                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }

        /// <summary>
        /// Opens the shared Napomena page on top of this one. The note sent with a transfer is read
        /// from ParametriTMP.Napomena at submit time, not from a field on this page.
        /// </summary>
        private async void ToolbarItem_Clicked_1(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Dijeljeni.Napomena());
        }
    }
}
