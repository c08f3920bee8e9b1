/*
 * Collects a source SSCC with its location and a target SSCC with its location, then submits the
 * four values together to the stored procedure dbo.sp_Spajanje_SSCC. Each Completed handler runs a
 * stored-procedure lookup and fills a visible location text box and a matching Id box. Those Id
 * boxes, not the visible names, are what the submit sends. Focus moves txtSSCC → txtSSCCNa while
 * lookups succeed. Every handler first opens a TcpClient to ParametriTMP.IpAdresa/Port. The note
 * in the static ParametriTMP.Napomena is shared with the Napomena page and is cleared after a
 * successful submit.
 */
using ZXing.Net.Mobile.Forms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LoyaltyCard;
using LoyaltyCard.Klase;
using System.Net.Http;
using Plugin.FirebasePushNotification;
using Xamarin.Essentials;
using System.Linq;
using System.Net.Sockets;
using System.Data;
using System.Data.SqlClient;

namespace LoyaltyCard.Skladistenje
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpajanjeSSCC : ContentPage
    {
        public SpajanjeSSCC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Focusing txtSSCC on each appearance makes the source SSCC the first field to scan, which
        /// starts the focus chain through the other handlers.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            txtSSCC.Focus();
        }
        /// <summary>
        /// Enumerable.All returns true for an empty string, so "" counts as numeric. A null value
        /// throws ArgumentNullException, which the callers' catch blocks show as an alert.
        /// char.IsNumber also accepts non-ASCII numeric characters, not only 0–9.
        /// </summary>
        public bool IsNumeric(string value)
        {
            return value.All(char.IsNumber);
        }
        /// <summary>
        /// Resolves a manually entered source location. It replaces txtLokacijaSa with the name
        /// stored in the database and records its key in txtLokacijaSaId for the submit.
        /// </summary>
        private async void txtLokacijaSa_Completed(object sender, EventArgs e)
        {
            try
            {
                // The TcpClient constructor connects at once to the configured host and port. If
                // that fails, it throws into the catch and no SQL runs. The client plays no other
                // part here.
                int type = 0;
                using TcpClient client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));
                // The text picks the lookup mode. For example, "123" and "" are sent with @Tip 1,
                // and "A-01" with @Tip 2. Tip 1 is also the mode the SSCC handlers use when
                // passing a LOKACIJAID.
                if(IsNumeric(txtLokacijaSa.Text))
                {
                    type = 1;
                }
                else
                {
                    type = 2;
                }
                using SqlConnection con = Konekcije.getSqlServer_Konektor();
                con.Open();
                DataTable dt = new DataTable();
                SqlCommand cmd = new SqlCommand("sp_GetLokacija", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@LokacijaPar", Convert.ToString(txtLokacijaSa.Text));
                cmd.Parameters.AddWithValue("@Tip", Convert.ToInt32(type));
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(dt);
                // Columns are read by position: 0 is the Id, 1 the display name. If several rows
                // match, each overwrites the boxes, so the last row wins.
                if (dt.Rows.Count != 0)
                {
                    foreach (DataRow item in dt.Rows)
                    {
                        txtLokacijaSaId.Text = Convert.ToString(item[0]);
                        txtLokacijaSa.Text = Convert.ToString(item[1]);
                    }
                    txtSSCCNa.Focus();
                }
                else
                {
                    await DisplayAlert("Greška!", "Lokacija ne postoji u bazi.", "Ok");
                    txtLokacijaSa.Focus();
                }
                client.Close();
            }
            catch (Exception izuzetak)
            {
                await DisplayAlert("Greška!", izuzetak.ToString(), "Ok");
            }
        }

        /// <summary>
        /// Looks up where the scanned source SSCC is stored. It then resolves that location with a
        /// second query so the source location fills itself in without typing.
        /// </summary>
        private async void txtSSCC_Completed(object sender, EventArgs e)
        {
            try
            {
                using TcpClient client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));
                using SqlConnection con = Konekcije.getSqlServer_Konektor();
                con.Open();
                DataTable dt = new DataTable();
                SqlCommand cmd = new SqlCommand("sp_GetLokacijaZaSSCC", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@SSCC", txtSSCC.Text);
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(dt);
                // Zero rows means the SSCC is unknown. More than one row gives no single location,
                // so the user is sent to type it in txtLokacijaSa.
                if (dt.Rows.Count != 0)
                {
                    if (dt.Rows.Count == 1)
                    {
                        foreach (DataRow item in dt.Rows)
                        {
                            // The LOKACIJAID value is passed with @Tip 1, the same mode a numeric
                            // manual entry uses.
                            string naz = Convert.ToString(item["LOKACIJAID"]);
                            using SqlConnection conLok = Konekcije.getSqlServer_Konektor();
                            conLok.Open();
                            DataTable dtLok = new DataTable();
                            SqlCommand cmdLok = new SqlCommand("sp_GetLokacija", conLok);
                            cmdLok.CommandType = CommandType.StoredProcedure;
                            cmdLok.Parameters.AddWithValue("@LokacijaPar", naz);
                            cmdLok.Parameters.AddWithValue("@Tip", 1);
                            SqlDataAdapter daLok = new SqlDataAdapter(cmdLok);
                            daLok.Fill(dtLok);
                            if (dtLok.Rows.Count != 0)
                            {
                                // Only a single location row is accepted. If several match,
                                // nothing is filled and focus goes to the manual location field.
                                if (dtLok.Rows.Count == 1)
                                {
                                    foreach (DataRow red in dtLok.Rows)
                                    {
                                        // Unlike the manual handler, columns are read here by name
                                        // ("ID", "pozicija"), so those names must match what
                                        // sp_GetLokacija returns.
                                        txtLokacijaSaId.Text = Convert.ToString(red["ID"]);
                                        txtLokacijaSa.Text = Convert.ToString(red["pozicija"]);
                                    }
                                    txtSSCCNa.Focus();
                                }
                                else
                                {
                                    txtLokacijaSa.Focus();
                                }
                            }
                            else
                            {
                                await DisplayAlert("Greška!", "Ne postoji Lokacija u zalihama.", "Ok");
                                txtLokacijaSa.Focus();
                            }
                        }
                    }
                    else
                    {
                        txtLokacijaSa.Focus();
                    }
                }
                else
                {
                    await DisplayAlert("Greška!", "Ne postoji SSCC u zalihama.", "Ok");
                    txtSSCC.Focus();
                }
                client.Close();
            }
            catch (Exception izuzetak)
            {
                await DisplayAlert("Greška!", izuzetak.ToString(), "Ok");
            }
        }
        /// <summary>
        /// Mirrors txtSSCC_Completed for the target SSCC and fills the "Na" location boxes. On
        /// success it leaves focus where it is instead of moving on.
        /// </summary>
        private async void txtSSCCNa_Completed(object sender, EventArgs e)
        {
            try
            {
                using TcpClient client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));
                using SqlConnection con = Konekcije.getSqlServer_Konektor();
                con.Open();
                DataTable dt = new DataTable();
                SqlCommand cmd = new SqlCommand("sp_GetLokacijaZaSSCC", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@SSCC", txtSSCCNa.Text);
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(dt);
                if (dt.Rows.Count != 0)
                {
                    if (dt.Rows.Count == 1)
                    {
                        foreach (DataRow item in dt.Rows)
                        {
                            string naz = Convert.ToString(item["LOKACIJAID"]);
                            using SqlConnection conLok = Konekcije.getSqlServer_Konektor();
                            conLok.Open();
                            DataTable dtLok = new DataTable();
                            SqlCommand cmdLok = new SqlCommand("sp_GetLokacija", conLok);
                            cmdLok.CommandType = CommandType.StoredProcedure;
                            cmdLok.Parameters.AddWithValue("@LokacijaPar", naz);
                            cmdLok.Parameters.AddWithValue("@Tip", 1);
                            SqlDataAdapter daLok = new SqlDataAdapter(cmdLok);
                            daLok.Fill(dtLok);
                            if (dtLok.Rows.Count != 0)
                            {
                                if (dtLok.Rows.Count == 1)
                                {
                                    foreach (DataRow red in dtLok.Rows)
                                    {
                                        txtLokacijaNaId.Text = Convert.ToString(red["ID"]);
                                        txtLokacijaNa.Text = Convert.ToString(red["pozicija"]);
                                    }
                                }
                                else
                                {
                                    txtLokacijaNa.Focus();
                                }
                            }
                            else
                            {
                                // When the target's location can't be resolved, focus returns to
                                // txtSSCCNa, not the location box, so the target SSCC can be
                                // rescanned.
                                await DisplayAlert("Greška!", "Ne postoji Lokacija na zalihama.", "Ok");
                                txtSSCCNa.Focus();
                            }
                        }
                    }
                    else
                    {
                        txtLokacijaNa.Focus();
                    }
                }
                else
                {
                    await DisplayAlert("Greška!", "Ne postoji SSCC na lokaciji.", "Ok");
                    txtSSCCNa.Focus();
                }
                client.Close();
            }
            catch (Exception izuzetak)
            {
                await DisplayAlert("Greška!", izuzetak.ToString(), "Ok");
            }
        }
        private async void txtLokacijaNa_Completed(object sender, EventArgs e)
        {
            try
            {
                int type = 0;
                using TcpClient client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));
                if (IsNumeric(txtLokacijaNa.Text))
                {
                    type = 1;
                }
                else
                {
                    type = 2;
                }
                using SqlConnection con = Konekcije.getSqlServer_Konektor();
                con.Open();
                DataTable dt = new DataTable();
                SqlCommand cmd = new SqlCommand("sp_GetLokacija", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@LokacijaPar", Convert.ToString(txtLokacijaNa.Text));
                cmd.Parameters.AddWithValue("@Tip", Convert.ToInt32(type));
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(dt);
                if (dt.Rows.Count != 0)
                {
                    foreach (DataRow item in dt.Rows)
                    {
                        txtLokacijaNaId.Text = Convert.ToString(item[0]);
                        txtLokacijaNa.Text = Convert.ToString(item[1]);
                    }
                }
                else
                {
                    await DisplayAlert("Greška!", "Lokacija ne postoji u bazi.", "Ok");
                    txtLokacijaNa.Focus();
                }
                client.Close();
            }
            catch (Exception izuzetak)
            {
                await DisplayAlert("Greška!", izuzetak.ToString(), "Ok");
            }
        }
        /// <summary>
        /// Opens the note page. The submit handler reads ParametriTMP.Napomena afterwards.
        /// </summary>
        async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Dijeljeni.Napomena());
        }
        /// <summary>
        /// Submits the four fields after the user confirms. Declining the prompt does nothing and
        /// keeps all fields.
        /// </summary>
        async void ToolbarItem_Clicked_1(object sender, EventArgs e)
        {
            try
            {
                using TcpClient client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));
                // A missing note becomes "" so the last segment of the joined string is empty
                // rather than absent.
                if (ParametriTMP.Napomena == null)
                {
                    ParametriTMP.Napomena = "";
                }
                // The Id boxes are checked rather than the visible names. They are filled only by
                // a successful lookup, so a typed but unresolved location blocks the submit.
                if (txtSSCC.Text != "" && txtSSCCNa.Text != "" && txtLokacijaNaId.Text != "" && txtLokacijaSaId.Text != "")
                {
                    bool answer2 = await DisplayAlert("Pitanje?", "Želite li spojiti SSCC - ove ?", "Da", "Ne");
                    if (answer2 == true)//da
                    {
                        // The fields are joined with "¤" in a fixed order: source SSCC, source
                        // location Id, target SSCC, target location Id, note. For example, "A",
                        // "5", "B", "7" and an empty note give "A¤5¤B¤7¤".
                        string var = txtSSCC.Text + "¤" + txtLokacijaSaId.Text + "¤" + txtSSCCNa.Text + "¤" + txtLokacijaNaId.Text + "¤" + ParametriTMP.Napomena;
                        string ret = "1";
                        string poruka = null;
                        // The outcome comes back through the ref arguments. ret starts at "1", so
                        // anything but an explicit "0" is handled as a failure, and poruka holds
                        // the message to show.
                        Funkcije.sp_PrenosSaNa_SSCC(Konekcije.getSqlServer_Konektor(), "dbo.sp_Spajanje_SSCC", "@Str", var, "@Kor", ParametriTMP.UserName, ref ret,ref poruka);
                        // On success, the note and all six boxes are cleared and focus returns to
                        // txtSSCC, ready for the next pair.
                        if (ret == "0")
                        {
                            await DisplayAlert("Info!", poruka.ToString(), "Ok");
                            ParametriTMP.Napomena = "";
                            txtSSCC.Text = "";
                            txtLokacijaSa.Text = "";
                            txtLokacijaSaId.Text = "";
                            txtSSCCNa.Text = "";
                            txtLokacijaNa.Text = "";
                            txtLokacijaNaId.Text = "";
                            txtSSCC.Focus();
                        }
                        else
                        {
                            // On failure the fields and note are kept, so the user can correct one
                            // value and submit again.
                            await DisplayAlert("Greška!", poruka.ToString(), "Ok");
                        }
                        client.Close();
                    }
                }
                else
                {
                    await DisplayAlert("Greška!", "Morate popuniti obavezna polja.", "Ok");
                    txtSSCC.Focus();
                }
                client.Close();
            }
            catch (Exception izuzetak)
            {
                // Connection failures, SQL errors and null texts all end here as an alert showing
                // the full exception text.
                await DisplayAlert("Greška!", izuzetak.ToString(), "Ok");

            }
        }
    }
}
