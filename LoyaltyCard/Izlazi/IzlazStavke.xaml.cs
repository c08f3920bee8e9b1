/*
 * Shows a summary page for an outgoing document and lets the user set its pallet SSCC and package
 * count, then move on to other pages. Header labels come from the static ParametriTMP values, and
 * the four count labels come from the sp_AND_IzlazStatistika stored procedure. ParametriTMP is
 * also how this page talks to the others: TmpStatusForme is checked each time the page appears and
 * set when it disappears. TmpSSCC and BrojPaketa are written here from user prompts. The count
 * labels filled by the query are later parsed to decide whether accepting needs a confirmation.
 */
using System;
using System.Xml.XPath;
using System.Data;
using System.Data.SqlClient;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using LoyaltyCard.Klase;

using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LoyaltyCard.Dijeljeni;

namespace LoyaltyCard.Izlazi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IzlazStavke : ContentPage
    {
        public IzlazStavke()
        {
            InitializeComponent();

            // Points XAML bindings at the page itself, so bindings resolve against the page's own
            // members.
            BindingContext = this;
        }

        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // If another page left the status at "100", it is cleared before popping so it is
                // used only once. The return skips the refresh of a page that is being removed.
                if (ParametriTMP.TmpStatusForme == "100") { ParametriTMP.TmpStatusForme = null; await Application.Current.MainPage.Navigation.PopAsync(); 
                    return; }

                        // NapuniStatistiku is not awaited, but it has no await before its catch.
                        // So the query runs to the end on this thread before the header labels
                        // below are set.
                        NapuniStatistiku();
                        lblbrdok.Text = ParametriTMP.BrojTmpDokumenta;
                        lblbrnar.Text = ParametriTMP.BrojNarudzbe + " / " + ParametriTMP.BrojPodNarudzbe;
                        lblpartner.Text = ParametriTMP.SifraPartnera + " / " + ParametriTMP.NazivPartnera;
                        lblsscc.Text = ParametriTMP.TmpSSCC;

                    
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Runs both when the page is popped and when another page is pushed over it. So "101"
            // is in place whenever a following page runs.
            ParametriTMP.TmpStatusForme = "101";

        }
        private async void NapuniStatistiku()
        {
            try
            {
               
                    // The TcpClient constructor connects to IpAdresa:Port and throws if the host
                    // cannot be reached, so a failed connection skips the query and goes to the
                    // alert. The socket and the connection close when the method ends.
                    using TcpClient client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));
                    using SqlConnection sqlConn = Konekcije.getSqlServer_Konektor();
                    sqlConn.Open();
                    DataTable tablica = new DataTable();
                    // The document parameter takes BrojTmpDokumenta and the sub-document parameter
                    // takes BrojPodNarudzbe. Both come from the shared state set before this page
                    // opens.
                    SqlCommand komanda = new SqlCommand("sp_AND_IzlazStatistika", sqlConn);
                    komanda.CommandType = System.Data.CommandType.StoredProcedure;
                    komanda.Parameters.AddWithValue("@BrojDokumenta", ParametriTMP.BrojTmpDokumenta);
                    komanda.Parameters.AddWithValue("@BrojPodDokumenta", ParametriTMP.BrojPodNarudzbe);
                    SqlDataAdapter adapter = new SqlDataAdapter(komanda);
                    adapter.Fill(tablica);
                    if (tablica.Rows.Count > 0)
                    {
                        // Each row overwrites the same four labels, so with several rows the last
                        // one is shown. With no rows the labels keep their previous text.
                        foreach (DataRow pomocni in tablica.Rows)
                        {
                            lblstukupno.Text = Convert.ToString(pomocni["Ukupno"]);
                            lblstkomisionirano.Text = Convert.ToString(pomocni["Komisionirano"]);
                            lblstotkazano.Text = Convert.ToString(pomocni["Otkazano"]);
                            lblstnijeobradjeno.Text = Convert.ToString(pomocni["NijeObradjeno"]);

                        }

                    }
                    client.Close();

                
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }

        }
        /// <summary>
        /// When no SSCC is stored yet, a tap only asks for it. The item page opens on a later tap.
        /// If OK is pressed on an empty prompt, "" is stored, so the next tap prompts again.
        /// </summary>
        private async void btnnaredni_Clicked(object sender, EventArgs e)
        {
            if (ParametriTMP.TmpSSCC == "" || ParametriTMP.TmpSSCC == null)
            {
                string sscc = lblsscc.Text;
                var result = await DisplayPromptAsync("Unesite SSCC", "Skenirajte SSCC kod za izlaznu paletu:", "OK", "Cancel", placeholder: null, maxLength: -1, keyboard: Keyboard.Numeric, initialValue: sscc);
                // Cancel returns null. The stored SSCC and the label stay unchanged.
                if (result == null)
                {
                    await DisplayAlert("Greška!", "Morate unijeti SSCC!", "Ok");
                    return;
                }

                else
                {
                    ParametriTMP.TmpSSCC = result.ToString();
                    lblsscc.Text = result.ToString();
                }
            }
            else
            {
                // Reached only when an SSCC is already set.
                await Navigation.PushAsync(new IzlazStavka("0", "",""));
            }
        }

        /// <summary>
        /// Lets the SSCC be replaced at any time. On Cancel, the null result makes ToString throw.
        /// The empty catch then leaves the old SSCC in place.
        /// </summary>
        private async void btnsscc_Clicked(object sender, EventArgs e)
        {
            try
            {
                string sscc = lblsscc.Text;
                var result = await DisplayPromptAsync("Unesite SSCC", "Skenirajte SSCC kod za izlaznu paletu:", "OK", "Cancel", placeholder: null, maxLength: -1, keyboard: Keyboard.Numeric, initialValue: sscc);
                ParametriTMP.TmpSSCC = result.ToString();
                lblsscc.Text = result.ToString();
            }
            catch (Exception ex)
            {
             
               
            }
        }
        private async void btnprihvati_Clicked(object sender, EventArgs e)
        {
            
            try
            {
                // The counts are read back from the label text set by NapuniStatistiku. For
                // example, Otkazano "0" and NijeObradjeno "3" brings up the question, and "Ne"
                // stays on this page. Label text that is not a number throws and goes to the
                // alert.
                if (Convert.ToInt32(lblstotkazano.Text) > 0 || Convert.ToInt32(lblstnijeobradjeno.Text) > 0)
                {
                    var result = await DisplayAlert("Pitanje?", "Imate neobrađenih i/ili otkazanih stavki.\nŽelite li nastaviti ?", "Da", "Ne");
                    if (result)
                    {
                        await Navigation.PushAsync(new IzlazOtpremnaZona());
                    }
                    return;
                }
                else
                {
                    await Navigation.PushAsync(new IzlazOtpremnaZona());
                }


            }
            catch (Exception ex)
            {

                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
            
        }

        private async void btnnapomena_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Napomena());

        }

        private async void btnstavke_Clicked(object sender, EventArgs e)
        {

            // Opens the same list page as the next button, told apart only by the argument 1 or 2.
            await Navigation.PushAsync(new IzlazStavkeRazlike(1));
        }

        private async void btnrazlike_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new IzlazStavkeRazlike(2));
        }

        private async void btnbrojpaketa_Clicked(object sender, EventArgs e)
        {
            try
            {

            var brojpaketa = ParametriTMP.BrojPaketa.ToString()==null? "0" : ParametriTMP.BrojPaketa.ToString();
                // The current package count is offered as the prompt's starting value.
                string zaprikaz = brojpaketa;
                var result = await DisplayPromptAsync("Unesite Broj paketa", "Broj paketa za dokument:", "OK", "Cancel", placeholder: null, maxLength: -1, keyboard: Keyboard.Numeric, initialValue: zaprikaz);
                // Cancel (a null result) and non-numeric input, which throws and is ignored,
                // leave the package count unchanged.
                if (result != null)
                    ParametriTMP.BrojPaketa = Convert.ToInt32(result);
            }
            catch (Exception ex)
            {

            }
        }
    }
}
