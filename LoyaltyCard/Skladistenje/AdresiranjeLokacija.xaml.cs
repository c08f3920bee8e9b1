/*
 * Backs a tabbed warehouse screen that assigns articles to storage locations and lists or removes
 * existing assignments, all through direct SQL Server calls. On the entry tab, the user scans a
 * location, then an article, then min and max quantities; each Completed handler looks up the
 * scanned value and moves focus to the next field, and the save button runs a stored-procedure
 * check before inserting a row. On the list tab, a search term loads location rows for an article
 * into the collection view `aa`, and selecting a row stores its keys in `Artikl` and `Lokacija`
 * for the delete button. Each database action first opens a TcpClient to the configured address
 * and port; if that connection throws, the catch shows the exception and the SQL is never run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LoyaltyCard.Klase;
using System.Net.Sockets;
using System.Data.SqlClient;
using System.Data;
using LoyaltyCard.Model;
                
namespace LoyaltyCard.Skladistenje                 
{                                   
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdresiranjeLokacija : TabbedPage
    {             
                          
         /// <summary>
         /// Set only when a row with a model is selected, and reset whenever the list is reloaded;
         /// the delete button refuses to run while it is false.
         /// </summary>
         public bool selektovan;
        /// <summary>
        /// Article and location keys of the selected row, copied in aa_SelectionChanged and used as
        /// the DELETE parameters.
        /// </summary>
        public string Artikl;
        public string Lokacija;
        private int uredno = 7;
        public AdresiranjeLokacija()
        {
            InitializeComponent();  
        }

        /// <summary>
        /// Returns true for an empty string, because All is vacuously true, and throws on null;
        /// char.IsNumber also accepts Unicode numeric characters beyond 0-9.
        /// </summary>
        public bool IsNumeric(string value)
        {
            return value.All(char.IsNumber);
        }

        protected override void OnAppearing()
        {

            base.OnAppearing();
            // Puts the cursor on the location field so a scan can start the entry flow right away.
            txtlokacija.Focus();
        }
        /// <summary>
        /// Contains no await outside the catch, so the query and list fill run synchronously on the
        /// UI thread before the caller continues.
        /// </summary>
        public async void napunistavke(string art)
        {
            try
            {
                using TcpClient tcpv = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));

                using SqlConnection vezaSql = Konekcije.getSqlServer_Konektor();
                vezaSql.Open();
                DataTable dt = new DataTable();
                SqlCommand cmd = new SqlCommand("sp_GetAdresiranjeLokacija", vezaSql);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@SifArt", Convert.ToString(art));
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(dt);
                List<AdresiranjeLokacijaModel> items = new List<AdresiranjeLokacijaModel>();
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        AdresiranjeLokacijaModel model = new AdresiranjeLokacijaModel();
                        // Columns are read by position, so the procedure's result order must stay
                        // location id, article id, min, max, position, name.
                        model.lokacijaid = dr[0].ToString();
                        model.idartikal = dr[1].ToString();
                        model.minkomadi = dr[2].ToString();
                        model.maxkomadi = dr[3].ToString();
                        model.pozicija = dr[4].ToString();
                        model.nazivartikla = dr[5].ToString();
                        items.Add(model);
                    }
                }
                // Replacing ItemsSource drops the old selection, so the selected flag is cleared
                // to match.
                aa.ItemsSource = items;
                selektovan = false;
                tcpv.Close();

            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }

        }

        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Null counts as length 0; only 0 or 1 characters are rejected, so a two-character
            // term already reaches the search.
            if ((txtpodatak.Text ?? "").Length < 2)
            {
                await DisplayAlert("Greška!", "Morate unijeti više od 2 karaktera.", "Ok");
            }
            else
            {
                napunistavke(txtpodatak.Text);
            }
        }

        private async void txtpodatak_Completed(object sender, EventArgs e)
        {
            if ((txtpodatak.Text ?? "").Length < 2)
            {
                await DisplayAlert("Greška!", "Morate unijeti više od 2 karaktera.", "Ok");
            }
            else
            {
                napunistavke(txtpodatak.Text);
            }
        }

        private async void ToolbarItem_Clicked_1(object sender, EventArgs e)
        {
            // Relies on aa_SelectionChanged having filled Artikl and Lokacija; after a reload the
            // flag is false until a row is picked again.
            if (selektovan == true)
            {


                bool answer = await DisplayAlert("Pitanje?", "Želite li brisati označenu stavku ?", "Da", "Ne");
                if (answer == true)
                {
                    try
                    {
                        using TcpClient tcpv = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));
                        using SqlConnection vezaSql = Konekcije.getSqlServer_Konektor();
                        if (vezaSql.State == System.Data.ConnectionState.Closed)
                            vezaSql.Open();
                        SqlCommand upiti = new SqlCommand("DELETE FROM dbo.WMS_LOKACIJE_ARTIKLI WHERE IDARTIKAL = @IdArtikal AND LOKACIJAID = @LokacijaId", vezaSql);
                        // Null keys become empty strings, which simply match no rows instead of
                        // failing parameter binding.
                        upiti.Parameters.AddWithValue("@IdArtikal", Artikl ?? "");
                        upiti.Parameters.AddWithValue("@LokacijaId", Lokacija ?? "");
                        upiti.ExecuteNonQuery();
                        // Reloads with the current search text, which also clears the selection
                        // flag, so the deleted row cannot be deleted twice.
                        napunistavke(txtpodatak.Text);
                        tcpv.Close();
                    }
                    catch (Exception ex)
                    {
                        await DisplayAlert("Greška!", ex.ToString(), "Ok");
                    }
                }
            }
            else
            {
                await DisplayAlert("Greška!", "Morate označiti stavku koju želite brisati.", "ok");
            }
        }

        private async void aa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty selection disables deletion; Artikl and Lokacija keep their old values but
            // are ignored while the flag is false.
            if (e.CurrentSelection.Count == 0)
            {
                selektovan = false;
                return;
            }
            var selecteditem = e.CurrentSelection[0] as AdresiranjeLokacijaModel;
            // If the item is not a model, the previous selection state is left as it was.
            if (selecteditem != null)
            {
                Artikl = selecteditem.idartikal;
                Lokacija = selecteditem.lokacijaid;
                selektovan = true;
            }

        }

        private async void txtlokacija_Completed(object sender, EventArgs e)
        {
            try
            {
                // Tells sp_GetLokacija how to match the scan: 1 for all-digit text such as "123",
                // 2 for anything else such as "A-01"; empty text also yields 1.
                int tipPret;
                if (IsNumeric(txtlokacija.Text))
                    tipPret = 1;
                else
                    tipPret = 2;

                using TcpClient tcpv = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));

                using SqlConnection vezaSql = Konekcije.getSqlServer_Konektor();
                vezaSql.Open();
                DataTable dt = new DataTable();
                SqlCommand cmd = new SqlCommand("sp_GetLokacija", vezaSql);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@LokacijaPar", Convert.ToString(txtlokacija.Text));
                cmd.Parameters.AddWithValue("@Tip", Convert.ToInt32(tipPret));
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(dt);
                if (dt.Rows.Count != 0)
                {
                    // If several rows come back, each overwrites the fields, so the last row's id
                    // and name remain.
                    foreach (DataRow dr in dt.Rows)
                    {
                        // The hidden id field feeds the save check; the visible field is replaced
                        // by the name from the database.
                        txtlokacijaid.Text = Convert.ToString(dr[0]);
                        txtlokacija.Text = Convert.ToString(dr[1]);
                        txtean.Focus();
                    }
                    // Runs only when a location was found; the using declaration disposes the
                    // client on the other path as well.
                    tcpv.Close();
                }
                else
                {
                    await DisplayAlert("Greška!", "Lokacija ne postoji u bazi.", "Ok");
                }

            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }


        }

        private async void txtean_Completed(object sender, EventArgs e)
        {
            try
            {
                using TcpClient tcpv = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));

                using SqlConnection vezaSql = Konekcije.getSqlServer_Konektor();
                vezaSql.Open();
                DataTable dt = new DataTable();
                SqlCommand cmd = new SqlCommand("sp_GetArtikalAtributi", vezaSql);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@SifraArtikla", txtean.Text);
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(dt);
                if (dt.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {

                        // The scanned code is replaced by the article id from the result, and that
                        // id is what the save later sends as @SifraArtikla and @IdArtikal.
                        txtean.Text = Convert.ToString(dr["idartikal"]);
                        txtnazivartikla.Text = Convert.ToString(dr["NazivArtikla"]);
                        txtminkol.Focus();
                    }
                }
                else
                {
                    await DisplayAlert("Greška!", "Artikal ne postoji u bazi.", "Ok");
                }
                tcpv.Close();

            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }

        /// <summary>
        /// Only advances focus; the max field has no Completed handler, so saving is done from the
        /// toolbar.
        /// </summary>
        private async void txtminkol_Completed(object sender, EventArgs e)
        {
            txtmaxkol.Focus();
        }

        private async void ToolbarItem_Clicked_2(object sender, EventArgs e)
        {

            try
            {
                // The non-short-circuit & evaluates both comparisons; a null Text is not equal to
                // "" and so passes this check.
                if (txtlokacijaid.Text != "" & txtean.Text != "")
                {
                    using TcpClient tcpv = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));

                    using SqlConnection vezaSql = Konekcije.getSqlServer_Konektor();
                    vezaSql.Open();
                    SqlCommand cmd = new SqlCommand("sp_AdresiranjeProvjera", vezaSql);
                    cmd.CommandType = CommandType.StoredProcedure;
                    // The string is assigned to an Int parameter and converted when the command
                    // runs; non-numeric text throws there and ends in the catch alert.
                    cmd.Parameters.Add("@LokacijaId", SqlDbType.Int).Value = txtlokacijaid.Text;
                    cmd.Parameters.Add("@SifraArtikla", SqlDbType.NVarChar, 150).Value = txtean.Text;
                    SqlParameter messageParam;
                    messageParam = cmd.Parameters.Add("@Poruka", SqlDbType.NVarChar, 255);
                    messageParam.Direction = ParameterDirection.Output;// and it will return the value of message.
                    SqlParameter infoParam;
                    infoParam = cmd.Parameters.Add("@Informacija", SqlDbType.Int);
                    infoParam.Direction = ParameterDirection.Output;
                    cmd.ExecuteNonQuery();
                    uredno = Convert.ToInt32(infoParam.Value);

                    // A nonzero @Informacija code blocks the insert and shows @Poruka as an error;
                    // zero lets the insert go ahead.
                    if (Convert.ToInt32(infoParam.Value) != 0)
                    {
                        await DisplayAlert("Greška!", messageParam.Value.ToString(), "Ok");
                    }
                    else
                    {
                        // With code zero, a non-empty message is only a warning; the insert still
                        // follows once it is dismissed.
                        if (messageParam.Value.ToString() != "")
                        {
                            await DisplayAlert("Info...", messageParam.Value.ToString(), "Ok");
                        }

                        // The connection was opened above, so this only reopens if something
                        // closed it in between.
                        if (vezaSql.State == ConnectionState.Closed)
                            vezaSql.Open();
                        // Takes the database server's current time rather than the device clock
                        // and passes it as text for DATUMIZMJENE.
                        var rows = (new SqlCommand("select getdate()", vezaSql)).ExecuteScalar();

                        SqlCommand upiti = new SqlCommand("INSERT INTO dbo.WMS_LOKACIJE_ARTIKLI(LOKACIJAID, IDARTIKAL, DATUMIZMJENE, minkomadi, maxkomadi) VALUES(@LokacijaId, @IdArtikal, @DatumIzmjene, @MinKomadi, @MaxKomadi)", vezaSql);
                        upiti.Parameters.AddWithValue("@LokacijaId", txtlokacijaid.Text);
                        upiti.Parameters.AddWithValue("@IdArtikal", txtean.Text);
                        upiti.Parameters.AddWithValue("@DatumIzmjene", rows.ToString());
                        // Dots become commas, so "2.5" is sent as "2,5"; the server's conversion
                        // of that text decides the stored number.
                        upiti.Parameters.AddWithValue("@MinKomadi", txtminkol.Text.Replace(".", ","));
                        upiti.Parameters.AddWithValue("@MaxKomadi", txtmaxkol.Text.Replace(".", ","));
                        upiti.ExecuteNonQuery();
                        await DisplayAlert("Info...", "Artikal je uspješno dodan na lokaciju!", "Ok");
                        // Clears the form for the next assignment; quantities reset to "0" rather
                        // than empty so they still hold a number.
                        txtean.Text = "";
                        txtlokacija.Text = "";
                        txtlokacijaid.Text = "";
                        txtnazivartikla.Text = "";
                        txtminkol.Text = "0";
                        txtmaxkol.Text = "0";
                    }



                    tcpv.Close();

                }
                else
                {
                    await DisplayAlert("Greška!", "Morate unijeti lokaciju i artikal.", "Ok");
                }

            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }

        private void txtminkol_Focused(object sender, FocusEventArgs e)
        {
            // Posting to the main thread lets the selection be applied after the platform finishes
            // its own focus handling, which could otherwise reset it.
            this.Dispatcher.BeginInvokeOnMainThread(() =>
            {
                txtminkol.CursorPosition = 0;
                // Selects the whole text, so typing or scanning replaces it; an empty or null
                // field gives a length of 0.
                txtminkol.SelectionLength = txtminkol.Text != null ? txtminkol.Text.Length : 0;
            });
        }

        private void txtmaxkol_Focused(object sender, FocusEventArgs e)
        {
            this.Dispatcher.BeginInvokeOnMainThread(() =>
            {
                txtmaxkol.CursorPosition = 0;
                txtmaxkol.SelectionLength = txtmaxkol.Text != null ? txtmaxkol.Text.Length : 0;
            });
        }

        private void txtlokacija_Focused(object sender, FocusEventArgs e)
        {
            // The location field gets the same select-all so a new scan overwrites the previous
            // location.
            this.Dispatcher.BeginInvokeOnMainThread(() =>
            {
                txtlokacija.CursorPosition = 0;
                txtlokacija.SelectionLength = txtlokacija.Text != null ? txtlokacija.Text.Length : 0;
            });
        }

        private void txtean_Focused(object sender, FocusEventArgs e)
        {
            // Selecting the whole EAN text means the next scan replaces the article id written
            // back by txtean_Completed.
            this.Dispatcher.BeginInvokeOnMainThread(() =>
            {
                txtean.CursorPosition = 0;
                txtean.SelectionLength = txtean.Text != null ? txtean.Text.Length : 0;
            });
        }
    }
}
