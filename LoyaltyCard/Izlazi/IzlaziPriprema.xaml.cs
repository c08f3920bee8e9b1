/*
 * Scans a barcode with a ZXing scanner view and fills the article fields from a SQL Server stored
 * procedure. Scanning is switched on by the scan button, by a device shake, or by the page
 * appearing, though on appearing the scanner overlay stays hidden. A scan result hides the overlay
 * and passes the scanned text to getArtikal. Shake events arrive only while ToggleAccelerometer
 * has the accelerometer monitoring.
 */
using Plugin.FirebasePushNotification;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Net.Sockets;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Izlazi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IzlaziPriprema : ContentPage
    {
        /// <summary>
        /// Sampling rate used only when ToggleAccelerometer starts monitoring.
        /// </summary>
        SensorSpeed speed = SensorSpeed.Game;
        public IzlaziPriprema()
        {
            InitializeComponent();
            scv.IsScanning = false;
            gvscan.IsVisible = false;
            // Subscribes to a static event that fires only while the accelerometer is monitoring,
            // so shakes do nothing until ToggleAccelerometer starts it.
            Accelerometer.ShakeDetected += Accelerometer_ShakeDetected;
        }

        private void Accelerometer_ShakeDetected(object sender, EventArgs e)
        {
            gvscan.IsVisible = true;
            scv.IsScanning = true;
        }

        private void ZXingScannerView_OnScanResult(ZXing.Result result)
        {
            // The scan callback may not run on the UI thread, so all control updates are
            // marshalled to the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                scv.IsScanning = false;
                txtscan.Text = result.Text;
                scv.IsScanning = false;
                gvscan.IsVisible = false;
                getArtikal(result.Text);
            });
        }

        private void btnscan_Clicked(object sender, EventArgs e)
        {
            gvscan.IsVisible = true;
            scv.IsScanning = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Scanning is turned on while the overlay stays hidden; the button or a shake makes it
            // visible.
            scv.IsScanning = true;
            gvscan.IsVisible = false;
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            scv.IsScanning = false;
        }
        private async void getArtikal(string art)
        {
            try
            {
                // This constructor connects at once, so an unreachable host or a non-numeric port
                // throws here and the query is skipped.
                using var tcpClient = new TcpClient(Klase.ParametriTMP.IpAdresa, Convert.ToInt32(Klase.ParametriTMP.Port));

                using SqlConnection connection = Klase.Konekcije.getSqlServer_Konektor();
                connection.Open();
                DataTable dt = new DataTable();

                SqlCommand command = new SqlCommand("sp_GetArtikalAtributi", connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddWithValue("@SifraArtikla", art);
                SqlDataAdapter sda = new SqlDataAdapter(command);
                sda.Fill(dt);
                if (dt.Rows.Count > 0)
                {
                    // Each row overwrites the same fields, so with two rows the second row's
                    // values remain.
                    foreach (DataRow dr in dt.Rows)
                    {
                        txtean.Text = Convert.ToString(dr["idartikal"]);
                        txtnazivartikla.Text = Convert.ToString(dr["NazivArtikla"]);
                        txtjmj.Text = Convert.ToString(dr["JedinicaMjereId"]);
                    }
                }
                else
                {
                    await DisplayAlert("Greška!", "Artikal ne postoji u bazi.", "Ok");
                }


                tcpClient.Close();

            }
            catch (Exception ex)
            {
                // Any failure, including a missing column, is shown as the full exception text.
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }

        }
        public void ToggleAccelerometer()
        {
            try
            {
                // Each call flips the state, so two calls restore it; errors are swallowed and
                // monitoring stays as it was.
                if (Accelerometer.IsMonitoring)
                    Accelerometer.Stop();
                else
                    Accelerometer.Start(speed);
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Feature not supported on device
            }
            catch (Exception ex)
            {
                // Other error has occurred.
            }
        }
    }
}
