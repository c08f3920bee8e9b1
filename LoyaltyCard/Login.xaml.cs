/*
 * Runs the sign-in page. When the page appears, it fills the shared ParametriTMP connection
 * settings, first from built-in defaults and then from rows in the local database. If a saved
 * login exists, it signs in on its own. LoginAuto is the single path for both automatic and button
 * sign-in. It checks the entries against admin codes, then calls the sp_GetLogin stored procedure
 * over SQL Server. It copies the returned profile into ParametriTMP and opens a page chosen by
 * status and type.
 */
using Acr.UserDialogs;
using LoyaltyCard.Extensions;
using LoyaltyCard.Klase;
using LoyaltyCard.Model;
using LoyaltyCard.Parametri;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net.Sockets;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        ActivityIndicator activityIndicator = new ActivityIndicator
        {
            IsRunning = true,
            Color = Color.Orange
        };

        Int32 uredno = 1;

       

        public Login()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Connection settings are written before ucitajLogin runs, because a saved login starts
        /// LoginAuto at once and that needs ParametriTMP.IpAdresa, Port and the other values.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            UpisiPodatkeOkonekciji();
            ucitajLogin();
            txtkorisnik.Focus();
            // The version line joins AppInfo.Version and AppInfo.BuildString with a slash.
            lblvertija.Text = "Verzija aplikacije: " + AppInfo.Version + "/" + AppInfo.BuildString;
        }


        /// <summary>
        /// Reads the saved logins from the local database and uses only the first one. When one
        /// exists, it fills both entries and signs in without user input. Any exception is
        /// swallowed, which leaves the page at its manual entry state.
        /// </summary>
        async void ucitajLogin()
        {
            try
            {
                List<tbl_Login> dataLogin = new List<tbl_Login>();

                dataLogin = await App.MyDB.getLogin();

                if (dataLogin.Count > 0)
                {
                    txtkorisnik.Text = dataLogin[0].UserId.ToString();
                    txtlozinka.Text = dataLogin[0].Password.ToString();
                    LoginAuto();  //AutoLogin
                }
                else
                {
                    txtkorisnik.Focus();
                }
            }
            catch (Exception)
            {
            }


        }
        /// <summary>
        /// Writes the defaults first, so the settings are always set even when the local tables are
        /// empty. When there are several rows, each loop pass overwrites the previous one, so the
        /// last row's values remain. Both reads block on .Result until the local query finishes.
        /// </summary>
        void UpisiPodatkeOkonekciji()
        {
            ParametriTMP.SkladisteId = "1";

            ParametriTMP.Baza = "db_loyaltyapp";
            ParametriTMP.Port = "1433";
            ParametriTMP.UserName = "<DB_USER>";
            ParametriTMP.Password = "<DB_PASSWORD>";
            ParametriTMP.IpAdresa = "sql.loyaltycard.example";

            ParametriTMP.SifraKomitenta = "7"; 

            // What the admin saved on ParametriApp and Komitent wins over these defaults.
            foreach (tbl_Parametri par in App.MyDB.getParametri().Result)
            {
                ParametriTMP.SkladisteId = par.SkladisteId;
                ParametriTMP.Baza = par.Baza;
                ParametriTMP.Port = par.Port;
                ParametriTMP.UserName = par.UserName;
                ParametriTMP.Password = par.Password;
                ParametriTMP.IpAdresa = par.IpAdresa;
            }
            foreach (tbl_Komitent kom in App.MyDB.getKomitenti().Result)
            {
                ParametriTMP.SifraKomitenta = kom.KomitentId;
            }
        }

        /// <summary>
        /// Shows a loading dialog, then takes the first branch that matches. The branches are, in
        /// order: empty entries, two date-based admin codes, a fixed admin code, and otherwise a
        /// database login. Every branch hides the dialog before it shows an alert or navigates.
        /// </summary>
        private async void LoginAuto()
        {
            try
            {
                Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Provjeravam podatke.\nMolim pričekajte.");
                await System.Threading.Tasks.Task.Delay(300);
                DateTime sadasnjevrime = DateTime.Now;

                // Both codes are day times month, plus the four-digit year, plus the hour from 0
                // to 23, all in local time. For example, day 10 and month 2 give 20 before the
                // year and hour are added. The second code is always exactly 121 more than the
                // first, so the two never match the same entry. Both change every hour.
                int novasirina = Convert.ToInt32(sadasnjevrime.Day) * Convert.ToInt32(sadasnjevrime.Month) + Convert.ToInt32(sadasnjevrime.Year) + Convert.ToInt32(sadasnjevrime.Hour);
                int novavisina = Convert.ToInt32(sadasnjevrime.Day) * Convert.ToInt32(sadasnjevrime.Month) + Convert.ToInt32(sadasnjevrime.Year) + Convert.ToInt32(sadasnjevrime.Hour) + 121;


                // A blank user or password stops the sign-in here, before any admin code is
                // checked or any connection is made.
                if (String.IsNullOrEmpty(txtkorisnik.Text) || String.IsNullOrEmpty(txtlozinka.Text))
                {
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    await DisplayAlert("Upozorenje!", "Niste popunili polje korisnik ili šifra", "Nastavi");
                }
                else if (txtkorisnik.Text == "admin" && txtlozinka.Text == novasirina.ToString())
                {
                    // The entries are cleared before the settings page opens. OnAppearing refills
                    // them from the saved login when this page shows again.
                    txtkorisnik.Text = "";
                    txtlozinka.Text = "";
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    await Navigation.PushAsync(new ParametriApp());
                }
                else if (txtkorisnik.Text == "admin" && txtlozinka.Text == novavisina.ToString())
                {
                    txtkorisnik.Text = "";
                    txtlozinka.Text = "";
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    await Navigation.PushAsync(new Komitent());
                }
                else if (txtkorisnik.Text == "admin" && txtlozinka.Text == "19283746500564738291")
                {
                    txtkorisnik.Text = "";
                    txtlozinka.Text = "";
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    await Navigation.PushAsync(new Registracija());
                }
                else
                {
                    // Failures in this block are caught by the inner handler below. It shows the
                    // full exception text, including the stack, rather than only the message.
                    try
                    {
                        using TcpClient tcp = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));

                        using SqlConnection con = Klase.Konekcije.getSqlServer_Konektor();
                        // The TcpClient built just before this line opens a plain socket to the
                        // configured host and port. An unreachable server therefore throws before
                        // the SQL connection is opened.
                        con.Open();

                        SqlCommand cmd = new SqlCommand("sp_GetLogin", con);
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;

                        cmd.Parameters.Add("@Email", System.Data.SqlDbType.NVarChar, 150).Value = txtkorisnik.Text; ;
                        // The password is passed through Funkcije.Encrypt before it is sent, so
                        // @lozinka never carries the typed text itself.
                        cmd.Parameters.Add("@lozinka", System.Data.SqlDbType.NVarChar, 150).Value = Klase.Funkcije.Encrypt(txtlozinka.Text);

                        // The remaining parameters are all outputs that the procedure fills. Their
                        // names, types and sizes must match what sp_GetLogin declares.
                        var Poruka = cmd.Parameters.Add("@Poruka", System.Data.SqlDbType.NVarChar, 255);
                        Poruka.Direction = System.Data.ParameterDirection.Output;

                        var Informacija = cmd.Parameters.Add("@Informacija", System.Data.SqlDbType.Int);
                        Informacija.Direction = System.Data.ParameterDirection.Output;

                        var Id = cmd.Parameters.Add("@ID", System.Data.SqlDbType.Int);
                        Id.Direction = System.Data.ParameterDirection.Output;

                        var ImePrezime = cmd.Parameters.Add("@ImePrezime", System.Data.SqlDbType.NVarChar, 150);
                        ImePrezime.Direction = System.Data.ParameterDirection.Output;

                        var adresa = cmd.Parameters.Add("@Adresa", System.Data.SqlDbType.NVarChar, 255);
                        adresa.Direction = System.Data.ParameterDirection.Output;

                        var grad = cmd.Parameters.Add("@Grad", System.Data.SqlDbType.NVarChar, 100);
                        grad.Direction = System.Data.ParameterDirection.Output;

                        var Kontakt = cmd.Parameters.Add("@Telefon", System.Data.SqlDbType.NVarChar, 50);
                        Kontakt.Direction = System.Data.ParameterDirection.Output;

                        var Email = cmd.Parameters.Add("@EmailOut", System.Data.SqlDbType.NVarChar, 150);
                        Email.Direction = System.Data.ParameterDirection.Output;

                        var BrojKartice = cmd.Parameters.Add("@BrojKartice", System.Data.SqlDbType.NVarChar, 50);
                        BrojKartice.Direction = System.Data.ParameterDirection.Output;

                        var Tip = cmd.Parameters.Add("@Tip", System.Data.SqlDbType.NVarChar, 150);
                        Tip.Direction = System.Data.ParameterDirection.Output;

                        var Status = cmd.Parameters.Add("@StatusId", System.Data.SqlDbType.NVarChar, 50);
                        Status.Direction = System.Data.ParameterDirection.Output;

                        // ExecuteNonQuery runs the procedure synchronously. The output values can
                        // only be read after it returns.
                        cmd.ExecuteNonQuery();
                        uredno = Convert.ToInt32(Informacija.Value);


                        // A nonzero @Informacija means the login was refused, and @Poruka then
                        // holds the text shown to the user.
                        if (Convert.ToInt32(Informacija.Value) != 0)
                        {
                            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                            await DisplayAlert("Greška!", Poruka.Value.ToString(), "Ok");
                        }
                        else
                        {
                            // When @Informacija is zero but @Poruka is not empty, the dialog is
                            // only hidden. In that case no profile is stored and no page opens.
                            if (Poruka.Value.ToString() != "")
                            {
                                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                            }
                            else
                            {
                                // Convert.ToInt32 throws if @ID comes back as a database null.
                                // That sends control to the inner catch.
                                Int32 _id = Convert.ToInt32(Id.Value);
                                String _imePrezime = ImePrezime.Value.ToString();
                                String _adresa = adresa.Value.ToString();
                                String _grad = grad.Value.ToString();
                                String _kontakt = Kontakt.Value.ToString();
                                String _email = Email.Value.ToString();
                                String _brojKartice = BrojKartice.Value.ToString();
                                String _tip = Tip.Value.ToString();
                                String _status = Status.Value.ToString();

                                // ParametriTMP is static shared state, so the profile stored here
                                // is what later pages read.
                                Klase.ParametriTMP.ImeiPrezime = _imePrezime;
                                Klase.ParametriTMP.Adresa = _adresa;
                                Klase.ParametriTMP.Grad = _grad;
                                Klase.ParametriTMP.Telefon = _kontakt;
                                Klase.ParametriTMP.Email = _email;
                                Klase.ParametriTMP.BrojKartice = _brojKartice;
                                Klase.ParametriTMP.Tip = _tip;
                                Klase.ParametriTMP.Status = _status;
                                Klase.ParametriTMP.Korisnik = txtkorisnik.Text;

                                // Azuriraj is not awaited. It still reads both entries
                                // synchronously in its object initializer before its first await,
                                // so it captures them before they are cleared just below.
                                if (chkspasi.IsChecked == true)
                                {
                                    Azuriraj();
                                }

                                txtkorisnik.Text = "";
                                txtlozinka.Text = "";

                                Acr.UserDialogs.UserDialogs.Instance.HideLoading();

                                // Only a status of "1" counts as active. KorisnikID is set before
                                // NakonPrijave runs. A type of "1" then opens Glavna, and any
                                // other type opens Izbornik.
                                if (Klase.ParametriTMP.Status == "1")
                                {
                                    Settings.KorisnikID = _id;
                                    ((App)Application.Current).NakonPrijave();
                                    if (Klase.ParametriTMP.Tip == "1")
                                    {
                                        await Navigation.PushAsync(new Glavna());
                                    }
                                    else
                                    {
                                        await Navigation.PushAsync(new Izbornik());
                                    }
                                }
                                else
                                {
                                    await DisplayAlert("Upozorenje!", "Korisnik nije aktivan!", "Ok");
                                }
                            }
                        }
                        tcp.Close();
                    }
                    catch (Exception ex)
                    {
                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                        await DisplayAlert("Greška!", ex.ToString(), "Ok");
                    }
                }
            }
            catch (Exception ex)
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                await DisplayAlert("Upozorenje!", "Desila se greška: " + ex.ToString(), "Ukloni");
            }
           
        }

        /// <summary>
        /// Sends the button through the same path as the automatic sign-in, using whatever is
        /// currently typed in the entries.
        /// </summary>
        private async void BtnLogin_Clicked(object sender, EventArgs e)
        {
            

            LoginAuto();
            
        }

        /// <summary>
        /// Saves the current user and password to the local login table, which ucitajLogin reads on
        /// the next appearance. Errors are shown with only their message.
        /// </summary>
        async void Azuriraj()
        {
            try
            {
                await App.MyDB.DodajLogin(new tbl_Login()
                {
                    UserId = txtkorisnik.Text,
                    Password = txtlozinka.Text,
                });

            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška", ex.Message.ToString(), "Zatvori");
            }
        }

        /// <summary>
        /// Pressing return in the password entry moves focus to the login button, and does not
        /// start a sign-in.
        /// </summary>
        private void txtlozinka_Completed(object sender, EventArgs e)
        {
            btnLogin.Focus();
        }

        /// <summary>
        /// Pressing return in the user entry moves focus to the password entry.
        /// </summary>
        private void txtkorisnik_Completed(object sender, EventArgs e)
        {
            txtlozinka.Focus();
        }

        private void Switch_Toggled(object sender, ToggledEventArgs e)
        {

        }

        private void txtkorisnik_Completed_1(object sender, EventArgs e)
        {

        }

        private void chkspasi_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {

        }

        /// <summary>
        /// Opens the forgotten-password page on top of this one in the navigation stack.
        /// </summary>
        private async void btnzaboravljenalozinka_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ZaboravljenaLozika());
        }

        /// <summary>
        /// Opens the same registration page that the fixed admin code opens.
        /// </summary>
        private async void btnregistracija_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Registracija());
        }
    }
}
