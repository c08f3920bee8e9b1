/*
 * Drives the screen that closes an outbound document. On appearing it shows document, order and
 * partner values from the shared ParametriTMP state and loads item counts through a stored
 * procedure. The user then enters an exit location, which is looked up and resolved to an id held
 * in txtlokacijaid. Accepting checks the counts and asks for confirmation when cancelled or
 * unprocessed items remain, then calls the closing procedure. On success it clears the document
 * fields in ParametriTMP and pops the page.
 */
using LoyaltyCard.Klase;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Sockets;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Izlazi
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class IzlazOtpremnaZona : ContentPage
	{
        int uredno = 1;

        public IzlazOtpremnaZona ()
		{
			InitializeComponent ();
		}
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // Not awaited, but its try path has no await, so the count labels are filled
                // synchronously before the header labels below.
                NapuniStatistiku();
                lblbrdok.Text = ParametriTMP.BrojTmpDokumenta;
                lblbrnar.Text = ParametriTMP.BrojNarudzbe + " / " + ParametriTMP.BrojPodNarudzbe;
                lblpartner.Text = ParametriTMP.SifraPartnera + " / " + ParametriTMP.NazivPartnera;
                // Focusing the location entry makes the first scan or keystroke land there.
                txtlokacija.Focus();
            }
            catch (Exception ex)
            {
                throw;
            }

        }
        private async void NapuniStatistiku()
        {
            // Constructing the TcpClient connects at once, so an unreachable configured address
            // throws before any SQL runs, and the catch reports it.
            try
            {
                using TcpClient tcpClient = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));
                using SqlConnection sqlKonekcija = Konekcije.getSqlServer_Konektor();
                sqlKonekcija.Open();
                DataTable dt = new DataTable();
                // Counts are keyed by the temporary document number and the sub-order number.
                SqlCommand comd = new SqlCommand("sp_AND_IzlazStatistika", sqlKonekcija);
                comd.CommandType = CommandType.StoredProcedure;
                comd.Parameters.AddWithValue("@BrojDokumenta", ParametriTMP.BrojTmpDokumenta);
                comd.Parameters.AddWithValue("@BrojPodDokumenta", ParametriTMP.BrojPodNarudzbe);
                SqlDataAdapter sda = new SqlDataAdapter(comd);
                sda.Fill(dt);
                // With several rows the last row's values win; with none, the labels keep whatever
                // they already showed.
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {

                        lblstukupno.Text = Convert.ToString(dr["Ukupno"]);
                        lblstkomisionirano.Text = Convert.ToString(dr["Komisionirano"]);
                        lblstotkazano.Text = Convert.ToString(dr["Otkazano"]);
                        lblstnijeobradjeno.Text = Convert.ToString(dr["NijeObradjeno"]);
                    }
                }
                // Closes the TCP connection explicitly; the using declaration would also dispose
                // it on leaving the block.
                tcpClient.Close();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }

        private async void btnprihvatimeni_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Label text is parsed back into numbers. Empty text throws FormatException, which
                // the catch reports. Example: cancelled "2" and unprocessed "0" makes the
                // condition true, so the user is asked before closing.
                if (Convert.ToInt32(lblstotkazano.Text) > 0 || Convert.ToInt32(lblstnijeobradjeno.Text) > 0)
                {
                    if (await DisplayAlert("Pitanje?",    "Imate neobrađenih i/ili otkazanih stavki.\n" +
                                                    "Želite li nastaviti ?", "Da", "Ne"))
                    {
                        // ZakljuciDokument is not awaited; it handles its own errors in its own
                        // catch.
                        ZakljuciDokument();
                    }
                }
                else
                {
                    ZakljuciDokument();
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }

        private async void ZakljuciDokument()
        {
            try
            {
                // Requires the id resolved by txtlokacija_Completed; typed text that was never
                // looked up does not count.
                if (txtlokacijaid.Text == "" || txtlokacijaid.Text == null)
                {
                    await DisplayAlert("Greška!", "Niste unijeli izlaznu lokaciju.", "Ok");
                    return;
                }
                if (await DisplayAlert("Pitanje?", "Želite li zaključiti dokument broj: " + lblbrdok.Text + " / " + lblbrnar.Text + " ?", "Da", "Ne"))
                {
                    using TcpClient tcpClient = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));
                    using SqlConnection sqlKonekcija = Konekcije.getSqlServer_Konektor();
                    sqlKonekcija.Open();
                    SqlCommand komanda = new SqlCommand("sp_AND_Clo_IzlazZaglavlje", sqlKonekcija);
                    komanda.CommandType = CommandType.StoredProcedure;
                    // Each input is sent as NVarChar(150); BrojPaketa is converted to a string
                    // first.
                    komanda.Parameters.Add("@BrojDokumenta", SqlDbType.NVarChar, 150).Value = ParametriTMP.BrojTmpDokumenta;
                    komanda.Parameters.Add("@BrojPodDokumenta", SqlDbType.NVarChar, 150).Value = ParametriTMP.BrojPodNarudzbe;
                    komanda.Parameters.Add("@Korisnik", SqlDbType.NVarChar, 150).Value = ParametriTMP.Korisnik;
                    komanda.Parameters.Add("@BrojPaketa", SqlDbType.NVarChar, 150).Value = ParametriTMP.BrojPaketa.ToString();
                    // @Poruka and @Informacija are output parameters, readable only after
                    // ExecuteNonQuery returns.
                    SqlParameter poruka = komanda.Parameters.Add("@Poruka", SqlDbType.NVarChar, 255);
                    poruka.Direction = ParameterDirection.Output;
                    SqlParameter informacija = komanda.Parameters.Add("@Informacija", SqlDbType.Int);
                    informacija.Direction = ParameterDirection.Output;
                    komanda.ExecuteNonQuery();
                    uredno = Convert.ToInt32(informacija.Value);

                    // Zero means the document closed. Any other value shows @Poruka as an error
                    // and leaves ParametriTMP untouched, so the user can retry.
                    if (Convert.ToInt32(informacija.Value) == 0)
                    {
                        // Sets TmpStatusForme to "100" before the page is popped.
                        ParametriTMP.TmpStatusForme = "100";
                        // Both branches show the message, clear the same document fields and pop
                        // the page, whether or not the message is empty.
                        if (poruka.Value.ToString() != "")
                        {
                            await DisplayAlert("Info...", poruka.Value.ToString(), "Ok");
                            ParametriTMP.BrojDokumenta = null;
                            ParametriTMP.BrojPodNarudzbe = null;
                            ParametriTMP.BrojTmpDokumenta = null;
                            ParametriTMP.TmpSSCC = null;
                            ParametriTMP.TmpIzlaznaLokacija = null;
                            // Pops from the navigation stack of Application.Current.MainPage.
                            await Application.Current.MainPage.Navigation.PopAsync();
                        }
                        else
                        {
                            await DisplayAlert("Info...", poruka.Value.ToString(), "Ok");
                            ParametriTMP.BrojDokumenta = null;
                            ParametriTMP.BrojPodNarudzbe = null;
                            ParametriTMP.BrojTmpDokumenta = null;
                            ParametriTMP.TmpSSCC = null;
                            ParametriTMP.TmpIzlaznaLokacija = null;
                            await Application.Current.MainPage.Navigation.PopAsync();
                        }
                    }
                    else
                    {
                        await DisplayAlert("Greška!", poruka.Value.ToString(), "Ok");
                    }
                    tcpClient.Close();
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }

        /// <summary>
        /// An empty string returns true, because All over no characters is true, while null throws.
        /// char.IsNumber also accepts non-ASCII numeric characters.
        /// </summary>
        public bool IsNumeric(string value) => value.All(char.IsNumber);

        private async void txtlokacija_Completed(object sender, EventArgs e)
        {
            try
            {
                // The location is sent as @Tip: input such as "1205" gives 1, and anything with a
                // non-numeric character, such as "A-01", gives 2.
                int tip = 0;
                if (IsNumeric(txtlokacija.Text))
                {
                    tip = 1;
                }
                else
                {
                    tip = 2;
                }
                using TcpClient tcpClient = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));
                using SqlConnection sqlKonekcija = Konekcije.getSqlServer_Konektor();
                sqlKonekcija.Open();
                DataTable dt = new DataTable();
                SqlCommand comd = new SqlCommand("sp_AND_GetUlaznoIzlaznaLokacija", sqlKonekcija);
                comd.CommandType = CommandType.StoredProcedure;
                comd.Parameters.AddWithValue("@LokacijaPar", Convert.ToString(txtlokacija.Text));
                comd.Parameters.AddWithValue("@Tip", Convert.ToInt32(tip));
                // The direction argument is fixed at 1 for this screen.
                comd.Parameters.AddWithValue("@Smjer", Convert.ToInt32("1"));
                SqlDataAdapter sda = new SqlDataAdapter(comd);
                sda.Fill(dt);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Column 0 is taken as the location id and column 1 replaces the entry
                        // text; if several rows come back, the last one wins.
                        txtlokacijaid.Text = Convert.ToString(dr[0]);
                        txtlokacija.Text = Convert.ToString(dr[1]);
                    }
                    tcpClient.Close();
                    txtlokacija.Focus();
                }
                else
                {
                    // On no match, txtlokacijaid keeps any id resolved earlier.
                    await DisplayAlert("Greška!", "Lokacija ne postoji u bazi.", "Ok");
                    txtlokacija.Focus();
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }
    }
}
