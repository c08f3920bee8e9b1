/*
 * Shows the documents returned by UlaziHelper.GetUlaziuUnosu in a CollectionView and offers two
 * buttons for the selected document. Each button calls a stored procedure with the document number
 * and user id captured by the selection handler. The cancel button asks for confirmation, runs
 * sp_AND_CHN_UlaziVratiPriprema and shows an alert only on a nonzero @Informacija. The accept
 * button runs sp_AND_CHN_UlaziPotvrdiTransfer without confirmation and pushes UlaziUnosStavke when
 * @Informacija is 0. Both buttons require selektovan, both store the returned code in uredno, and
 * the list is reloaded in OnAppearing each time the page is shown.
 */
using LoyaltyCard.Klase;
using LoyaltyCard.Model;
using Newtonsoft.Json;
using System.Net.Sockets;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Data.SqlClient;
using System;
using static Xamarin.Essentials.Platform;
using System.Data;

namespace LoyaltyCard.Ulazi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UlaziUnos : ContentPage
    {
        /// <summary>
        /// Set by aa_SelectionChanged; of these, the buttons send only BrojDokumenta and
        /// IdKorisnika to the database.
        /// </summary>
        public string BrojDokumenta;
        public string DatumDokumenta;
        public string SifraDobavljaca;
        public string NazivDobavljaca;
        public string BrojArtikala;
        public string Napomena;
        public int IdKorisnika;
        /// <summary>
        /// Set true once a row has been copied and never reset, so both buttons keep acting on the
        /// last selected document.
        /// </summary>
        public bool selektovan = false;
        public string Sifra;
        public string Naziv;
        public string Barkod;
        public string JCI;
        public double Kolicina;
        public double cijena;
        public string jm;
        public int uredno = 1;
        
        public UlaziUnos()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on every appearance, so returning from UlaziUnosStavke fetches the list again.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                Ulaziuunosumodel();
            }
            catch (Exception ex)
            {
                throw;
            }
        }
      
        /// <summary>
        /// Awaits the helper and assigns the result as ItemsSource, replacing the previous
        /// contents.
        /// </summary>
        protected async void Ulaziuunosumodel()
        {
            try
            {
                CollectionView bb = aa;
                System.Collections.Generic.List<UlazistavkeuunosuModel> _dokumenti = await UlaziHelper.GetUlaziuUnosu();
                // Get all the data items
                bb.ItemsSource = _dokumenti;
            }
            catch (Exception)
            {
                throw;
            }
        }
        private async void aa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
            try
            {
                // If the selection is empty, or the item is not an UlaziupripremiModel so the
                // as-cast gives null, the following lines throw; the catch shows the exception and
                // selektovan keeps its old value.
                var dokument = e.CurrentSelection[0] as UlaziupripremiModel;
                BrojDokumenta = dokument.BrojDokumenta;
                DatumDokumenta = dokument.DatumDokumenta.ToString();
                SifraDobavljaca = dokument.SifraDobavljaca;
                NazivDobavljaca = dokument.NazivDobavljaca;
                BrojArtikala = dokument.BrojStavki;
                Napomena = dokument.Napomena;
                // IdKorisnika is an int here, unlike the string fields, and is passed as the int
                // parameter @IdKorisnika.
                IdKorisnika = dokument.IdKorisnika;
                selektovan = true;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška", ex.ToString(), "OK");
            }
        }

        private async void btncancel_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (selektovan == true)
                {
                   
                    // Only "DA" returns true; "NE" ends the handler without any database call.
                    bool odgovor = await DisplayAlert("Upororenje!", "Da li želite vratiti dokument u pripremi ?", "DA", "NE");
                    if (odgovor == true)
                    {
                        // The using block closes the connection when it exits, including on the
                        // early return below.
                        using (SqlConnection cnn = Konekcije.getSqlServer_Konektor())
                        {
                            cnn.Open();
                                   SqlCommand _sqlCommand1 = new SqlCommand("sp_AND_CHN_UlaziVratiPriprema", cnn)
                                   {
                                       CommandType = CommandType.StoredProcedure
                                   };
                                    // The inputs are the selected document number and user id;
                                    // @Poruka and @Informacija are output parameters read back
                                    // after ExecuteNonQuery.
                                    _sqlCommand1.Parameters.Add("@BrojDokumenta", SqlDbType.NVarChar, 150).Value = BrojDokumenta;
                                    _sqlCommand1.Parameters.Add("@IdKorisnika", SqlDbType.Int).Value = IdKorisnika;
                                    SqlParameter Poruka = _sqlCommand1.Parameters.Add("@Poruka", SqlDbType.NVarChar, 255);
                                    Poruka.Direction = ParameterDirection.Output;
                                    SqlParameter Informacija = _sqlCommand1.Parameters.Add("@Informacija", SqlDbType.Int);
                                    Informacija.Direction = ParameterDirection.Output;
                                    _sqlCommand1.ExecuteNonQuery();

                                    uredno = Convert.ToInt32(Informacija.Value);

                                    // A nonzero code shows @Poruka; a zero code shows nothing, and
                                    // the page stays as it is without reloading the list.
                                    if (Convert.ToInt32(Informacija.Value) != 0)
                                    {
                                      await DisplayAlert("Greška!", Poruka.Value.ToString(), "Ok");
                                      return;
                                    }
                            }
                          
                    }
                }
                else
                {
                    await DisplayAlert("Greška!", "Selektujte dokument!", "Ok");
                }
            }
            catch (Exception ex)
            {
                // Catches connection, SQL and conversion errors from the procedure call and shows
                // the full exception text.
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }

        /// <summary>
        /// Unlike the cancel button, this one asks for no confirmation before calling the database.
        /// </summary>
        private async void btnprihvati_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (selektovan == true)
                {
                    // Constructing the TcpClient connects to ParametriTMP.IpAdresa and Port; a
                    // failed connection throws to the catch before the stored procedure runs.
                    TcpClient _tcpClient = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));

                    using (SqlConnection cnn = Konekcije.getSqlServer_Konektor())
                    {
                        cnn.Open();
                        SqlCommand _sqlCommand1 = new SqlCommand("sp_AND_CHN_UlaziPotvrdiTransfer", cnn)
                        {
                            CommandType = CommandType.StoredProcedure
                        };
                        _sqlCommand1.Parameters.Add("@BrojDokumenta", SqlDbType.NVarChar, 150).Value = BrojDokumenta;
                        _sqlCommand1.Parameters.Add("@IdKorisnika", SqlDbType.Int).Value = IdKorisnika;
                        SqlParameter Poruka = _sqlCommand1.Parameters.Add("@Poruka", SqlDbType.NVarChar, 255);
                        Poruka.Direction = ParameterDirection.Output;
                        SqlParameter Informacija = _sqlCommand1.Parameters.Add("@Informacija", SqlDbType.Int);
                        Informacija.Direction = ParameterDirection.Output;
                        _sqlCommand1.ExecuteNonQuery();

                        uredno = Convert.ToInt32(Informacija.Value);

                        // On a nonzero code the message is shown and the return skips navigation.
                        if (Convert.ToInt32(Informacija.Value) != 0)
                        {
                            await DisplayAlert("Greška!", Poruka.Value.ToString(), "Ok");
                            return;
                        }

                    }

                        // Reached only after the using block has closed the connection and
                        // @Informacija was 0.
                        await Navigation.PushAsync(new UlaziUnosStavke());
                     
                }
                else
                {
                    
                    await DisplayAlert("Greška!", "Selektujte dokument!", "Ok");
                }
            }
            catch (Exception ex)
            {
               
                // The full exception text, including the stack trace, is shown to the user.
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }


    }
}
