/*
 * Runs a tabbed page that builds a list of scanned serial numbers for the document in
 * ParametriTMP.BrojTmpDokumenta, using SQL Server stored procedures. On the first tab an SN is
 * looked up when its entry completes and is added by the accept button. Switching to the second
 * tab reloads the list into aa, where a tap stores the chosen SN in sn and selektovan for the
 * delete button. Each database action first opens a TcpClient to ParametriTMP.IpAdresa and Port,
 * so an unreachable host throws into the catch and shows an alert before any SQL runs.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LoyaltyCard.Model;
using System.Data;
using System.Data.SqlClient;
using Acr.UserDialogs;
using System.Net.Sockets;
using static Xamarin.Essentials.Permissions;
using LoyaltyCard.Klase;

namespace LoyaltyCard.Zaduzenje
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ZaduzenjeStavke : TabbedPage
	{
        int uredno = 1;
        int ispravi;
        /// <summary>
        /// Set to true only in aa_SelectionChanged, after sn has been read from the tapped item;
        /// while it is false the delete button only shows an error.
        /// </summary>
        public bool selektovan = false;
        string sn;
		public ZaduzenjeStavke ()
		{
            InitializeComponent ();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // The title is a fixed non-empty prefix plus the document number, so after this
                // line the title check in btnprihvati_Clicked passes whenever the SN entry has
                // text.
                zadstv.Title = "OPŠTINA: " + ParametriTMP.BrojTmpDokumenta;
                txtsn.Focus();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Replaces aa's items with the rows for the current document. Spaces are stripped from the
        /// number first, so "12 34" is sent as "1234". Because the method is async void, callers
        /// carry on before the list arrives, and any failure is shown only in this alert.
        /// </summary>
        private async void NapuniStavke()
        {
            try
            {
                
				aa.ItemsSource = await ZaduzenjeHelper.GetStavkeIzborneJedinice(ParametriTMP.BrojTmpDokumenta.ToString().Replace(" ", string.Empty));
			}
			catch (Exception ex)
			{
				await DisplayAlert("Greška", ex.ToString(), "OK");
			}
		}

        private async void btnobrisi_Clicked(object sender, EventArgs e)
        {
            if (selektovan == true)
            {
                // The confirm dialog runs in a lambda posted to the main thread, so this handler
                // returns before the user answers; only the Yes button leads to the delete of the
                // stored sn.
                Device.BeginInvokeOnMainThread(async () =>
                  {
                      if (await DisplayAlert("Pitanje", "Želite li obrisati SN: " + sn + " iz zaduženja izborne jedinice: " + ParametriTMP.BrojTmpDokumenta.ToString().Replace(" ", string.Empty) + " ?", "Yes", "No"))
                      {
                          // This call is not awaited; ObrisiStavkuZaduzenja is async void and
                          // shows its own errors.
                          ObrisiStavkuZaduzenja(sn);
                      }
                  });
            }
            else
            {
                await DisplayAlert("Greška!", "Morate označiti stavku koju želite brisati!", "Ok");
            }
        }

        public async void ObrisiStavkuZaduzenja(string sn)
        {

            try
            {
                using TcpClient tcpclient = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));
                using SqlConnection conn = Klase.Konekcije.getSqlServer_Konektor();
                conn.Open();
                SqlCommand command = new SqlCommand("sp_AND_DelSTavkeZaduzenje", conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@Sn", SqlDbType.NVarChar, 150).Value = sn;
                SqlParameter parporuka = command.Parameters.Add("@Poruka", SqlDbType.NVarChar, 255);
                parporuka.Direction = ParameterDirection.Output;
                SqlParameter parintformacija = command.Parameters.Add("@Informacija", SqlDbType.Int);
                parintformacija.Direction = ParameterDirection.Output;
                command.ExecuteNonQuery();
                // Convert.ToInt32 throws on a DBNull output value, and that exception ends in the
                // catch below as an alert.
                uredno = Convert.ToInt32(parintformacija.Value);
                if (Convert.ToInt32(parintformacija.Value) > 0)
                {
                    await DisplayAlert("Greška!", parporuka.Value.ToString(), "Ok");
                }
                else
                {
                    // DBNull prints as an empty string, so a zero result with no message shows
                    // nothing and leaves the list unreloaded.
                    if (parporuka.Value.ToString() != "")
                    {
                        await DisplayAlert("Info...", parporuka.Value.ToString(), "Ok");
                        NapuniStavke();
                    }


                }
                // The connection probe is closed here, and the using declaration disposes it again
                // when the block ends.
                tcpclient.Close();


            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }

        private void txtsn_Focused(object sender, FocusEventArgs e)
        {

        }

        /// <summary>
        /// Runs when the SN entry completes. It looks the SN up through sp_AND_GetMatSn, fills in
        /// the article name and accepts the SN only if its row has Kolicina 1 and KolicinaR 0.
        /// Otherwise it clears both fields so another SN can be entered.
        /// </summary>
        private async void txtsn_Completed(object sender, EventArgs e)
        {
            try
            {
                using TcpClient tcpclient = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));
                using SqlConnection conn = Klase.Konekcije.getSqlServer_Konektor();
                conn.Open();

                DataTable tabela = new DataTable();
                SqlCommand cmd = new SqlCommand("sp_AND_GetMatSn", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@SN", txtsn.Text);
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                // Fill opens and reads the whole result set; zero rows means the procedure does
                // not know this SN.
                da.Fill(tabela);
                if (tabela.Rows.Count > 0)
                {
                    // With several rows each one overwrites the article name, so the last row's
                    // name stays, and each failing row shows its own alert.
                    foreach (DataRow red in tabela.Rows)
                    {
                        txtnazivart.Text = Convert.ToString(red["Nazivartikla"]);
                        // A DBNull quantity makes Convert.ToDecimal throw, which the outer catch
                        // reports as an alert.
                        var kol = Convert.ToDecimal(red["Kolicina"]);
                        var kolr = Convert.ToDecimal(red["KolicinaR"]);

                        // The SN can be added only when Kolicina is 1 and KolicinaR is 0, compared
                        // as numbers, whatever their scale or the device's decimal separator.
                        if (kol == 1 && kolr == 0)
                        {
                            txtsn.Focus();
                            // The selection length becomes the text length, for example 10 for a
                            // ten-character SN, and 0 when Text is null.
                            txtsn.SelectionLength = txtsn.Text != null ? txtsn.Text.Length : 0;
                        }
                        else
                        {
                            await DisplayAlert("Greška!", "SN je već skeniran.", "Ok");
                            // Setting Text to "" makes the selection lengths below 0.
                            txtsn.Text = "";
                            txtnazivart.Text = "";
                            txtsn.Focus();
                            txtsn.SelectionLength = txtsn.Text != null ? txtsn.Text.Length : 0;
                        }
                    }
                    txtsn.SelectionLength = txtsn.Text != null ? txtsn.Text.Length : 0;
                }
                else
                {
                    // An unknown SN leaves the typed text and any earlier article name in place.
                    await DisplayAlert("Greška!", "SN ne postoji u bazi.", "Ok");
                }
                tcpclient.Close();


            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }


        }

        /// <summary>
        /// Children[0] is the scan tab and Children[1] is the list tab. The list is fetched again
        /// on every switch to the second tab, so SNs added on the first tab show up there.
        /// </summary>
        protected override void OnCurrentPageChanged()
        {
            if (CurrentPage == this.Children[0])
            {

                txtsn.Focus();
                txtsn.SelectionLength = txtsn.Text != null ? txtsn.Text.Length : 0;
                this.SelectedTabColor = Color.AliceBlue;
            }
            else if (this.CurrentPage == this.Children[1])
            {
                this.SelectedTabColor = Color.AliceBlue;
                NapuniStavke();
            }
            base.OnCurrentPageChanged();
        }

        /// <summary>
        /// Adds the SN in the entry to the current document through sp_AND_ZaduzenjeAdd, sending
        /// the user, the SN and the document number. It sends whatever the entry holds, whether or
        /// not the lookup on completion accepted it.
        /// </summary>
        private async void btnprihvati_Clicked(object sender, EventArgs e)
        {
            try
            {
                // An empty SN or an empty page title skips the dialog and shows the "must fill"
                // error.
                if (!string.IsNullOrEmpty(txtsn.Text) && zadstv.Title != "")
                {
                    bool confirm = await DisplayAlert("Upozorenje !", "Želite li dodati stavku ?", "Da", "Ne");
                    if (confirm == true)
                    {
                        try
                        {
                            using TcpClient tcpclient = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));
                            using SqlConnection conn = Klase.Konekcije.getSqlServer_Konektor();
                            conn.Open();
                            SqlCommand command = new SqlCommand("sp_AND_ZaduzenjeAdd", conn);
                            command.CommandType = CommandType.StoredProcedure;
                            command.Parameters.Add("@Korisnik", SqlDbType.NVarChar, 150).Value = ParametriTMP.Korisnik;
                            command.Parameters.Add("@Sn", SqlDbType.NVarChar, 150).Value = txtsn.Text;
                            // Unlike NapuniStavke, this passes the document number without
                            // removing spaces.
                            command.Parameters.Add("@IJ", SqlDbType.NVarChar, 150).Value = ParametriTMP.BrojTmpDokumenta;
                            SqlParameter parporuka = command.Parameters.Add("@Poruka", SqlDbType.NVarChar, 255);
                            parporuka.Direction = ParameterDirection.Output;
                            SqlParameter parintformacija = command.Parameters.Add("@Informacija", SqlDbType.Int);
                            parintformacija.Direction = ParameterDirection.Output;
                            command.ExecuteNonQuery();
                            uredno = Convert.ToInt32(parintformacija.Value);
                            // A result above zero shows the procedure's message as an error, and
                            // the fields keep their values so the SN can be corrected.
                            if (Convert.ToInt32(parintformacija.Value) > 0)
                            {
                                await DisplayAlert("Greška!", parporuka.Value.ToString(), "Ok");
                            }
                            else
                            {
                                // On success with a message, both fields are cleared and focus
                                // returns to the SN entry; the message itself is not shown. An
                                // empty message leaves the fields unchanged.
                                if (parporuka.Value.ToString() != "")
                                {
                                    txtsn.Text = "";
                                    txtnazivart.Text = "";
                                    txtsn.Focus();
                                    txtsn.SelectionLength = txtsn.Text != null ? txtsn.Text.Length : 0;
                                }


                            }
                            tcpclient.Close();


                        }
                        catch (Exception ex)
                        {
                            await DisplayAlert("Greška!", ex.ToString(), "Ok");
                        }
                    }
                }
                else
                {
                    await DisplayAlert("Greška!", "Morate popuniti polje SN.", "Ok");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }

        /// <summary>
        /// Stores the tapped item's SN for the delete button. An empty selection or an item that is
        /// not a ZaduzenjeStavkaModel makes the index or member access throw, and the exception
        /// text is shown instead.
        /// </summary>
        private void aa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ZaduzenjeStavkaModel selektovanaStavka = e.CurrentSelection[0] as ZaduzenjeStavkaModel;
                sn = selektovanaStavka.Sn;
                selektovan = true;
            }
            catch (Exception ex)
            {

                DisplayAlert("Greška", ex.ToString(), "OK");
            }

        }

        /// <summary>
        /// After confirmation, sends the document code and user to sp_AND_CloStavkeZaduzenja. A
        /// result above zero shows its message as an error, and otherwise a non-empty message is
        /// shown as information. The page and its fields are left as they are in both cases.
        /// </summary>
        private async void btnzavrsi_Clicked(object sender, EventArgs e)
        {
            try
            {
                bool confirm = await DisplayAlert("Upozorenje !", "Želite li kompletirati unos stavki za izbornu jedinicu ?", "Da", "Ne");
                if (confirm == true)
                {
                    try
                    {
                        using TcpClient tcpclient = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));
                        using SqlConnection conn = Klase.Konekcije.getSqlServer_Konektor();
                        conn.Open();
                        SqlCommand command = new SqlCommand("sp_AND_CloStavkeZaduzenja", conn);
                        command.CommandType = CommandType.StoredProcedure;
                        // This parameter is named @KodIj, while the add procedure takes the same
                        // document number as @IJ.
                        command.Parameters.Add("@KodIj", SqlDbType.NVarChar, 150).Value = ParametriTMP.BrojTmpDokumenta;
                        command.Parameters.Add("@Korisnik", SqlDbType.NVarChar, 150).Value = ParametriTMP.Korisnik;
                        SqlParameter parporuka = command.Parameters.Add("@Poruka", SqlDbType.NVarChar, 255);
                        parporuka.Direction = ParameterDirection.Output;
                        SqlParameter parintformacija = command.Parameters.Add("@Informacija", SqlDbType.Int);
                        parintformacija.Direction = ParameterDirection.Output;
                        command.ExecuteNonQuery();
                        uredno = Convert.ToInt32(parintformacija.Value);
                        if (Convert.ToInt32(parintformacija.Value) > 0)
                        {
                            await DisplayAlert("Greška!", parporuka.Value.ToString(), "Ok");
                        }
                        else
                        {
                            if (parporuka.Value.ToString() != "")
                            {
                                await DisplayAlert("Info...", parporuka.Value.ToString(), "Ok");
                            }


                        }
                        tcpclient.Close();


                    }
                    catch (Exception ex)
                    {
                        await DisplayAlert("Greška!", ex.ToString(), "Ok");
                    }
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }
    }
}
