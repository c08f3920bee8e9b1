/*
 * A Xamarin.Forms page where a user who forgot their password identifies themselves by username, a
 * chosen security question and its answer. The server checks these through the stored procedure
 * sp_GetProvjeraKorisnika, and a single matching row opens ZamjenaLozinke with that username. The
 * page's binding context is a fixed list of six questions. OnAppearing reads a static value in
 * ParametriTMP that other pages can set and uses it to close this page.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;


using System.Data;
using System.Data.SqlClient;
using LoyaltyCard.Klase;
using System.Net.Sockets;
using System.Collections.Generic;
using LoyaltyCard.Model;

namespace LoyaltyCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ZaboravljenaLozika : ContentPage
    {
        public ZaboravljenaLozika()
        {
            InitializeComponent();

            // Each question pairs its text with an Id, and the picker's SelectedValue is passed as
            // @PitanjeId.
            this.BindingContext = new List<SigurnosnaPitanjaModel>()
            {
                new SigurnosnaPitanjaModel() { Pitanje = "Kako se zvao vaš prvi kućni ljubimac?", Id = 1},
                new SigurnosnaPitanjaModel() { Pitanje = "Koje je bilo ime vašeg prvog učitelja/učiteljice?", Id = 2},
                new SigurnosnaPitanjaModel() { Pitanje = "Kako se zvala vaša omiljena igračka iz detinjstva?", Id = 3},
                new SigurnosnaPitanjaModel() { Pitanje = "Kako se zove vaš prvi najbolji prijatelj?", Id = 4},
                new SigurnosnaPitanjaModel() { Pitanje = "Koji je bio prvi koncert na kojem ste bili?", Id = 5},
                new SigurnosnaPitanjaModel() { Pitanje = "Koje je bilo prvo vozilo koje ste vozili?", Id = 6}

            };

           
        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // When BrojTmpDokumenta holds this marker, the page pops itself. Clearing the
                // value before popping means a later appearance of this page will not trigger the
                // pop again.
                if (ParametriTMP.BrojTmpDokumenta == "aaa")
                {
                    ParametriTMP.BrojTmpDokumenta = null;
                    await Navigation.PopAsync();

                }
            }
            catch (Exception)
            {

                throw;
            }
        }
        private async void btnLogin_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Entry text can be null before anything is typed, so both null and empty are
                // rejected. SelectedIndex -1 means no question was picked.
                if (txtkorisnik.Text == "" || txtodgovor.Text == "" || txtkorisnik.Text == null || txtodgovor.Text == null || cbopitanje.SelectedIndex == -1)
                {
                    await DisplayAlert("Upozorenje!", "Niste popunili polja!", "Nastavi");
                    return;
                }
                else
                {
                    UserDialogs.Instance.ShowLoading("Provjeravam podatke.\nMolim pričekajte.");
                    await Task.Delay(300);
                    // The TCP connection to IpAdresa and Port opens before any SQL work. If the
                    // host is unreachable, the constructor throws and the catch shows the error.
                    // The client is disposed when the method ends.
                    using var tcpClient = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));


                    using SqlConnection conn = Konekcije.getSqlServer_Konektor();
                    conn.Open();
                    DataTable dt = new DataTable();
                    SqlCommand command = new SqlCommand("sp_GetProvjeraKorisnika", conn);
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.AddWithValue("@Korisnik", txtkorisnik.Text);
                    command.Parameters.AddWithValue("@PitanjeId", cbopitanje.SelectedValue);
                    command.Parameters.AddWithValue("@Odgovor", txtodgovor.Text);
                    SqlDataAdapter adp = new SqlDataAdapter(command);
                    adp.Fill(dt);

                    // Only exactly one row counts as a match, so zero or several rows are
                    // rejected.
                    if (dt.Rows.Count == 1)
                    {
                       
                        // The loading overlay is hidden before navigating so it does not stay over
                        // the next page.
                        UserDialogs.Instance.HideLoading();
                        await Navigation.PushAsync(new ZamjenaLozinke(txtkorisnik.Text));
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        await DisplayAlert("Greška!", "Podaci koje ste unijeli nisu ispravni.\nPokušajte ponovo.", "Ok");
                        this.txtkorisnik.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                // Any failure, whether from the socket, SQL or navigation, hides the loader and
                // shows the full exception text.
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }

        }

        private async void btnregistracija_Clicked(object sender, EventArgs e)
        {
            // Returns to the previous page without checking anything.
            await Navigation.PopAsync();
        }
    }
}
