/*
 * Moves items, identified by serial number, from the chosen location to SKL on a page with two
 * tabs. On the first tab, txtsn_Completed looks up the typed SN through sp_AND_GetMatSn and stores
 * the article id and that SN; btnDodaj_Clicked then sends them with the location id and user to
 * sp_AND_Add_Prenos_skl. Each switch to the second tab reloads the location's items through
 * PrenosHelper.GetStavkeSkl. Selecting a row there sets SelStavka and selektovan, and
 * btnprihvati_Clicked needs both before it asks for confirmation and deletes through
 * sp_AND_DelStavke_Prenos_gcb. The add and delete procedures report back through @Informacija,
 * where nonzero means an error, and @Poruka.
 */
using DevExpress.XamarinForms.Editors;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Net.Sockets;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Prenos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrenosNaSklStavke : TabbedPage
    {
        /// <summary>
        /// Location passed to the constructor; its PsCode goes into the tab title and its Id is
        /// used to load the list and to add items.
        /// </summary>
        LoyaltyCard.Model.BirackaMjesta IzabranoBM;
        /// <summary>
        /// Set to true by aa_SelectionChanged and never reset in this file, so once any row has
        /// been picked the delete button keeps asking for confirmation.
        /// </summary>
        public bool selektovan;
        /// <summary>
        /// Article id from the last lookup that returned exactly one row; a later failed lookup
        /// leaves it unchanged.
        /// </summary>
        int idmat;
        // The serial number idmat was looked up for.
        string snmat;

        /// <summary>
        /// Row last picked in the list; only its Sn is sent to the delete procedure.
        /// </summary>
        LoyaltyCard.Model.PrenosStavkeModel SelStavka;


        int uredno = 1;
        public PrenosNaSklStavke(LoyaltyCard.Model.BirackaMjesta birmj)
        {
            InitializeComponent();

            IzabranoBM = birmj;
        }


        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                // Gives the first tab a title such as "Prenos sa: " followed by the location's
                // PsCode and " na: SKL".
                sklStavke.Title = "Prenos sa: " + IzabranoBM.PsCode + " na: SKL";
                txtsn.Focus();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Children[0] is the SN entry tab and Children[1] is the list tab; the list is reloaded on
        /// every visit to the second tab.
        /// </summary>
        protected override void OnCurrentPageChanged()
        {
            if (this.CurrentPage == Children[0])
            {
                txtsn.Focus();
                SelectedTabColor = Xamarin.Forms.Color.AliceBlue;
            }
            else if (this.CurrentPage == Children[1])
            {
                SelectedTabColor = Xamarin.Forms.Color.AliceBlue;
                // NapuniStavke is async void and is not awaited, so the tab change finishes before
                // the list is filled, and load errors surface only as its own alert.
                NapuniStavke();
            }
            base.OnCurrentPageChanged();
        }

        protected async void NapuniStavke()
        {
            try
            {
                aa.ItemsSource = await Prenos.PrenosHelper.GetStavkeSkl(IzabranoBM.Id);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }

        private async void btnprihvati_Clicked(object sender, EventArgs e)
        {

            // With nothing selected the button does nothing and shows no message.
            if (selektovan == true)
            {

                bool answer = await this.DisplayAlert("Upororenje!", "Da li želite brisati stavku ?", "DA", "NE");
                if (answer == true)
                {
                    try
                    {


                        using TcpClient client = new TcpClient(LoyaltyCard.Klase.ParametriTMP.IpAdresa, Convert.ToInt32(LoyaltyCard.Klase.ParametriTMP.Port));

                        using SqlConnection konekcija = Klase.Konekcije.getSqlServer_Konektor();
                        konekcija.Open();
                        SqlCommand cmd = new SqlCommand("sp_AND_DelStavke_Prenos_gcb", konekcija);
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add("@Sn", SqlDbType.NVarChar, 150).Value = SelStavka.Sn;
                        SqlParameter poruka = cmd.Parameters.Add("@Poruka", SqlDbType.NVarChar, 255);
                        poruka.Direction = ParameterDirection.Output;

                        SqlParameter info = cmd.Parameters.Add("@Informacija", SqlDbType.Int);
                        info.Direction = ParameterDirection.Output;

                        cmd.ExecuteNonQuery();

                        // A nonzero result means the procedure refused the delete and @Poruka
                        // carries the reason.
                        uredno = Convert.ToInt32(info.Value);

                        if (Convert.ToInt32(info.Value) != 0)
                        {
                            await this.DisplayAlert("Greška!", poruka.Value.ToString(), "Ok");
                        }

                        else
                        {
                            // On success, a message is shown only when @Poruka is not empty, and
                            // the list is reloaded either way.
                            if (poruka.Value.ToString() != "")
                            {
                                await this.DisplayAlert("Info...", poruka.Value.ToString(), "Ok");
                            }

                            NapuniStavke();
                        }

                        client.Close();
                    }
                    catch (Exception ex)
                    {
                        await this.DisplayAlert("Greška!", ex.ToString(), "Ok");
                    }
                }
            }
        }

        private async void txtsn_Completed(object sender, EventArgs e)
        {
            try
            {
                // A null SN or one shorter than three characters, for example "12", stops here
                // with "Morate unijeti SN." and no database call.
                if (txtsn.Text != null && txtsn.Text.Length >= 3)
                {
                    using TcpClient client = new TcpClient(LoyaltyCard.Klase.ParametriTMP.IpAdresa, Convert.ToInt32(LoyaltyCard.Klase.ParametriTMP.Port));

                    using SqlConnection konekcija = Klase.Konekcije.getSqlServer_Konektor();
                    konekcija.Open();
                    DataTable dt = new DataTable();
                    SqlCommand cmd = new SqlCommand("sp_AND_GetMatSn", konekcija);
                    cmd.CommandType = CommandType.StoredProcedure;
                    // AddWithValue sends the text with a type inferred from the .NET string.
                    cmd.Parameters.AddWithValue("@SN", txtsn.Text);
                    SqlDataAdapter SqlAdapter = new SqlDataAdapter(cmd);

                    SqlAdapter.Fill(dt);

                    // Only an exact single match is accepted; zero rows or several rows both show
                    // "SN ne postoji." and clear lblnaziv.
                    if (dt.Rows.Count == 1)
                    {
                        // The count check above means this loop body runs exactly once.
                        foreach (DataRow row in dt.Rows)
                        {

                            lblnaziv.Text = Convert.ToString(row["NazivArtikla"]);
                            idmat = Convert.ToInt32(row["ArtilaId"]);
                            // Records which SN idmat belongs to, so that editing the entry after
                            // the lookup makes btnDodaj_Clicked refuse the add.
                            snmat = txtsn.Text;
                        }

                        // Moves focus to the add button so a successful lookup can be confirmed at
                        // once.
                        btnDodaj.Focus();
                    }
                    else
                    {
                        lblnaziv.Text = "";
                        await this.DisplayAlert("Greška!", "SN ne postoji.", "Ok");
                    }
                }

                else
                {
                    await this.DisplayAlert("Greška!", "Morate unijeti SN.", "Ok");
                }
            }

            catch (Exception ex)
            {
                await this.DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }

        private async void btnDodaj_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A label longer than five characters is taken as proof that a lookup succeeded,
                // and the SN must still be the one idmat was looked up for.
                if (lblnaziv.Text.Length > 5 && txtsn.Text == snmat)
                {
                    using TcpClient client = new TcpClient(LoyaltyCard.Klase.ParametriTMP.IpAdresa, Convert.ToInt32(LoyaltyCard.Klase.ParametriTMP.Port));

                    using SqlConnection konekcija = Klase.Konekcije.getSqlServer_Konektor();
                    konekcija.Open();
                    SqlCommand cmd = new SqlCommand("sp_AND_Add_Prenos_skl", konekcija);
                    cmd.CommandType = CommandType.StoredProcedure;
                    // The procedure receives the location id, the looked-up article id, the SN as
                    // currently typed (equal to snmat by the check above) and the logged-in user.
                    cmd.Parameters.Add("@IdPS", SqlDbType.Int).Value = IzabranoBM.Id;
                    cmd.Parameters.Add("@IdMat", SqlDbType.Int).Value = idmat;
                    cmd.Parameters.Add("@Sn", SqlDbType.NVarChar, 150).Value = txtsn.Text;
                    cmd.Parameters.Add("@Korisnik", SqlDbType.NVarChar, 150).Value = LoyaltyCard.Klase.ParametriTMP.Korisnik;
                    SqlParameter poruka = cmd.Parameters.Add("@Poruka", SqlDbType.NVarChar, 255);
                    poruka.Direction = ParameterDirection.Output;
                    SqlParameter info = cmd.Parameters.Add("@Informacija", SqlDbType.Int);
                    info.Direction = ParameterDirection.Output;

                    cmd.ExecuteNonQuery();

                    // Same contract as the delete: nonzero @Informacija is an error with @Poruka
                    // as its text.
                    uredno = Convert.ToInt32(info.Value);

                    if (Convert.ToInt32(info.Value) != 0)
                    {
                        await this.DisplayAlert("Greška!", poruka.Value.ToString(), "Ok");
                    }
                    else
                    {
                        if (poruka.Value.ToString() != "")
                        {
                            await this.DisplayAlert("Info...", poruka.Value.ToString(), "Ok");
                        }
                        
                        // Clearing the label empties lblnaziv, so a second press fails the length
                        // check with "Stavka nepoznata." until a new lookup fills it again.
                        txtsn.Text = "";
                        lblnaziv.Text = "";
                        txtsn.Focus();
                    }

                    client.Close();
                }
                else
                {

                    // Reached when no lookup has filled the label or when the SN was changed after
                    // the lookup.
                    await this.DisplayAlert("Greška!", "Stavka nepoznata.", "Ok");
                }
            }
            catch (Exception ex)
            {
                await this.DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }

        private void aa_SelectionChanged(object sender, Xamarin.Forms.SelectionChangedEventArgs e)
        {
            try
            {
                // If the selection becomes empty, indexing the first item throws and the catch
                // shows the exception, leaving SelStavka and selektovan unchanged.
                var item = e.CurrentSelection[0] as LoyaltyCard.Model.PrenosStavkeModel;

                SelStavka = item;

                selektovan = true;
            }
            catch (Exception ex)
            {
                // The alert is not awaited, so this handler returns at once while the dialog is
                // still shown.
                DisplayAlert("Greška", ex.ToString(), "OK");
            }
        }
    }
}
