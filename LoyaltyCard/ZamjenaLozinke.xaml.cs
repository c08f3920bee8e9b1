/*
 * Changes the password of the user passed to the page. Once both entries match, are at least four
 * characters long and the user confirms, it opens a TCP connection to the configured address and
 * port. It then calls a stored procedure with the user and the result of Klase.Funkcije.Encrypt on
 * the new text. The procedure's output code and message decide which alert appears and whether the
 * page closes.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using System.Net.Sockets;
using System.Data;
using System.Data.SqlClient;
using Acr.UserDialogs;

namespace LoyaltyCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ZamjenaLozinke : ContentPage
    {
        string korisnik;
        public ZamjenaLozinke (string kor)
		{
			InitializeComponent ();
            korisnik = kor;
		}
        int uredno = 1;
        async void btnLogin_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Both fields must hold the same text of length four or more, so "abc" typed twice
                // fails here. A null text passes the equality but throws on Length, which the
                // outer handler catches.
                if (txtlozinka.Text == txtpotvrdalozinke.Text && txtlozinka.Text.Length>=4)
                {
                    if (await DisplayAlert("Upit !", "Jeste li sigurni da želite promijeniti šifru ?", "DA", "NE"))
                    {
                        try
                        {
                            UserDialogs.Instance.ShowLoading("Šaljem podatke na server.\nMolim pričekajte.");

                            // Yields to the UI thread so the loading dialog can render before the
                            // synchronous connection and query calls block it.
                            await Task.Delay(300);

                            using TcpClient tcp_client = new TcpClient(Klase.ParametriTMP.IpAdresa, Convert.ToInt32(Klase.ParametriTMP.Port));

                            using SqlConnection conn = Klase.Konekcije.getSqlServer_Konektor();
                            // If the TCP connection above cannot be made, its constructor throws
                            // and the inner handler hides the loader and shows the exception, so
                            // the SQL connection is only opened after it succeeds.
                            conn.Open();

                            SqlCommand cmd = new SqlCommand("sp_SetPromjenaLozinke", conn);
                            cmd.CommandType = System.Data.CommandType.StoredProcedure;
                            cmd.Parameters.Add("@Korisnik", SqlDbType.NVarChar, 150).Value = korisnik; 
                            cmd.Parameters.Add("@NovaLozinka", SqlDbType.NVarChar, 150).Value = Klase.Funkcije.Encrypt(txtlozinka.Text);
                            // Both outputs are read after ExecuteNonQuery: @Informacija as a
                            // status code and @Poruka as the text shown to the user.
                            SqlParameter Poruka = cmd.Parameters.Add("@Poruka", SqlDbType.NVarChar, 255);
                            Poruka.Direction = ParameterDirection.Output;
                            SqlParameter Informacija = cmd.Parameters.Add("@Informacija", SqlDbType.Int);
                            Informacija.Direction = ParameterDirection.Output; 
                            cmd.ExecuteNonQuery();

                            uredno = Convert.ToInt32(Informacija.Value);

                            // Any nonzero code, such as 1, shows the procedure's message as an
                            // error and keeps the page open; zero counts as success.
                            if (Convert.ToInt32(Informacija.Value)!=0)
                            {
                                UserDialogs.Instance.HideLoading();
                                await DisplayAlert("Greška!", Poruka.Value.ToString(), "Ok");
                            }else
                            {
                                UserDialogs.Instance.HideLoading();
                                // On success with an empty message nothing is shown and the page
                                // stays open; a non-empty message is shown and then the page
                                // closes.
                                if (Poruka.Value.ToString()!="")
                                {
                                     await DisplayAlert("Info...", Poruka.Value.ToString(), "Ok");
                                     // Both exit paths set this shared value before popping the
                                     // page.
                                     Klase.ParametriTMP.BrojTmpDokumenta = "aaa";
                                     await Navigation.PopAsync();
                                }
                            }

                            tcp_client.Close();
                        }
                        catch (Exception ex)
                        {
                            UserDialogs.Instance.HideLoading();
                            await DisplayAlert("Greška!", ex.ToString(), "Ok");
                        }
                    }
                }else
                {
                    UserDialogs.Instance.HideLoading();
                    await DisplayAlert("Greška!", "Šifre se ne poklapaju ili šifra nema dovoljno karaktera.", "Ok");
                    txtlozinka.Focus();
                }

                
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }

        /// <summary>
        /// Leaves the page without changing the password, setting the same shared value as a
        /// successful change.
        /// </summary>
        private async void btnregistracija_Clicked(object sender, EventArgs e)
        {
            Klase.ParametriTMP.BrojTmpDokumenta = "aaa";
            await Navigation.PopAsync();
        }
    }
}
