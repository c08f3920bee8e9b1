/*
 * A data-entry page that moves an SSCC from a source location to a target location. Entering the
 * source location looks it up with sp_GetLokacija, stores its id in txtLokacijaSaId, and then
 * queries the SSCCs on that location to either fill txtSSCC or move focus. The SSCC handler checks
 * the code against that source id, and the target location handler fills txtLokacijaNaId the same
 * way. The toolbar save item needs all three values before it calls sp_PrenosSaNa_SSCC. The
 * handlers share state only through the page's text fields and ParametriTMP.Napomena.
 */
using LoyaltyCard.Dijeljeni;
using LoyaltyCard.Klase;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace LoyaltyCard.Skladistenje
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SaNaSSCC : ContentPage
    {
        public SaNaSSCC()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The catch only rethrows, so focusing the source field on every appearance behaves the
        /// same as without the try.
        /// </summary>
        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                txtLokacijaSa.Focus();
            }
            catch (Exception)
            {
                throw;
            }
        }
       

        /// <summary>
        /// Checks with char.IsNumber, so any Unicode digit counts. An empty string returns true,
        /// because All holds on an empty sequence. Null text makes All throw ArgumentNullException,
        /// which the calling handler's catch turns into an alert.
        /// </summary>
        public bool IsNumeric(string value)
        {
            return value.All(char.IsNumber);
        }

        private async void txtLokacijaSa_Completed(object sender, EventArgs e)
        {
            try
            {
                // Tip tells sp_GetLokacija how to read the input: "1024" gives 1, while "A-01" or
                // anything with a non-digit gives 2.
                int Tip = 0;
                if (IsNumeric(txtLokacijaSa.Text))
                {
                    Tip = 1;
                }
                else
                {
                    Tip = 2;
                }
                // The constructor connects synchronously, so an unreachable ParametriTMP host
                // throws here before any SQL runs and ends in the error alert. The using
                // declaration disposes the client when the method ends.
                using var client = new System.Net.Sockets.TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));
                using (SqlConnection cnn = Konekcije.getSqlServer_Konektor())
                {
                    cnn.Open();
                    DataTable table = new DataTable();
                    SqlCommand cmd = new SqlCommand("sp_GetLokacija", cnn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@LokacijaPar", Convert.ToString(txtLokacijaSa.Text));
                    cmd.Parameters.AddWithValue("@Tip", Convert.ToInt32(Tip));
                    SqlDataAdapter dataAdapter = new SqlDataAdapter();
                    dataAdapter.SelectCommand = cmd;
                    dataAdapter.Fill(table);
                    if (table.Rows.Count > 0)
                    {
                        // If several rows come back, the last row wins. Column 0 goes into the id
                        // field, and column 1 replaces what the user typed.
                        foreach (DataRow dr in table.Rows)
                        {
                            txtLokacijaSaId.Text = Convert.ToString(dr[0]);
                            txtLokacijaSa.Text = Convert.ToString(dr[1]);
                        }
                        // This must come after the loop, because the SSCC query reads the id that
                        // the loop just wrote into txtLokacijaSaId.
                        using (SqlConnection cnn1 = Konekcije.getSqlServer_Konektor())
                        {
                            cnn1.Open();
                            DataTable table1 = new DataTable();
                            SqlCommand cmd1 = new SqlCommand("sp_GetSSCCZaLokaciju", cnn1);
                            cmd1.CommandType = CommandType.StoredProcedure;
                            cmd1.Parameters.AddWithValue("@LokacijaId", txtLokacijaSaId.Text);
                            SqlDataAdapter dataAdapter1 = new SqlDataAdapter();
                            dataAdapter1.SelectCommand = cmd1;
                            dataAdapter1.Fill(table1);
                            // No SSCC shows an alert and leaves focus where it is. Exactly one
                            // fills txtSSCC and jumps to the target location. More than one sends
                            // focus to txtSSCC so the user picks one, which txtSSCC_Completed then
                            // checks.
                            if (table1.Rows.Count == 0)
                            {
                                await DisplayAlert("Greška!", "Ne postoji SSCC na lokaciji.", "Ok");
                            }
                            else if(table1.Rows.Count == 1)
                            {
                                foreach (DataRow dr in table1.Rows)
                                {
                                    txtSSCC.Text = Convert.ToString(dr["SSCC"]);
                                    txtLokacijaNa.Focus();
                                }
                            }
                            else
                            {
                                txtSSCC.Focus();
                            }
                            
                        }
                    }
                    else
                    {
                        // Clearing the id makes the save check fail for an unknown location, even
                        // if an earlier lookup had set it.
                        txtLokacijaSaId.Text = "";
                        await DisplayAlert("Greška!", "Lokacija ne postoji u bazi.", "Ok");
                    }
                }
                client.Close();
            }
            catch (Exception ex)
            {
                // ex.ToString() includes the exception type and stack trace, so socket, SQL and
                // conversion failures all show in full.
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }

        /// <summary>
        /// Passes both the resolved source id and the typed SSCC, so a match needs the code to
        /// belong to that location. If the source was never resolved, the id sent is an empty
        /// string.
        /// </summary>
        private async void txtSSCC_Completed(object sender, EventArgs e)
        {
            try
            {
                using var client = new System.Net.Sockets.TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));
                using (SqlConnection cnn = Konekcije.getSqlServer_Konektor())
                {
                    cnn.Open();
                    DataTable table = new DataTable();
                    SqlCommand cmd = new SqlCommand("sp_GetSSCCPostojiNaLokaciji", cnn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@LokacijaId", txtLokacijaSaId.Text);
                    cmd.Parameters.AddWithValue("@SSCC", txtSSCC.Text);
                    SqlDataAdapter dataAdapter = new SqlDataAdapter();
                    dataAdapter.SelectCommand = cmd;
                    dataAdapter.Fill(table);
                    if (table.Rows.Count == 0)
                    {
                        // On a miss, focus returns to the source location so the user can restart
                        // the sequence from there.
                        await DisplayAlert("Greška!", "SSCC ne postoji u bazi.", "Ok");
                        txtLokacijaSa.Focus();
                    }
                    else
                    {
                        txtLokacijaNa.Focus();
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
        /// Resolves the target location the same way as the source, but runs no SSCC query. Focus
        /// stays on txtLokacijaNa whether or not the lookup succeeds.
        /// </summary>
        private async void txtLokacijaNa_Completed(object sender, EventArgs e)
        {
            try
            {
                int Tip = 0;
                using var client = new System.Net.Sockets.TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));
                if (IsNumeric(txtLokacijaNa.Text))
                {
                    Tip = 1;
                }
                else
                {
                    Tip = 2;
                }
                using (SqlConnection cnn = Konekcije.getSqlServer_Konektor())
                {
                    cnn.Open();
                    DataTable table = new DataTable();
                    SqlCommand cmd = new SqlCommand("sp_GetLokacija", cnn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@LokacijaPar", Convert.ToString(txtLokacijaNa.Text));
                    cmd.Parameters.AddWithValue("@Tip", Convert.ToInt32(Tip));
                    SqlDataAdapter dataAdapter = new SqlDataAdapter();
                    dataAdapter.SelectCommand = cmd;
                    dataAdapter.Fill(table);
                    if (table.Rows.Count > 0)
                    {
                        foreach (DataRow dr in table.Rows)
                        {
                            txtLokacijaNaId.Text = Convert.ToString(dr[0]);
                            txtLokacijaNa.Text = Convert.ToString(dr[1]);
                        }
                        txtLokacijaNa.Focus();
                    }
                    else
                    {
                        txtLokacijaNaId.Text = "";
                        await DisplayAlert("Greška!", "Lokacija ne postoji u bazi.", "Ok");
                        txtLokacijaNa.Focus();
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
        /// Pushes the Napomena page onto the navigation stack.
        /// </summary>
        async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Napomena());
        }

        /// <summary>
        /// Validates, asks for confirmation, then runs the transfer through
        /// Funkcije.sp_PrenosSaNa_SSCC. The same TcpClient check runs first, so an unreachable host
        /// fails before the confirmation dialog appears.
        /// </summary>
        async void ToolbarItem_Clicked_1(object sender, EventArgs e)
        {
            try
            {
                using var client = new System.Net.Sockets.TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));
                if (ParametriTMP.Napomena == null)
                {
                    ParametriTMP.Napomena = "";
                }
                // Checks the two ids rather than the visible location texts, so a location counts
                // only after its lookup has succeeded.
                if (!string.IsNullOrEmpty(txtLokacijaSaId.Text) && !string.IsNullOrEmpty(txtLokacijaNaId.Text) && !string.IsNullOrEmpty(txtSSCC.Text))
                {
                    var answer = await DisplayAlert("Pitanje?", "Želite li prebaciti SSCC ?", "Da", "Ne");
                    if (answer == true)
                    {
                        // Fields are joined with '¤' in this order: source id, SSCC, target id,
                        // note. For example, ids 15 and 22 with SSCC "ABC" and no note give
                        // "15¤ABC¤22¤".
                        string SPParametri = txtLokacijaSaId.Text + "¤" + txtSSCC.Text + "¤" + txtLokacijaNaId.Text + "¤" + ParametriTMP.Napomena;
                        // SPTip and SPPor are passed by ref. SPTip starts as "1", and only a
                        // returned "0" is treated as success. SPPor carries the message shown in
                        // either outcome.
                        string SPTip = "1";
                        string SPPor = null;
                        Funkcije.sp_PrenosSaNa_SSCC(Konekcije.getSqlServer_Konektor(), "dbo.sp_PrenosSaNa_SSCC", "@Str", SPParametri, "@Kor", ParametriTMP.UserName, ref SPTip, ref SPPor);
                        if (SPTip == "0")
                        {
                            await DisplayAlert("Info!", SPPor.ToString(), "Ok");
                            // After a successful transfer, the fields, ids and note are all reset
                            // so the next transfer starts again at the source location.
                            txtSSCC.Text = "";
                            ParametriTMP.Napomena = "";
                            txtLokacijaSaId.Text = "";
                            txtLokacijaNaId.Text = "";
                            txtLokacijaSa.Text = "";
                            txtLokacijaNa.Text = "";
                            txtLokacijaSa.Focus();
                        }
                        else
                        {
                            await DisplayAlert("Greška!", SPPor.ToString(), "Ok");
                        }
                    }
                }
                else
                {
                    await DisplayAlert("Greška!", "Morate popuniti obavezna polja.", "Ok");
                    txtLokacijaSa.Focus();
                    // SelectionLength spans the whole current text, or 0 when the text is null.
                    txtLokacijaSa.SelectionLength = txtLokacijaSa.Text?.Length ?? 0;
                }
                client.Close();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }

        }
        /// <summary>
        /// Only shows the raw scanned text in an alert; it does not copy the text into any of the
        /// page's fields.
        /// </summary>
        void _scanView_OnScanResult(ZXing.Result result)
        {
            // because of we are about to change UI of the app lets do it on main thread
            Device.BeginInvokeOnMainThread(async () => {
                await DisplayAlert("Scanned result", result.Text, "OK");
            });
        }
        
       

    }
}
