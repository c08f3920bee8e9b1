/*
 * A page that lists the active order documents and lets the user either resume one or create a new
 * one. The list is reloaded from NarudzbeHelper.GetAktivni each time the page appears. Selecting
 * an item records its document number in BrDokumenta and sets selektovan, which the accept button
 * requires. Both paths pass the document number to NarudzbeStavke through the shared static
 * ParametriTMP.BrojTmpDokumenta, which is set before that page is pushed.
 */
using System;
using System.Net.Sockets;
using LoyaltyCard.Klase;
using LoyaltyCard.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LoyaltyCard.Dijeljeni;
using System.Data.SqlClient;
using System.Data;

namespace LoyaltyCard.Narudzbe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NarudzbeAktivne : ContentPage
    {
        /// <summary>
        /// Becomes true after any item is selected and is not reset in this class, so it stays true
        /// for the life of the page.
        /// </summary>
        public bool selektovan;
        private int uredno = 1;
        public string BrDokumenta;

        public NarudzbeAktivne()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Not awaited, so OnAppearing returns before the list arrives, and ItemsSource is
            // assigned when the query completes.
            AktivniDokumenti();
        }

        protected async void AktivniDokumenti()
        {
            this.aa.ItemsSource = await NarudzbeHelper.GetAktivni();
        }

        private async void btnnapomena_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Napomena());
        }

        private async void btnnova_Clicked(object sender, EventArgs e)
        {
            var Pitanje = await DisplayAlert("Upozorenje !", "Želite li napraviti novi dokument ?", "Da", "Ne");

            if (Pitanje == true)
            {
                // The TcpClient constructor connects to ParametriTMP.IpAdresa and Port. If that
                // connection throws, control goes to the catch and the stored procedure is never
                // run. The socket and SQL connection are disposed when the try block exits.
                try
                {
                    using TcpClient tcpClient = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));

                    using SqlConnection con = Konekcije.getSqlServer_Konektor();
                    con.Open();
                    // The procedure takes the user name and fills three output parameters: a
                    // message, a status code and the new document number.
                    SqlCommand cmd = new SqlCommand("sp_AND_Add_NarudzbaZaglavlje", con);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@KORISNIK", SqlDbType.NVarChar, 150).Value = ParametriTMP.Korisnik;

                    SqlParameter @Poruka = cmd.Parameters.Add("@Poruka", SqlDbType.NVarChar, 255);
                    @Poruka.Direction = ParameterDirection.Output;

                    SqlParameter @Informacija = cmd.Parameters.Add("@Informacija", SqlDbType.Int);
                    @Informacija.Direction = ParameterDirection.Output;

                    SqlParameter @NOVIBROJDOKUMENTA = cmd.Parameters.Add("@NOVIBROJDOKUMENTA", SqlDbType.Int);
                    @NOVIBROJDOKUMENTA.Direction = ParameterDirection.Output;

                    cmd.ExecuteNonQuery();
                    uredno = Convert.ToInt32(@Informacija.Value);

                    // A nonzero status shows the returned message as an error and opens nothing.
                    if (Convert.ToInt32(@Informacija.Value) != 0)
                    {
                        await DisplayAlert("Greška!", @Poruka.Value.ToString(), "Ok");
                    }
                    else
                    {
                        // With status 0, the new document opens only if the message is non-empty.
                        // An empty message leaves the user on this page.
                        if (@Poruka.Value.ToString() != "")
                        {
                            ParametriTMP.BrojTmpDokumenta = @NOVIBROJDOKUMENTA.Value.ToString();
                            await Navigation.PushAsync(new NarudzbeStavke());
                        }
                    }
                    tcpClient.Close();
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Greška!", ex.ToString(), "Ok");
                }
            }
        }

        private async void btnPrihvati_Clicked(object sender, EventArgs e)
        {
            if (selektovan == true)
            {
                var Pitanje = await DisplayAlert("Upozorenje !", "Želite li nastaviti sa obradom dokumenta ?", "Da", "Ne");
                if (Pitanje == true)
                {
                    try
                    {
                        ParametriTMP.BrojTmpDokumenta = BrDokumenta;
                        await Navigation.PushAsync(new NarudzbeStavke());
                    }
                    catch (Exception ex)
                    {
                        DisplayAlert("Greška", ex.ToString(), "OK");
                    }
                }
            }
            else
            {
                DisplayAlert("Greška", "Morate označiti dokument koji želite obrađivati.", "OK");
            }
        }

        private void aa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Only the first selected item is used, and its Brojdokumenta becomes the document
                // to resume.
                var narudzbe = e.CurrentSelection[0] as NarudzbeAktivniModel; BrDokumenta = narudzbe.Brojdokumenta; selektovan = true;
            }
            catch (Exception ex) { DisplayAlert("Greška", ex.ToString(), "OK"); }
        }
    }
}
