/*
 * Shows the current user's active outgoing documents and opens a document's item page once one is
 * chosen. When the page appears, the stored procedure for the user is checked first. If it returns
 * rows, the page skips the list, copies the row values into the shared ParametriTMP fields and
 * goes straight to IzlazStavke. Otherwise it fills the list. A selection in the list fills the
 * page fields. The accept button then registers the document header in the database before it
 * opens the items.
 */
using LoyaltyCard.Izlazi;
using LoyaltyCard.Klase;
using LoyaltyCard.Model;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Net.Sockets;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Izlazi
{    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IzlaziAktivni : ContentPage
    {
        int uredno = 1;
        /// <summary>
        /// Becomes true after the first list selection and is never reset.
        /// </summary>
        public bool selektovan = false;
        public string BrDok;
        public string BrNar;
        public string SifPart;
        public string NazPart;
        public string DostavnoMjesto;
        public string BrPodNar;
        public string Napomena;

        public IzlaziAktivni()
        {
            InitializeComponent();
        }
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // When another page has set the shared status to "101", the status is cleared
                // before this page pops itself. Clearing it first keeps a later return to this
                // page from popping again.
                if (ParametriTMP.TmpStatusForme == "101")
                {
                    ParametriTMP.TmpStatusForme = null;
                    await Application.Current.MainPage.Navigation.PopAsync();
                }
                else
                {
                    AktivniIzlazi();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Declared async void, so OnAppearing does not await it. Its errors are shown in an alert
        /// instead of reaching the caller.
        /// </summary>
        protected async void AktivniIzlazi()
        {
            try
            {
                using SqlConnection konekcija = Konekcije.getSqlServer_Konektor();

                // The connection is opened only if getSqlServer_Konektor returns it closed.
                if (konekcija.State == System.Data.ConnectionState.Closed)
                    konekcija.Open();

                SqlCommand cmdd = new SqlCommand("sp_AND_PregledNarudzbiKorisnik", konekcija);
                cmdd.CommandType = CommandType.StoredProcedure;
                cmdd.Parameters.AddWithValue("@Kor", ParametriTMP.Korisnik);

                DataTable dt = new DataTable();
                SqlDataAdapter da = new SqlDataAdapter(cmdd);
                da.Fill(dt);

                if (dt.Rows.Count > 0)
                {
                    // Every row overwrites the same fields, so with three rows only the third
                    // row's values reach ParametriTMP.
                    foreach (DataRow row in dt.Rows)
                    {
                        BrDok = row["BRDOK"].ToString();
                        BrNar = row["ERPDokUMENT"].ToString();
                        SifPart = row["idpartner"].ToString();
                        NazPart = row["nazivpartnera"].ToString();
                        DostavnoMjesto = row["iddostavnomjesto"].ToString();
                        BrPodNar = row["brpnar"].ToString();
                        Napomena = row["napomena"].ToString();

                        ParametriTMP.BrojTmpDokumenta = BrDok;
                        ParametriTMP.BrojNarudzbe = BrNar;
                        ParametriTMP.SifraPartnera = SifPart;
                        ParametriTMP.NazivPartnera = NazPart;
                        ParametriTMP.DostavnoMjesto = DostavnoMjesto;
                        ParametriTMP.BrojPodNarudzbe = BrPodNar;
                        ParametriTMP.Napomena = Napomena;
                    }
                    // A single push happens after the loop, whatever the row count.
                    await Navigation.PushAsync(new IzlazStavke());
                }
                else
                {

                    // Filled only when the user has no rows from sp_AND_PregledNarudzbiKorisnik.
                    aa.ItemsSource = await IzlaziHelper.GetAktivni();
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }

        private async void btnprihvati_Clicked(object sender, EventArgs e)
        {
            if (selektovan == true)
            {
                // The selected values are copied to ParametriTMP before the database call, so they
                // stay there even if registration fails.
                ParametriTMP.BrojTmpDokumenta = BrDok;
                ParametriTMP.BrojNarudzbe = BrNar;
                ParametriTMP.SifraPartnera = SifPart;
                ParametriTMP.NazivPartnera = NazPart;
                ParametriTMP.DostavnoMjesto = DostavnoMjesto;
                ParametriTMP.BrojPodNarudzbe = BrPodNar;
                ParametriTMP.Napomena = Napomena;

                // The TcpClient constructor connects to ParametriTMP.IpAdresa and Port. If that
                // host is unreachable, it throws into the catch below and no stored procedure
                // runs.
                try
                {
                    using TcpClient client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));

                    using SqlConnection konekcija = Konekcije.getSqlServer_Konektor();
                    konekcija.Open();
                    SqlCommand cmdd = new SqlCommand("sp_AND_Add_IzlazZaglavlje", konekcija);
                    cmdd.CommandType = CommandType.StoredProcedure;
                    cmdd.Parameters.Add("@BROJDOKUMENTA", SqlDbType.NVarChar, 150).Value = BrDok;
                    cmdd.Parameters.Add("@BROJPODNARUDZBE", SqlDbType.NVarChar, 150).Value = BrPodNar;
                    // A null user is sent as an empty string.
                    cmdd.Parameters.Add("@Korisnik", SqlDbType.NVarChar, 150).Value = ParametriTMP.Korisnik == null ? "" : ParametriTMP.Korisnik;
                    SqlParameter parameter = cmdd.Parameters.Add("@Poruka", SqlDbType.NVarChar, 255);
                    parameter.Direction = ParameterDirection.Output;
                    SqlParameter parameterRadnja = cmdd.Parameters.Add("@Informacija", SqlDbType.Int);
                    parameterRadnja.Direction = ParameterDirection.Output;
                    cmdd.ExecuteNonQuery();
                    // A non-numeric or null output would make this conversion throw, and the catch
                    // would show it.
                    uredno = Convert.ToInt32(parameterRadnja.Value);

                    // A nonzero code shows the @Poruka text as the error. A zero code needs a
                    // non-empty @Poruka to open the items. Zero with an empty message leaves the
                    // user on this page with no notice.
                    if (Convert.ToInt32(parameterRadnja.Value) != 0)
                    {
                        await DisplayAlert("Greška!", parameter.Value.ToString(), "Ok");
                    }
                    else
                    {
                        if (parameter.Value.ToString() != "")
                        {
                            await Navigation.PushAsync(new IzlazStavke());
                        }
                    }
                    client.Close();
                }
                catch (Exception oo)
                {
                    await DisplayAlert("Greška!", oo.ToString(), "Ok");
                }
            }
            else
            {
                await DisplayAlert("Greška!", "Potrebno je označiti stavku koju želite obrađivati.", "ok");
            }
        }

        private async void aa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // An empty selection makes the index throw. An item of another type gives null and
                // then a NullReferenceException. Both end in the alert below.
                IzlaziAkviniModel selektovana = e.CurrentSelection[0] as IzlaziAkviniModel;

                BrDok = selektovana.BrDok;
                BrNar = selektovana.BrNar;
                SifPart = selektovana.SifPart;
                NazPart = selektovana.NazPart;
                DostavnoMjesto = selektovana.DostavnoMjesto;
                BrPodNar = selektovana.BrPodNar;
                Napomena = selektovana.Napomena;

                selektovan = true;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška", ex.ToString(), "OK");
            }
        }
    }
}
