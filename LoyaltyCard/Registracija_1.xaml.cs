/*
 * Drives a loyalty-card registration form that collects the user's details, an email or JMBG, a
 * password entered twice, a security question with its answer and a consent checkbox. Every text
 * or selection change calls ValidateForm, which recomputes whether the register button is enabled
 * and paints each field's error state. On submit the handler checks that the two passwords match
 * and asks for confirmation. It then opens a TCP connection to the ParametriTMP endpoint and runs
 * sp_RegistracijaKorisnika with the encrypted password. A zero status goes on to Login. The
 * question list shown comes from a fixed list set in the constructor, while LoadData and
 * napunipitanja read the same questions from sp_GetSigurnosnaPitanja.
 */
using Acr.UserDialogs;
using DevExpress.XamarinForms.Editors;
using LoyaltyCard.Klase;
using LoyaltyCard.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Registracija_1 : ContentPage
    {
        /// <summary>
        /// LoadData calls Add on this collection directly, so it must be assigned before LoadData
        /// runs.
        /// </summary>
        public ObservableCollection<SigurnosnaPitanjaModel> Pitanja { get; set; }
        private Regex EmailRegex = new Regex("^([\\w\\.\\-]+)@([\\w\\-]+)((\\.(\\w){2,3})+)$");

        int uredno = 1;
        public Registracija_1()
        {
            InitializeComponent();
            // The page binds to this fixed list of six questions with Ids 1–6. Whatever the
            // question picker exposes as SelectedValue is what registration later sends as
            // @PitanjeId.
            this.BindingContext = new List<SigurnosnaPitanjaModel>
            {
                new SigurnosnaPitanjaModel {Pitanje="Kako se zvao vaš prvi kućni ljubimac?", Id=1},
                new SigurnosnaPitanjaModel {Pitanje="Koje je bilo ime vašeg prvog učitelja/učiteljice?", Id=2},
                new SigurnosnaPitanjaModel {Pitanje="Kako se zvala vaša omiljena igračka iz detinjstva?", Id=3},
                new SigurnosnaPitanjaModel {Pitanje="Kako se zove vaš prvi najbolji prijatelj?", Id=4},
                new SigurnosnaPitanjaModel {Pitanje="Koji je bio prvi koncert na kojem ste bili?", Id=5},
                new SigurnosnaPitanjaModel {Pitanje="Koje je bilo prvo vozilo koje ste vozili?", Id=6},
            };

        }
        /// <summary>
        /// Runs synchronously despite being async void, because it contains no await. Rows are
        /// appended one by one, so if int.Parse throws on a non-numeric Id, the rows read before it
        /// stay in Pitanja and the exception is swallowed.
        /// </summary>
        async void LoadData()
        {
            try
            {
                // The using block disposes the connection when the block ends, whether normally or
                // through an exception.
                using (var conn = Konekcije.getSqlServer_Konektor())
                {
                    conn.Open();
                    SqlCommand command = new SqlCommand("sp_GetSigurnosnaPitanja", conn);
                    command.CommandType = CommandType.StoredProcedure;
                    SqlDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        this.Pitanja.Add(new SigurnosnaPitanjaModel()
                        {
                            Pitanje = reader["Pitanje"].ToString(),
                            Id = int.Parse(reader["Id"].ToString())
                        });
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Returns the questions as a fresh list, which is empty when the procedure yields no rows.
        /// On any exception it returns null, so callers must distinguish null from empty. The
        /// loading overlay is hidden on both the success and the failure path.
        /// </summary>
        public async Task<List<SigurnosnaPitanjaModel>> napunipitanja()
        {
            try
            {

                UserDialogs.Instance.ShowLoading("Prikupljam podatke.\nMolim pričekajte.", MaskType.Black);
                // The database calls that follow are synchronous, so this short pause lets the
                // loading overlay render before they start.
                await Task.Delay(300);

                using SqlConnection sqlCon = Konekcije.getSqlServer_Konektor();

                // Open is called only when the connection is closed, because calling Open on an
                // already open SqlConnection throws InvalidOperationException.
                if (sqlCon.State == ConnectionState.Closed)
                    sqlCon.Open();

                SqlCommand sqlCmd = new SqlCommand("sp_GetSigurnosnaPitanja", sqlCon);
                sqlCmd.CommandType = CommandType.StoredProcedure;

                DataTable dataTableCmd = new DataTable();
                SqlDataAdapter sqlAdapCmd = new SqlDataAdapter(sqlCmd);
                // Fill reads the whole result set into memory at once. Since the connection is
                // already open, the adapter leaves it open and the using statement closes it.
                sqlAdapCmd.Fill(dataTableCmd);
                List<SigurnosnaPitanjaModel> pitanja = new List<SigurnosnaPitanjaModel>();
                foreach (DataRow dr in dataTableCmd.Rows)
                {
                    SigurnosnaPitanjaModel pitanjemodel = new SigurnosnaPitanjaModel();

                    // The Id goes through its string form, so a DBNull or non-numeric value throws
                    // FormatException. The catch block then turns that into a null result.
                    pitanjemodel.Id = Convert.ToInt32(dr["Id"].ToString());
                    pitanjemodel.Pitanje = dr["Pitanje"].ToString();
                    pitanja.Add(pitanjemodel);
                }

                UserDialogs.Instance.HideLoading();

                int resultrow = dataTableCmd.Rows.Count;
                return pitanja;

            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                return null;
            }
        }
        /// <summary>
        /// Runs every time the page becomes visible, including when the user navigates back to it,
        /// so the name field regains focus each time.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            txtkorisnik.Focus();

        }
        /// <summary>
        /// The blank check comes first because Regex.IsMatch throws on a null input. For a
        /// non-blank string the result is exactly the EmailRegex match.
        /// </summary>
        public bool ValidateEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
            {
                return false;
            }
            return EmailRegex.IsMatch(email);
        }

        private void CloseAlert_Clicked(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Pushes Login on top of this page, which stays on the navigation stack beneath it.
        /// </summary>
        private async void btnlogin_Clicked(object sender, EventArgs e)
        {
            await this.Navigation.PushAsync(new Login());
        }

        /// <summary>
        /// Runs the whole submit flow in one handler. Mismatched passwords show an error and
        /// refocus the password field. Answering "NE" to the confirmation does nothing. Otherwise
        /// the record is sent to the server. Any exception raised outside the inner try, for
        /// example by the confirmation dialog, is caught and ignored by the outer catch.
        /// </summary>
        private async void btnregistracija_Clicked(object sender, EventArgs e)
        {

            try
            {
                // An exact, case-sensitive comparison. ValidateForm only checks the length of each
                // password, so matching is enforced here and nowhere else.
                if (txtlozinka.Text == txtpotvrdalozinke.Text)
                {
                    bool answer = await this.DisplayAlert("Upit !", "Želite li se registrovati ?", "DA", "NE");
                    if (answer == true)
                    {
                        try
                        {
                            UserDialogs.Instance.ShowLoading("Šaljem podatke na server.\nMolim pričekajte.", MaskType.Black);
                            await Task.Delay(300);

                            // The TcpClient constructor connects synchronously to
                            // ParametriTMP.IpAdresa on the port parsed from ParametriTMP.Port. If
                            // the host is unreachable or the port text is not numeric, it throws
                            // before any SQL runs, and the inner catch shows the exception.
                            using (TcpClient client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port)))
                            {
                                using (SqlConnection conn = Konekcije.getSqlServer_Konektor())
                                {
                                    conn.Open();
                                    SqlCommand command = new SqlCommand("sp_RegistracijaKorisnika", conn);
                                    command.CommandType = CommandType.StoredProcedure;
                                    command.Parameters.Add("@ImeIPrezime", SqlDbType.NVarChar, 150).Value = txtkorisnik.Text;
                                    command.Parameters.Add("@Adresa", SqlDbType.NVarChar, 150).Value = txtadresa.Text;
                                    command.Parameters.Add("@Grad", SqlDbType.NVarChar, 150).Value = txtgrad.Text;
                                    command.Parameters.Add("@Telefon", SqlDbType.NVarChar, 150).Value = txttelefon.Text;
                                    // Both branches yield the same value as the field's text. A
                                    // null Text leaves Value null, which ADO.NET treats as an
                                    // omitted parameter rather than SQL NULL.
                                    command.Parameters.Add("@Email", SqlDbType.NVarChar, 150).Value = txtemail.Text == "" ? "" : txtemail.Text;
                                    // Only the output of Funkcije.Encrypt is passed to the
                                    // procedure; the password as typed never goes into a
                                    // parameter.
                                    command.Parameters.Add("@Lozinka", SqlDbType.NVarChar, 150).Value = Funkcije.Encrypt(txtlozinka.Text);
                                    // The picker's SelectedValue object is passed as-is in a
                                    // parameter declared NVarChar(150).
                                    command.Parameters.Add("@PitanjeId", SqlDbType.NVarChar, 150).Value = cbopitanje.SelectedValue;
                                    command.Parameters.Add("@Odgovor", SqlDbType.NVarChar, 150).Value = txtodgovor.Text;
                                    command.Parameters.Add("@Jmbg", SqlDbType.NVarChar, 150).Value = txtjmbg.Text == "" ? "" : txtjmbg.Text;
                                    // Output string parameters need an explicit size, here 255, to
                                    // receive the procedure's message. @Informacija, added next,
                                    // carries the integer status.
                                    var sqlparametar = command.Parameters.Add("@Poruka", SqlDbType.NVarChar, 255);
                                    sqlparametar.Direction = ParameterDirection.Output;
                                    var sqlparametar1 = command.Parameters.Add("@Informacija", SqlDbType.Int);
                                    sqlparametar1.Direction = ParameterDirection.Output;
                                    command.ExecuteNonQuery();

                                    // If the procedure leaves @Informacija as DBNull,
                                    // Convert.ToInt32 throws InvalidCastException. The inner catch
                                    // then reports it as an error.
                                    uredno = Convert.ToInt32(sqlparametar1.Value);
                                    // A non-zero status means the procedure rejected the
                                    // registration: its @Poruka text is shown and the user stays
                                    // on the page. Returning from inside the using blocks still
                                    // disposes the SQL connection and the TcpClient.
                                    if (Convert.ToInt32(sqlparametar1.Value) != 0)
                                    {
                                        UserDialogs.Instance.HideLoading();
                                        // The alert is not awaited, so the handler returns while
                                        // the dialog is still open.
                                        _ = this.DisplayAlert("Greška!", sqlparametar.Value.ToString(), "Ok");
                                        return;
                                    }
                                    else
                                    {
                                        if (sqlparametar.Value.ToString() != "")
                                        {
                                            // A success message is shown only when the procedure
                                            // returned non-empty text. Because it is not awaited,
                                            // navigation to Login starts while the dialog is up.
                                            _ = this.DisplayAlert("Info...", sqlparametar.Value.ToString(), "Ok");

                                        }
                                        UserDialogs.Instance.HideLoading();

                                        await this.Navigation.PushAsync(new Login());
                                    }
                                    // Reached only after the success path; the enclosing using
                                    // disposes the client on every path anyway.
                                    client.Close();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            UserDialogs.Instance.HideLoading();
                            // ex.ToString() shows the exception type, message and stack trace to
                            // the user.
                            _ = this.DisplayAlert("Greška!", ex.ToString(), "Ok");
                        }
                    }
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    _ = this.DisplayAlert("Greška!", "Lozinke se ne poklapaju.", "Ok");
                    // Focus goes back to the first password field so the user can retype both.
                    txtlozinka.Focus();
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Called by every change handler, so it must stay cheap and fully recompute the state from
        /// the current field values. First it sets the button's enabled state, then it updates each
        /// control's visual error state on its own.
        /// </summary>
        private void ValidateForm()
        {
            // Enabled only when all of these hold: the answer is non-blank; either a valid email
            // or any non-blank JMBG is given; a question is selected; name, password and
            // confirmation are at least 4 characters; and consent is checked. For example, an
            // invalid email "x" together with JMBG "123" still passes the email-or-JMBG test,
            // while both blank fails it. Lengths count spaces, so "ab  " is 4 characters long.
            btnregistracija.IsEnabled = !string.IsNullOrWhiteSpace(txtodgovor.Text)
                                     && ((!string.IsNullOrWhiteSpace(txtemail.Text) && ValidateEmail(txtemail.Text)) || !string.IsNullOrWhiteSpace(txtjmbg.Text))
                                     && cbopitanje.SelectedIndex != -1
                                     && (!string.IsNullOrWhiteSpace(txtlozinka.Text) && txtlozinka.Text.Length >= 4)
                                     && (!string.IsNullOrWhiteSpace(txtkorisnik.Text) && txtkorisnik.Text.Length >= 4)
                                     && (!string.IsNullOrWhiteSpace(txtpotvrdalozinke.Text) && txtpotvrdalozinke.Text.Length >= 4)
                                     && chksaglasnost.IsChecked == true;

            // Each field follows the same pattern: red border and message on failure, otherwise a
            // reset to the neutral #79747E colour with the error cleared. The reset matters
            // because an error set on an earlier keystroke would otherwise stay visible.
            if (string.IsNullOrWhiteSpace(txtkorisnik.Text))
            {
                txtkorisnik.BorderColor = Color.Red;
                txtkorisnik.ErrorColor = Color.Red;
                txtkorisnik.ErrorText = "Ime i prezime je obavezno polje!";
                txtkorisnik.HasError = true;
            }
            else if (txtkorisnik.Text.Length < 4)
            {
                txtkorisnik.BorderColor = Color.Red;
                txtkorisnik.ErrorColor = Color.Red;
                txtkorisnik.ErrorText = "Ime i prezime mora imati minimalno 4 karaktera.";
                txtkorisnik.HasError = true;
            }
            else { txtkorisnik.BorderColor = Color.FromHex("#79747E"); txtkorisnik.ErrorColor = Color.FromHex("#79747E"); txtkorisnik.ErrorText = ""; txtkorisnik.HasError = false; }

            if (string.IsNullOrWhiteSpace(txtodgovor.Text))
            {
                txtodgovor.BorderColor = Color.Red;
                txtodgovor.ErrorColor = Color.Red;
                txtodgovor.ErrorText = "Odgovor je obavezno polje!";
                txtodgovor.HasError = true;
            }
            else if (txtodgovor.Text.Length < 3)
            {
                txtodgovor.BorderColor = Color.Red;
                txtodgovor.ErrorColor = Color.Red;
                txtodgovor.ErrorText = "Odgovor mora imati minimalno 3 karaktera!";
                txtodgovor.HasError = true;
            }
            else { txtodgovor.BorderColor = Color.FromHex("#79747E"); txtodgovor.ErrorColor = Color.FromHex("#79747E"); txtodgovor.ErrorText = ""; txtodgovor.HasError = false; }


            //EmailJmbg
            if (string.IsNullOrWhiteSpace(txtemail.Text) && string.IsNullOrWhiteSpace(txtjmbg.Text))
            {
                // Email is marked as required only when both email and JMBG are blank. A non-blank
                // email that fails ValidateEmail gets the "not valid" message instead.
                txtemail.BorderColor = Color.Red;
                txtemail.ErrorColor = Color.Red;
                txtemail.ErrorText = "Email je obavezno polje!";
                txtemail.HasError = true;
            }
            else if (!string.IsNullOrWhiteSpace(txtemail.Text) && !ValidateEmail(txtemail.Text))
            {
                txtemail.BorderColor = Color.Red;
                txtemail.ErrorColor = Color.Red;
                txtemail.ErrorText = "Email nije validan!";
                txtemail.HasError = true;
            }
            else { txtemail.BorderColor = Color.FromHex("#79747E"); txtemail.ErrorColor = Color.FromHex("#79747E"); txtemail.ErrorText = ""; txtemail.HasError = false; }



            // Uses the same both-blank condition as email, so filling either field clears the
            // required error on both; the JMBG content itself is not format-checked.
            if (string.IsNullOrWhiteSpace(txtjmbg.Text) && string.IsNullOrWhiteSpace(txtemail.Text))
            {
                txtjmbg.BorderColor = Color.Red;
                txtjmbg.ErrorColor = Color.Red;
                txtjmbg.ErrorText = "JMBG je obavezno polje!";
                txtjmbg.HasError = true;
            }
            else { txtjmbg.BorderColor = Color.FromHex("#79747E"); txtjmbg.ErrorColor = Color.FromHex("#79747E"); txtjmbg.ErrorText = ""; txtjmbg.HasError = false; }



            //Pitanje
            if (cbopitanje.SelectedIndex == -1)
            {
                // SelectedIndex −1 means no question has been picked yet.
                cbopitanje.BorderColor = Color.Red;
                cbopitanje.ErrorColor = Color.Red;
                cbopitanje.ErrorText = "Pitanje je obavezno polje!";
                cbopitanje.HasError = true;
            }
            else { cbopitanje.BorderColor = Color.FromHex("#79747E"); cbopitanje.ErrorColor = Color.FromHex("#79747E"); cbopitanje.ErrorText = ""; cbopitanje.HasError = false; }


            if (string.IsNullOrWhiteSpace(txtlozinka.Text))
            {

                txtlozinka.BorderColor = Color.Red;
                txtlozinka.ErrorColor = Color.Red;
                txtlozinka.ErrorText = "Lozinka je obavezno polje!";
                txtlozinka.HasError = true;
            }
            else if (txtlozinka.Text.Length < 4)
            {

                txtlozinka.BorderColor = Color.Red;
                txtlozinka.ErrorColor = Color.Red;
                txtlozinka.ErrorText = "Lozinka mora imati minimalno 4 karaktera.";
                txtlozinka.HasError = true;
            }
            else { txtlozinka.BorderColor = Color.FromHex("#79747E"); txtlozinka.ErrorColor = Color.FromHex("#79747E"); txtlozinka.ErrorText = ""; txtlozinka.HasError = false; }


            if (string.IsNullOrWhiteSpace(txtpotvrdalozinke.Text))
            {

                txtpotvrdalozinke.BorderColor = Color.Red;
                txtpotvrdalozinke.ErrorColor = Color.Red;
                txtpotvrdalozinke.ErrorText = "Lozinka je obavezno polje!";
                txtpotvrdalozinke.HasError = true;
            }
            else if (txtpotvrdalozinke.Text.Length < 4)
            {

                txtpotvrdalozinke.BorderColor = Color.Red;
                txtpotvrdalozinke.ErrorColor = Color.Red;
                txtpotvrdalozinke.ErrorText = "Lozinka mora imati minimalno 4 karaktera.";
                txtpotvrdalozinke.HasError = true;
            }
            else { txtpotvrdalozinke.BorderColor = Color.FromHex("#79747E"); txtpotvrdalozinke.ErrorColor = Color.FromHex("#79747E"); txtpotvrdalozinke.ErrorText = ""; txtpotvrdalozinke.HasError = false; }



            // The consent checkbox has no error text; only its box and label colours change.
            if (chksaglasnost.IsChecked == false) { chksaglasnost.CheckBoxColor = Color.Red; chksaglasnost.LabelColor = Color.Red; }
            else { chksaglasnost.CheckBoxColor = Color.FromHex("#79747E"); chksaglasnost.LabelColor = Color.FromHex("#79747E"); }
        }

        private void txtkorisnik_TextChanged(object sender, EventArgs e)
        {
            ValidateForm();
        }

        private void txtjmbg_TextChanged(object sender, EventArgs e)
        {
            ValidateForm();
        }

        private void txtemail_TextChanged(object sender, EventArgs e)
        {
            ValidateForm();
        }

        private void txtlozinka_TextChanged(object sender, EventArgs e)
        {
            ValidateForm();
        }

        private void txtpotvrdalozinke_TextChanged(object sender, EventArgs e)
        {
            ValidateForm();
        }

        private void txtodgovor_TextChanged(object sender, EventArgs e)
        {
            ValidateForm();
        }

        /// <summary>
        /// Revalidates first, then sets the picker's text size to 11 when a question is selected
        /// and to 0 when the selection is cleared.
        /// </summary>
        private void cbopitanje_SelectionChanged(object sender, EventArgs e)
        {
            ValidateForm();
            if (cbopitanje.SelectedIndex != -1)
            {
                cbopitanje.TextFontSize = 11;
            }
            else
            {
                cbopitanje.TextFontSize = 0;
            }
        }

        private void chksaglasnost_CheckedChanged(object sender, EventArgs e)
        {
            ValidateForm();
        }

        /// <summary>
        /// Opens the terms-of-use page through Xamarin.Essentials.Launcher, which hands the address
        /// to the device's default handler. The URL is a constant, so the error alert appears only
        /// if it fails the absolute-URI check.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            string url = "https://zenrodor.ba/uslovi-koristenja-loyalty-card/";
              if (Uri.IsWellFormedUriString(url, UriKind.Absolute))
              {
                  await Xamarin.Essentials.Launcher.OpenAsync(new Uri(url));
              }
              else
              {
                  await DisplayAlert("Greška", "Neispravan URL.", "OK");
              }
        }
        public enum AlertType
        {
            Success,
            Error,
            Info,
            Warning
        }
    }


}
