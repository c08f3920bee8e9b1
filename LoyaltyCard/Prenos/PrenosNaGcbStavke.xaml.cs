/*
 * A two-tab page for transferring serial-numbered items from the BirackaMjesta passed in to GCB,
 * talking to SQL Server through stored procedures. On the first tab, finishing the serial entry
 * looks up one article, which sets idmat and snmat; the Add button then sends that article, the
 * serial and ParametriTMP.Korisnik for the place's Id. The second tab reloads the place's items
 * each time it is shown. Picking a row stores it in SelStavka and sets selektovan, which lets the
 * accept button delete that item by serial after confirmation. Every handler reports failures, and
 * the stored procedures' messages, through DisplayAlert.
 */
using System;
using LoyaltyCard.Model;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Sockets;
using LoyaltyCard.Klase;
using System.Data;
using System.Data.SqlClient;


namespace LoyaltyCard.Prenos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrenosNaGcbStavke : TabbedPage
    {
        int uredno = 1;
        /// <summary>
        /// Set once in the constructor; its Id scopes the item list and every add, and its PsCode
        /// builds the page title.
        /// </summary>
        BirackaMjesta IzabranoBM;
        /// <summary>
        /// Set together with selektovan by aa_SelectionChanged; btnprihvati_Clicked reads only its
        /// Sn.
        /// </summary>
        PrenosStavkeModel SelStavka;
        public bool selektovan;
        /// <summary>
        /// Article id from the last lookup that returned exactly one row; it keeps that value until
        /// another such lookup replaces it.
        /// </summary>
        int idmat = 0;
        // The serial number idmat was looked up for.
        string snmat;

        public PrenosNaGcbStavke(BirackaMjesta birmj)
        {
            InitializeComponent();
            IzabranoBM = birmj;
        }

        protected async override void OnAppearing()
        {

            try
            {
                base.OnAppearing();
                gcbStavke.Title = "Prenos sa: " + IzabranoBM.PsCode + " na: GCB";

                // Sends input straight to the serial field when the page opens.
                txtsn.Focus();
            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// Child 0 is the entry tab and child 1 the list tab; the list is fetched again on every
        /// switch to it, so items added on the first tab show up there.
        /// </summary>
        protected override void OnCurrentPageChanged()
        {           
            if (CurrentPage == this.Children[0])
            {               
                txtsn.Focus();
                this.SelectedTabColor = Color.AliceBlue;
            }
            else if (CurrentPage == this.Children[1])
            {
                this.SelectedTabColor = Color.AliceBlue;
                // NapuniStavke is async void and not awaited, so the list fills after this method
                // returns and its errors are shown in its own alert.
                NapuniStavke();
            }

            base.OnCurrentPageChanged();
        }

        protected async void NapuniStavke()
        {
            try
            {
                // Replaces the whole list for the selected place rather than merging into it.
                aa.ItemsSource = await PrenosHelper.GetStavke(IzabranoBM.Id);

            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }


        async private void btnprihvati_Clicked(object sender, EventArgs e)
        {


            // Without a selected row the button does nothing and shows no message.
            if (selektovan == true)
            {
                bool answer = await DisplayAlert("Upororenje!", "Da li želite brisati stavku ?", "DA", "NE");

                if (answer == true)
                {
                    // Constructing the TcpClient connects to ParametriTMP.IpAdresa and Port, so an
                    // unreachable server throws here and lands in the catch alert before the
                    // database is opened; the same pattern is used in the lookup and add handlers.
                    try
                    {
                        using TcpClient tcpClient = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));

                        using (SqlConnection link = Konekcije.getSqlServer_Konektor())
                        {
                            link.Open();
                            SqlCommand stored_upit = new SqlCommand("sp_AND_DelStavke_Prenos_gcb", link);
                            stored_upit.CommandType = CommandType.StoredProcedure;


                            // The delete is keyed only by the selected item's serial; the place Id
                            // is not sent.
                            stored_upit.Parameters.Add("@Sn", SqlDbType.NVarChar, 150).Value = SelStavka.Sn;


                            SqlParameter poruka = stored_upit.Parameters.Add("@Poruka", SqlDbType.NVarChar, 255);
                            poruka.Direction = ParameterDirection.Output;

                            SqlParameter informacija = stored_upit.Parameters.Add("@Informacija", SqlDbType.Int);
                            informacija.Direction = ParameterDirection.Output;

                            stored_upit.ExecuteNonQuery();

                            uredno = Convert.ToInt32(informacija.Value);

                            // A nonzero @Informacija means the procedure refused, and @Poruka is
                            // shown as an error; on zero a non-empty @Poruka is shown as
                            // information and the list is reloaded so the deleted row disappears.
                            if (Convert.ToInt32(informacija.Value) != 0)
                            {
                                await DisplayAlert("Greška!", poruka.Value.ToString(), "Ok");
                            }
                            else
                            {
                                if (poruka.Value.ToString() != "")
                                {
                                    await DisplayAlert("Info...", poruka.Value.ToString(), "Ok");
                                }
                                NapuniStavke();
                            }                         

                        }
                        tcpClient.Close();
                    }
                    catch (Exception o)
                    {
                        await DisplayAlert("Greška!", o.ToString(), "Ok");
                    }
                }
            }
        }

        async private void txtsn_Completed(object sender, EventArgs e)
        {
            try
            {
                // Serials shorter than three characters are rejected without a query; for example
                // "AB" only gives the "Morate unijeti SN." alert.
                if (txtsn.Text.Length >= 3)
                {
                    using TcpClient tcpClient = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));

                    using (SqlConnection link = Konekcije.getSqlServer_Konektor())
                    {
                        link.Open();
                        DataTable dt = new DataTable();

                        SqlCommand stored_upit = new SqlCommand("sp_AND_GetMatSn", link);
                        stored_upit.CommandType = CommandType.StoredProcedure;

                        // AddWithValue infers the parameter type from the string value, unlike the
                        // explicitly typed parameters in the add and delete calls.
                        stored_upit.Parameters.AddWithValue("@SN", txtsn.Text);

                        SqlDataAdapter sda = new SqlDataAdapter(stored_upit);

                        sda.Fill(dt);

                        // Only exactly one matching row fills in the article; both zero rows and
                        // several rows are reported as an unknown serial number and clear the
                        // shown name, so nothing can be added until a lookup succeeds.
                        if (dt.Rows.Count == 1)
                        {
                            // With exactly one row this loop body runs once.
                            foreach (DataRow dr in dt.Rows)
                            {
                                lblnaziv.Text = Convert.ToString(dr["NazivArtikla"]);
                                idmat = Convert.ToInt32(dr["ArtilaId"]);
                                // Records which serial idmat belongs to, so btnDodaj_Clicked can
                                // detect that the serial was edited after the lookup.
                                snmat = txtsn.Text;
                                // Moves focus to the Add button so a successful lookup can be
                                // confirmed right away.
                                btnDodaj.Focus();
                            }                           
                        }
                        else
                        {
                            lblnaziv.Text = "";
                            await DisplayAlert("Greška!", "SN ne postoji.", "Ok");
                        }

                    }

                }
                else
                {
                    await DisplayAlert("Greška!", "Morate unijeti SN.", "Ok");
                }
            }
            catch (Exception o)
            {
                await DisplayAlert("Greška!", o.ToString(), "Ok");
            }
        }

        async private void btnDodaj_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A shown article name longer than five characters is taken to mean a successful
                // lookup happened, and the serial must still be the one idmat was looked up for.
                if (lblnaziv.Text.Length > 5 && txtsn.Text == snmat)
                {
                    using TcpClient tcpClient = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));

                    using (SqlConnection link = Konekcije.getSqlServer_Konektor())
                    {
                        link.Open();

                        SqlCommand stored_upit = new SqlCommand("sp_AND_Add_Prenos_gcb", link);
                        stored_upit.CommandType = CommandType.StoredProcedure;

                        // The order-independent named parameters here must match the names
                        // sp_AND_Add_Prenos_gcb expects; idmat comes from the last successful
                        // lookup.
                        stored_upit.Parameters.Add("@IdPS", SqlDbType.Int).Value = IzabranoBM.Id;
                        stored_upit.Parameters.Add("@IdMat", SqlDbType.Int).Value = idmat;
                        stored_upit.Parameters.Add("@Sn", SqlDbType.NVarChar, 150).Value = txtsn.Text;
                        stored_upit.Parameters.Add("@Korisnik", SqlDbType.NVarChar, 150).Value = ParametriTMP.Korisnik;

                        SqlParameter poruka = stored_upit.Parameters.Add("@Poruka", SqlDbType.NVarChar, 255);
                        poruka.Direction = ParameterDirection.Output;

                        SqlParameter informacija = stored_upit.Parameters.Add("@Informacija", SqlDbType.Int);
                        informacija.Direction = ParameterDirection.Output;
                                   
                        stored_upit.ExecuteNonQuery();

                        uredno = Convert.ToInt32(informacija.Value);

                        // Same result convention as the delete: nonzero @Informacija is an error
                        // and the fields stay as they are, so the user can retry.
                        if (Convert.ToInt32(informacija.Value) != 0)
                        {
                            await DisplayAlert("Greška!", poruka.Value.ToString(), "Ok");
                        }
                        else
                        {
                            if (poruka.Value.ToString() != "")
                            {
                                await DisplayAlert("Info...", poruka.Value.ToString(), "Ok");
                            }
                            // Clearing lblnaziv makes this method's length check fail, so a second
                            // press cannot add the same item again until a new lookup; idmat and
                            // snmat keep their old values.
                            txtsn.Text = "";
                            lblnaziv.Text = "";

                            txtsn.Focus();
                        }                          

                    }
                    tcpClient.Close();


                }
                else
                {
                    // Reached when no lookup succeeded or when the serial was changed after one,
                    // for example scanning a new serial and pressing Add without completing the
                    // entry.
                    await DisplayAlert("Greška!", "Stavka nepoznata.", "Ok");
                }
            }
            catch (Exception o)
            {
                await DisplayAlert("Greška!", o.ToString(), "Ok");
            }
        }

        private void aa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // An empty CurrentSelection makes the index throw; the catch shows the exception,
                // and SelStavka and selektovan keep their earlier values.
                PrenosStavkeModel myItem = e.CurrentSelection[0] as PrenosStavkeModel;
                SelStavka = myItem;
                selektovan = true;

            }
            catch (Exception ex)
            {
                // This handler is synchronous, so the alert task is started but not awaited.
                DisplayAlert("Greška", ex.ToString(), "OK");
            }
        }
    }
}
