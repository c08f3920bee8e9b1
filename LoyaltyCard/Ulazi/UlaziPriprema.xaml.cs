/*
 * Lists the documents returned by UlaziHelper.GetDokumentiuPripremi in a CollectionView, copies
 * the tapped row into the page's public fields, and on the accept button asks for confirmation and
 * then runs the stored procedure sp_AND_CHN_UlaziPriprema for that document. OnAppearing reloads
 * the list each time the page is shown. The selection handler must run before the button, because
 * it fills the fields and sets selektovan. The button copies the fields into the static
 * ParametriTMP values before calling the database, and it pushes UlaziStavke when @Informacija is
 * 0 and @Poruka is not empty.
 */
using LoyaltyCard.Klase;
using LoyaltyCard.Model;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Net.Sockets;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Ulazi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UlaziPriprema : ContentPage
    {
        /// <summary>
        /// Filled from the selected row by aa_SelectionChanged; the accept handler sends
        /// BrojDokumenta to the stored procedure and copies several of the others into
        /// ParametriTMP.
        /// </summary>
        public string BrojDokumenta;
        public string DatumDokumenta;
        public string SifraDobavljaca;
        public string NazivDobavljaca;
        public string BrojStavki;
        public string Napomena;
        public string Korisnik;
        public string Status;
        public string BrojNarudzbeErp;
        public string BrojNarudzbe;
        public string RampaId;

        /// <summary>
        /// Gate for the accept button: it starts false, becomes true only after a row has been
        /// copied and is never reset, so the fields keep the last selection.
        /// </summary>
        public bool selektovan = false;
         public UlaziPriprema()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs each time the page becomes visible, so the list is fetched again after returning
        /// from a pushed page.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                    base.OnAppearing();
                    Ulaziupripremi();
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void aa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // If the selection is empty, indexing throws; if the item is not an
                // UlaziupripremiModel, the as-cast gives null and the next line throws; either way
                // the catch shows the exception and selektovan keeps its old value.
                var dokument = e.CurrentSelection[0] as UlaziupripremiModel;
                BrojDokumenta = dokument.BrojDokumenta;
                DatumDokumenta = dokument.DatumDokumenta.ToString();
                SifraDobavljaca = dokument.SifraDobavljaca;
                NazivDobavljaca = dokument.NazivDobavljaca;
                BrojStavki = dokument.BrojStavki;
                Napomena = dokument.Napomena;
                Korisnik = dokument.Korisnik;
                Status = dokument.Status;
                BrojNarudzbeErp = dokument.BrojNarudzbeErp;
                BrojNarudzbe = dokument.BrojNarudzbe;
                RampaId = dokument.RampaId;
                selektovan = true;
            }
            catch (Exception ex)
            {
                DisplayAlert("Greška", ex.ToString() , "OK");
            }
        }

        /// <summary>
        /// Awaits the helper and assigns the returned list as ItemsSource, replacing whatever the
        /// CollectionView showed before.
        /// </summary>
        protected async void Ulaziupripremi()
        {
            try
            {
                CollectionView aa1 = aa;
                System.Collections.Generic.List<UlaziupripremiModel> _dokumenti = await UlaziHelper.GetDokumentiuPripremi();
                // Get all the data items
                aa1.ItemsSource = _dokumenti;
            }
            catch (Exception)
            {
                throw;
            }
        }
        int uredno=1;
        private async void btnprihvati_Clicked(object sender, EventArgs e)
        {
                // Without a selection only the error alert is shown and no database work runs.
                if (selektovan == true)
                {
                    // The two-button DisplayAlert returns true when "DA" is tapped, and only that
                    // answer continues.
                    bool odgovor = await DisplayAlert("Upororenje!", "Da li želite vratiti dokument u unos ?", "DA", "NE");
                    if (odgovor == true)
                    {
                        // ParametriTMP values are static and stay set for later pages; they are
                        // written before the connection attempt, so they change even when the call
                        // later fails.
                        ParametriTMP.BrojTmpDokumenta = BrojDokumenta;
                        ParametriTMP.BrojNarudzbe = BrojNarudzbeErp;
                        ParametriTMP.NazivPartnera = SifraDobavljaca;
                        ParametriTMP.NazivPartnera = NazivDobavljaca;
                        ParametriTMP.BrojDokumenta = BrojNarudzbe;
                        ParametriTMP.Rampa = RampaId;

                        try
                        {
                            using TcpClient _tcpClient = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));

                            using SqlConnection cnn = Konekcije.getSqlServer_Konektor();
                                cnn.Open();
                                // @Tip is fixed to 1 and @Napomena to an empty string; @Poruka and
                                // @Informacija are output parameters read after ExecuteNonQuery.
                                SqlCommand _sqlCommand1 = new SqlCommand("sp_AND_CHN_UlaziPriprema", cnn)
                                {
                                    CommandType = CommandType.StoredProcedure
                                };
                                _sqlCommand1.Parameters.Add("@BrojDokumenta", SqlDbType.NVarChar, 150).Value = BrojDokumenta;
                                _sqlCommand1.Parameters.Add("@Napomena", SqlDbType.NVarChar, 150).Value = "";
                                _sqlCommand1.Parameters.Add("@Tip", SqlDbType.Int).Value = 1;
                                SqlParameter Poruka = _sqlCommand1.Parameters.Add("@Poruka", SqlDbType.NVarChar, 255);
                                Poruka.Direction = ParameterDirection.Output;
                                SqlParameter Informacija = _sqlCommand1.Parameters.Add("@Informacija", SqlDbType.Int);
                                Informacija.Direction = ParameterDirection.Output;
                                _sqlCommand1.ExecuteNonQuery();

                                uredno = Convert.ToInt32(Informacija.Value);

                                // A nonzero @Informacija is treated as an error, and the text in
                                // @Poruka is shown.
                                if (Convert.ToInt32(Informacija.Value) != 0)
                                {
                                    await DisplayAlert("Greška!", Poruka.Value.ToString(), "Ok");
                                }
                                else if (Poruka.Value.ToString() != "")
                                {
                                    // Reached only when @Informacija is 0 and @Poruka is not
                                    // empty; a DBNull output becomes an empty string, so a 0 with
                                    // no message leaves the user on this page.
                                    await Navigation.PushAsync(new UlaziStavke());
                                }

                            _tcpClient.Close();
                        }
                        catch (Exception ex)
                        {
                            // Connection, SQL and conversion failures all end here, and the full
                            // exception text is shown.
                            await DisplayAlert("Greška!", ex.ToString(), "Ok");
                        }
                    }

                }
                else
                {
                    await DisplayAlert("Greška!", "Polje dokument je obavezno.", "ok");
                }
        }
    }
}
