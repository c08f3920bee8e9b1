/*
 * Shows the signed-in user's loyalty card page: the current points and KM balance, the user's
 * details and the app version. The balance comes from the sp_GetStanje stored procedure, queried
 * with the card number held in ParametriTMP; the personal fields are copied from ParametriTMP as
 * well. Both are loaded in the constructor and again every time the page appears. Buttons go back,
 * log out after a confirmation, or open the Upgrade page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using LoyaltyCard.Klase;
using LoyaltyCard.Model;
using LoyaltyCard.Sistem;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific.AppCompat;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using static Xamarin.Essentials.Permissions;

namespace LoyaltyCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Profil : ContentPage
    {
        /// <summary>
        /// Fills the page right away. The version text here includes the build string, but
        /// OnAppearing later replaces it with the version alone.
        /// </summary>
        public Profil()
        {
            InitializeComponent();

            napunistanje(ParametriTMP.BrojKartice);
            napunipodatakeokorisniku();

            txtverzija.Text = ("Verzija aplikacije: " + AppInfo.Version + "/" + AppInfo.BuildString).ToString();
        }
        protected override async void OnAppearing()
        {
            try {

                
                base.OnAppearing();


                 // Reloading each time the page appears means the balance is queried again when
                 // the user comes back from another page.
                 napunistanje(ParametriTMP.BrojKartice);
                napunipodatakeokorisniku();

                txtverzija.Text = ("Verzija aplikacije: " + AppInfo.Version).ToString();


            } catch(Exception) {
                // A bare throw passes the exception on with its original stack trace.
                throw;
            }

        }
        /// <summary>
        /// Shows a loading dialog and pauses 300 ms before the database work. It then returns one
        /// StanjeModel per result row. Any exception hides the dialog and returns null instead of a
        /// list.
        /// </summary>
        public async Task<List<StanjeModel>> napunistanje(string brkart) {
            try {

                   UserDialogs.Instance.ShowLoading("Prikupljam podatke.\nMolim pričekajte.");
                await   Task.Delay(300);

                using System.Data.SqlClient.SqlConnection konekcija = Konekcije.getSqlServer_Konektor();
                if (konekcija.State == System.Data.ConnectionState.Closed)
                    konekcija.Open();

                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("sp_GetStanje", konekcija);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@BrojKartice", brkart);
                // Tip is always 1 here.
                cmd.Parameters.AddWithValue("@Tip", 1);
                System.Data.DataTable dataTable = new System.Data.DataTable();
                System.Data.SqlClient.SqlDataAdapter dataAdapter = new System.Data.SqlClient.SqlDataAdapter(cmd);
                dataAdapter.Fill(dataTable);


                List<StanjeModel> lista = new List<StanjeModel>();
                // When there are no rows, a zero-balance entry is added so the labels still show
                // "0" and "0.00", and a successful result is never an empty list.
                if(dataTable.Rows.Count == 0) {

                    StanjeModel ugst = new StanjeModel();
                    ugst.Kartica = ParametriTMP.BrojKartice;
                    ugst.SkupljeniBodovi ="0";
                    ugst.IznosSkupljeni = "0.00";
                    lblstanjebodova.Text = "Stanje bodova: " + 0;
                    lblstanjekm.Text = "Stanje KM: 0.00";
                    lista.Add(ugst);
                }

                foreach(System.Data.DataRow dr in dataTable.Rows) {
                    StanjeModel ugst = new StanjeModel();
                    ugst.Kartica = dr["Kartica"].ToString();
                    ugst.SkupljeniBodovi = dr["BrojBodova"].ToString();
                    ugst.IznosSkupljeni = dr["KM"].ToString();

                    // The labels are overwritten on each row, so the last row wins. For example,
                    // with rows of 10 and 25 points the label reads "Stanje bodova: 25".
                    lblstanjebodova.Text = "Stanje bodova: " + dr["BrojBodova"].ToString();
                    lblstanjekm.Text = "Stanje KM: " + dr["KM"].ToString();

                    lista.Add(ugst);

                }
                 UserDialogs.Instance.HideLoading();

                return lista;

            } catch(Exception) {
                UserDialogs.Instance.HideLoading();
                return null;
            }

        }
        /// <summary>
        /// Copies the cached user values into the text fields and adds the "Broj kartice: " prefix
        /// to the card number.
        /// </summary>
        private void napunipodatakeokorisniku() {

            string imeiprezime = ParametriTMP.ImeiPrezime;
            string adresa = ParametriTMP.Adresa;
            string grad = ParametriTMP.Grad;
            string telefon = ParametriTMP.Telefon;
            string email = ParametriTMP.Email;
            string brojkarticeKorisnika = ParametriTMP.BrojKartice;

            txtimeprezime.Text = imeiprezime;
            txtadresa.Text = adresa;
            txtgrad.Text = grad;
            txttelefon.Text = telefon;
            txtemail.Text = email;
            txtbrkartice.Text = "Broj kartice: " + brojkarticeKorisnika;

        }

        private async void btnstanje_Clicked(object sender, EventArgs e) {
            // Sets BrojTmpDokumenta to "aaa" before returning to the previous page.
            ParametriTMP.BrojTmpDokumenta = "aaa";

            await Navigation.PopAsync();
        }
        private async void btnodjavise_Clicked(object sender, EventArgs e) {
            try {
                // The confirmation runs on the main thread. The stored login is deleted only on
                // the "Da" answer.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var _odgovor = await DisplayAlert("Pitanje", "Želite li se želite odjaviti iz aplikacije ?", "Da", "Ne");

                    if(_odgovor == true) {
                        ObrisiLogin();
                    }

                });
            } catch(Exception GreskaKod009) { await DisplayAlert("Greška.", GreskaKod009.Message.ToString(), "OK");  }

        }

       /// <summary>
       /// Deletes the saved tbl_Login data and then asks the current process to close its main
       /// window. A failure in either step is shown in an alert.
       /// </summary>
       private async void ObrisiLogin() {
            try {
                await App.MyDB.DeleteLogin<tbl_Login>();

                System.Diagnostics.Process.GetCurrentProcess().CloseMainWindow();
            }
            catch (Exception exkk) {
               await DisplayAlert("Greška", exkk.Message.ToString(), "Zatvori");

            }
        }

        private async void btnupdate_Clicked(object sender, EventArgs e)  {

            // Pushes a new Upgrade page onto the navigation stack.
            await Navigation.PushAsync(new Upgrade());

        }
    }


}
