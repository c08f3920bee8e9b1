/*
 * Runs a two-field consolidation step: the user fills a source and a target SSCC entry, and
 * confirming calls the stored procedure sp_AND_IzlazKonsolidacija with both values and the current
 * user. The procedure reports back through two output parameters, a numeric result code and a
 * message, which decide the alert shown. Only a zero code with a non-empty message closes the
 * page.
 */
using LoyaltyCard.Klase;
using System;
using System.Data.SqlClient;
using System.Net.Sockets;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Izlazi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IzlazKonsolidacija : ContentPage
    {
        int uredno = 1;
        public IzlazKonsolidacija()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Starts input at the source SSCC entry every time the page appears.
            txtssccsa.Focus();
        }

        private async void btnprihvati_Clicked(object sender, EventArgs e)
        {
            try
            {
                var action = await DisplayAlert("Pitanje !", "Želite li završiti konsolidaciju ?", "Da", "Ne");
                if (action == true)
                {
                    using TcpClient client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));
                    using SqlConnection veza = Konekcije.getSqlServer_Konektor();
                    veza.Open();
                    SqlCommand komanda = new SqlCommand("sp_AND_IzlazKonsolidacija", veza);
                    komanda.CommandType = System.Data.CommandType.StoredProcedure;
                    // A null entry text is sent as an empty string rather than a null parameter
                    // value.
                    komanda.Parameters.Add("@SSCCSa", System.Data.SqlDbType.NVarChar, 150).Value = txtssccsa.Text == null ? "" : txtssccsa.Text;
                    komanda.Parameters.Add("@SSCCNa", System.Data.SqlDbType.NVarChar, 150).Value = txtssccna.Text == null ? "" : txtssccna.Text;
                    komanda.Parameters.Add("@Korisnik", System.Data.SqlDbType.NVarChar, 150).Value = ParametriTMP.Korisnik;
                    SqlParameter Porukaparametar = komanda.Parameters.Add("@Poruka", System.Data.SqlDbType.NVarChar, 255);
                    Porukaparametar.Direction = System.Data.ParameterDirection.Output;
                    SqlParameter Informacijaparametar = komanda.Parameters.Add("@Informacija", System.Data.SqlDbType.Int);
                    Informacijaparametar.Direction = System.Data.ParameterDirection.Output;
                    komanda.ExecuteNonQuery();

                    uredno = Convert.ToInt32(Informacijaparametar.Value);
                    // Any non-zero code is an error. With code zero and an empty message no alert
                    // appears and the page stays open.
                    if (Convert.ToInt32(Informacijaparametar.Value) != 0)
                        await DisplayAlert("Greška!", Porukaparametar.Value.ToString(), "Ok");
                    else if (Porukaparametar.Value.ToString() != "")
                    {
                        await DisplayAlert("Info...", Porukaparametar.Value.ToString(), "Ok");
                        await Application.Current.MainPage.Navigation.PopAsync();
                    }
                    client.Close();
                }
            }
            catch (System.Exception err)
            {
                // ToString includes the exception type and stack trace, not just the message.
                await DisplayAlert("Greška!", err.ToString(), "Ok");
            }
        }

        private void txtssccsa_Completed(object sender, EventArgs e)
        {
            // Moves input from the source entry to the target entry once the source entry is
            // completed.
            txtssccna.Focus();
        }

        private void txtssccna_Completed(object sender, EventArgs e)
        {
            txtssccna.Focus();
        }
    }
}
