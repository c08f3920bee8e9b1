/*
 * Registers a new loyalty-card user from this Xamarin.Forms page. The register button checks the
 * email, a non-null name and matching password fields, then asks the user to confirm. On yes, it
 * connects over TCP to ParametriTMP.IpAdresa and Port and calls the sp_RegistracijaKorisnika
 * stored procedure through Konekcije's SQL connection, passing the password through
 * Funkcije.Encrypt. The procedure's output parameters decide whether an error alert is shown or
 * the Login page is pushed; the login button also opens that page directly.
 */
using DevExpress.XamarinForms.Navigation;
using LoyaltyCard.Klase;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Registracija : ContentPage
    {
        private readonly Regex EmailRegex = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$");
        int uredno = 1;

        public Registracija()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Puts the cursor in the name field every time the page appears.
            txtkorisnik.Focus();
        }

        public bool ValidateEmail(string email)
        {
            // Null, empty and whitespace-only input is rejected before the regex runs.
            if (string.IsNullOrWhiteSpace(email))
            {
                return false;
            }
            return EmailRegex.IsMatch(email);
        }

        private async void btnregistracija_Clicked(object sender, EventArgs e)
        {
            try
            {

                // Checks run in the order email, name, then password match; the first one that
                // fails shows its alert, focuses its field and ends the handler.
                if (ValidateEmail(txtemail.Text))
                {

                    // Only a null name stops registration here; any non-null text, even empty,
                    // continues.
                    if (txtkorisnik.Text != null)
                    {
                        // Plain string equality, so two empty or two null password fields count as
                        // matching.
                        if (txtlozinka.Text == txtpotvrdalozinke.Text)
                        {
                            var oAns = await DisplayAlert("Upit !", "Želite li se registrovati ?", "DA", "NE");
                            if (oAns)
                            {
                                try
                                {
                                    Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Šaljem podatke na server.\nMolim pričekajte.");
                                    // The short delay gives the loading dialog time to appear
                                    // before the blocking network and database calls.
                                    await System.Threading.Tasks.Task.Delay(300);

                                    using TcpClient client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));

                                    using SqlConnection conn = Konekcije.getSqlServer_Konektor();
                                    // The TcpClient constructed just before connects at once, so
                                    // an unreachable host or port throws into the catch below
                                    // before the database is opened; both objects are disposed
                                    // when the block ends.
                                    conn.Open();
                                    SqlCommand cmd = new SqlCommand("sp_RegistracijaKorisnika", conn);
                                    cmd.CommandType = CommandType.StoredProcedure;

                                    cmd.Parameters.Add("@ImeIPrezime", SqlDbType.NVarChar, 150).Value = txtkorisnik.Text;
                                    cmd.Parameters.Add("@Adresa", SqlDbType.NVarChar, 150).Value = txtadresa.Text;
                                    cmd.Parameters.Add("@Grad", SqlDbType.NVarChar, 150).Value = txtgrad.Text;
                                    cmd.Parameters.Add("@Telefon", SqlDbType.NVarChar, 150).Value = txttelefon.Text;
                                    cmd.Parameters.Add("@Email", SqlDbType.NVarChar, 150).Value = txtemail.Text;
                                    // Only the password goes through Funkcije.Encrypt; the other
                                    // fields are sent as typed.
                                    cmd.Parameters.Add("@Lozinka", SqlDbType.NVarChar, 150).Value = Funkcije.Encrypt(txtlozinka.Text);

                                    // @Poruka and @Informacija are filled by the procedure: a
                                    // nonzero Informacija means failure, and Poruka holds the text
                                    // to show in either case.
                                    SqlParameter Poruka = cmd.Parameters.Add("@Poruka", SqlDbType.NVarChar, 255);
                                    Poruka.Direction = ParameterDirection.Output;

                                    SqlParameter Informacija = cmd.Parameters.Add("@Informacija", SqlDbType.Int);
                                    Informacija.Direction = ParameterDirection.Output;
                                    cmd.ExecuteNonQuery();
                                    uredno = Convert.ToInt32(Informacija.Value);
                                    if (Convert.ToInt32(Informacija.Value) != 0)
                                    {
                                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                                        await DisplayAlert("Greška!", Poruka.Value.ToString(), "Ok");
                                    }
                                    else
                                    {
                                        // On success a message appears only if the procedure
                                        // returned non-empty text; then the loading dialog closes
                                        // and Login is pushed.
                                        if (Poruka.Value.ToString() != "")
                                            await DisplayAlert("Info...", Poruka.Value.ToString(), "Ok");
                                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                                        await Navigation.PushAsync(new Login());
                                    }

                                    client.Close();

                                }
                                catch (Exception x)
                                {
                                    // Any failure while connecting, opening the database or
                                    // running the procedure closes the loading dialog and shows
                                    // the full exception text.
                                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                                    await DisplayAlert("Greška!", x.ToString(), "Ok");

                                }

                            }
                        }
                        else
                        {
                            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                            await DisplayAlert("Greška!", "Lozinke se ne poklapaju.", "Ok");
                            txtlozinka.Focus();
                        }
                    }
                    else
                    {
                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                        await DisplayAlert("Greška!", "Ime i prezime moraju imati više od 5 karaktera.", "Ok");
                        txtkorisnik.Focus();
                    }
                }
                else
                {
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    await DisplayAlert("Greška!", "Email nije ispravan.", "Ok");
                    txtemail.Focus();
                }
            }
            catch (Exception) 
            {
            }
        }

        private async void btnlogin_Clicked(object sender, EventArgs e)
        {
            // Pushes a new Login page onto the navigation stack without any checks.
            await Navigation.PushAsync(new Login());
        }
    }
}
