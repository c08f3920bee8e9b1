/*
 * Lets the user pick an active incoming-goods entry from a list, enter a document number and an
 * optional customs number, and create a receipt header on SQL Server through a stored procedure.
 * Selecting a row copies its document, order and partner values into page fields. The toolbar
 * handler needs a selection and non-blank document text. It then opens a TCP connection, runs the
 * procedure and, on success, stores its outputs in ParametriTMP before opening UlaziStavke.
 */
using System;
using LoyaltyCard.Klase;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LoyaltyCard.Dijeljeni;
using Acr.UserDialogs;
using System.Data;
using System.Data.SqlClient;
using LoyaltyCard.Model;
using System.Net.Sockets;

namespace LoyaltyCard.Ulazi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UlazOdDobavljaca : ContentPage
    {
        /// <summary>
        /// Set to true by a selection and never reset here, so after one pick the toolbar check
        /// passes using the last selected row's values.
        /// </summary>
        public bool selektovan = false;
        public string BrDok;
        public string BrNar;
        public string SifPart;
        public string NazPart;
        int uredno = 1;
        public UlazOdDobavljaca()
        {
            InitializeComponent();

        }
        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // AktivniUlazi is async void and not awaited, so the focus call runs before the
                // list has finished loading.
                AktivniUlazi();
                txtdokument.Focus();

            }
            catch (Exception ex)
            {
                throw;
            }
        }
        protected async void AktivniUlazi()
        {
            aa.ItemsSource = await UlaziHelper.GetAktivni();
            
        }

        private async void aa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // An empty selection makes the index throw, and a non-UlaziModel item leaves gpr
                // null so the next line throws; both end in the alert below.
                var gpr = e.CurrentSelection[0] as UlaziModel;
                BrDok = gpr.BrDok;
                BrNar = gpr.BrNar;
                SifPart = gpr.SifPart;
                NazPart = gpr.NazPart;

                selektovan = true;
            }
            catch (Exception ex)
            {
                DisplayAlert("Greška",ex.ToString(),"OK");
            }
        }

        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Both a selected row and a non-blank document text are required; otherwise only the
            // "document field is required" alert is shown.
            if (selektovan == true && !string.IsNullOrWhiteSpace(txtdokument.Text))
            {
                ParametriTMP.BrojDokumenta = BrDok;
                ParametriTMP.BrojNarudzbe = BrNar;

                ParametriTMP.NazivPartnera = SifPart;
                ParametriTMP.NazivPartnera = NazPart;
                {
                    // The TcpClient constructor connects to ParametriTMP.IpAdresa on the converted
                    // port, so an unreachable host or a non-numeric port throws here and the catch
                    // shows it before any SQL runs.
                    try
                    {
                        using TcpClient client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));

                        using SqlConnection Sqlkonekcija = Konekcije.getSqlServer_Konektor();
                        Sqlkonekcija.Open();
                        SqlCommand cmd = new SqlCommand("sp_AND_Add_UlazZaglavlje", Sqlkonekcija);
                        cmd.CommandType = CommandType.StoredProcedure;

                        cmd.Parameters.Add("@BrojNarudzbe", SqlDbType.NVarChar, 150).Value = BrNar;
                        // Null user, note and customs values are sent as empty strings, and the
                        // device serial is always sent empty.
                        cmd.Parameters.Add("@Korisnik", SqlDbType.NVarChar, 150).Value = ParametriTMP.Korisnik == null ? "" : ParametriTMP.Korisnik;
                        cmd.Parameters.Add("@Komitent", SqlDbType.NVarChar, 150).Value = SifPart;
                        cmd.Parameters.Add("@Napomena", SqlDbType.NVarChar, 250).Value = ParametriTMP.Napomena == null ? "" : ParametriTMP.Napomena;
                        cmd.Parameters.Add("@SNUredjaja", SqlDbType.NVarChar, 150).Value = "";
                        cmd.Parameters.Add("@Skladiste", SqlDbType.NVarChar, 150).Value = ParametriTMP.SkladisteId;
                        cmd.Parameters.Add("@PoDokumentu", SqlDbType.NVarChar, 150).Value = txtdokument.Text;
                        cmd.Parameters.Add("@CarinskiBroj", SqlDbType.NVarChar, 150).Value = txtcarinskibroj.Text == null ? "" : txtcarinskibroj.Text;

                        // These four output parameters are read only after ExecuteNonQuery
                        // returns.
                        SqlParameter Poruka = cmd.Parameters.Add("@Poruka", SqlDbType.NVarChar, 255);
                        Poruka.Direction = ParameterDirection.Output;
                        SqlParameter RampaId = cmd.Parameters.Add("@RampaId", SqlDbType.Int);
                        RampaId.Direction = ParameterDirection.Output;
                        SqlParameter BrDokNovi = cmd.Parameters.Add("@BrDokNovi", SqlDbType.NVarChar, 255);
                        BrDokNovi.Direction = ParameterDirection.Output;
                        SqlParameter Informacija = cmd.Parameters.Add("@Informacija", SqlDbType.Int);
                        Informacija.Direction = ParameterDirection.Output;

                        cmd.ExecuteNonQuery();
                        uredno = Convert.ToInt32(Informacija.Value);

                        // A non-zero Informacija is an error whose text comes back in Poruka. With
                        // zero, the page navigates only if Poruka is non-empty. For example,
                        // Informacija 0 with an empty Poruka leaves the page as it is and shows no
                        // alert.
                        if (Convert.ToInt32(Informacija.Value) != 0)
                        {
                            await DisplayAlert("Greška!", Poruka.Value.ToString(), "Ok");
                        } else
                        {
                            if (Poruka.Value.ToString()!="")
                            {
                                // The new document number and ramp id are saved in ParametriTMP
                                // and the inputs are cleared before UlaziStavke is pushed.
                                ParametriTMP.BrojTmpDokumenta = BrDokNovi.Value.ToString();
                                ParametriTMP.Rampa = RampaId.Value.ToString();
                                txtcarinskibroj.Text = "";
                                txtdokument.Text = "";
                                await this.Navigation.PushAsync(new UlaziStavke());
                            }

                        }

                        client.Close();



                    }
                    catch (Exception ex)
                    {
                        await DisplayAlert("Greška!", ex.ToString(), "Ok");
                    }
                }
            }
            else
            {
                await DisplayAlert("Greška!", "Polje dokument je obavezno.", "ok");
            }
        }

        private void ToolbarItem_Clicked_1(object sender, EventArgs e)
        {

        }
        private async void btnnapomena_Clicked(object sender, EventArgs e)
        {
            // The header's note parameter is read from ParametriTMP.Napomena when the toolbar item
            // is clicked.
            await this.Navigation.PushAsync(new Napomena());
        }
    }
}
