/*
 * Starts a manual goods receipt. The page loads the supplier list into the collection view `aa`,
 * lets the user filter it and pick one supplier, and then creates a receipt header through a
 * stored procedure. When that call succeeds, it saves the returned document number and ramp in
 * `ParametriTMP` and opens `UlaziStavke`. The selection handler writes `selektovan`, `idPartner`
 * and `nazivPartnera`, and the accept handler reads them, so a supplier must be chosen before
 * accepting. Filtering also depends on `NapuniStavke` having already filled `Dobavljaci`.
 */
using LoyaltyCard.Dijeljeni;
using LoyaltyCard.Klase;
using LoyaltyCard.Model;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Sockets;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Ulazi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UlazSlobodan : ContentPage
    {
        /// <summary>
        /// Holds the complete supplier list, which stays unfiltered so each search filters the full
        /// set rather than the current ItemsSource. It is null until loading finishes, so a search
        /// typed before then throws and is shown as an alert.
        /// </summary>
        List<KomitentiModel> Dobavljaci;
        int ispravi=0, uredno = 1;        
        /// <summary>
        /// Set to true by `aa_SelectionChanged` and never set back to false on this page. It is one
        /// of the two conditions checked in `btnprihvati_Clicked`.
        /// </summary>
        public bool selektovan;
        public string  idPartner="";
        public string nazivPartnera="";
        KomitentiModel IzabraniDob;
        public UlazSlobodan()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // `NapuniStavke` is async void and is not awaited, so the document field gets
                // focus before the suppliers arrive.
                NapuniStavke();                
                txtdokument.Focus();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Load failures are shown to the user as an alert with the full exception text instead of
        /// being thrown.
        /// </summary>
        protected async void NapuniStavke()
        {
            try
            {
                Dobavljaci = await UlaziHelper.GetDobavljaci();
                aa.ItemsSource = Dobavljaci;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!",ex.ToString(),"Ok");
            }
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
        }

        private async void btnnapomena_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Napomena());
        }

        /// <summary>
        /// Runs only when a supplier is selected and `txtdokument` is not blank. Any other case
        /// shows the "document field is required" alert.
        /// </summary>
        private async void btnprihvati_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (selektovan == true && !string.IsNullOrWhiteSpace(txtdokument.Text))
                {
                    ParametriTMP.BrojDokumenta = "Rucni unos";
                    ParametriTMP.BrojNarudzbe = "Rucni unos";
                    ParametriTMP.NazivPartnera = idPartner;
                    ParametriTMP.NazivPartnera = nazivPartnera;
                    #region testiranje konekcije
                    try
                    {
                        using TcpClient konekcija = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));

                        using SqlConnection cnn = Konekcije.getSqlServer_Konektor();
                        // Opening a `TcpClient` first acts as a reachability check: its
                        // constructor connects right away and throws if the host or port cannot be
                        // reached. In that case, or if Port is not numeric, the SQL call is
                        // skipped and the inner catch shows the error.
                        cnn.Open();

                        SqlCommand command = new SqlCommand("sp_AND_Add_UlazZaglavlje", cnn);
                        command.CommandType = System.Data.CommandType.StoredProcedure;
                        command.Parameters.Add("@BrojNarudzbe", System.Data.SqlDbType.NVarChar, 150).Value = "Racni unos";
                        command.Parameters.Add("@Korisnik", System.Data.SqlDbType.NVarChar, 150).Value = ParametriTMP.Korisnik == null ? "" : ParametriTMP.Korisnik;
                        command.Parameters.Add("@Komitent", System.Data.SqlDbType.NVarChar, 150).Value = idPartner;
                        command.Parameters.Add("@Napomena", System.Data.SqlDbType.NVarChar, 250).Value = ParametriTMP.Napomena == null ? "" : ParametriTMP.Napomena;
                        command.Parameters.Add("@SNUredjaja", System.Data.SqlDbType.NVarChar, 150).Value = "";
                        command.Parameters.Add("@Skladiste", System.Data.SqlDbType.NVarChar, 150).Value = ParametriTMP.SkladisteId;
                        command.Parameters.Add("@PoDokumentu", System.Data.SqlDbType.NVarChar, 150).Value = txtdokument.Text;
                        command.Parameters.Add("@CarinskiBroj", System.Data.SqlDbType.NVarChar, 150).Value = txtcarinskibroj.Text == null ? "" : txtcarinskibroj.Text;
                        // The procedure fills the four output parameters below: the message, the
                        // ramp id, the new document number and the status code.
                        SqlParameter Poruka = command.Parameters.Add("@Poruka", System.Data.SqlDbType.NVarChar, 255); Poruka.Direction = System.Data.ParameterDirection.Output;
                        SqlParameter RampaId = command.Parameters.Add("@RampaId", System.Data.SqlDbType.Int); RampaId.Direction = System.Data.ParameterDirection.Output;
                        SqlParameter BrDokNovi = command.Parameters.Add("@BrDokNovi", System.Data.SqlDbType.NVarChar, 255); BrDokNovi.Direction = System.Data.ParameterDirection.Output;
                        SqlParameter Informacija = command.Parameters.Add("@Informacija", System.Data.SqlDbType.Int); Informacija.Direction = System.Data.ParameterDirection.Output;
                        command.ExecuteNonQuery();

                        // A nonzero `Informacija` means the procedure reported an error, and
                        // `Poruka` holds its text.
                        uredno = Convert.ToInt32(Informacija.Value);
                        if (Convert.ToInt32(Informacija.Value) != 0)
                        {
                            await DisplayAlert("Greška!", Poruka.Value.ToString(), "Ok");
                        }
                        else
                        {
                            // With status 0, the page moves forward only if `Poruka` is not empty.
                            // If `Poruka` is empty, nothing happens and the inputs stay as they
                            // were.
                            if (Poruka.Value.ToString() != "")
                            {
                                // `UlaziStavke` picks these values up from `ParametriTMP`.
                                ParametriTMP.BrojTmpDokumenta = BrDokNovi.Value.ToString();
                                ParametriTMP.Rampa = (RampaId.Value.ToString());
                                txtcarinskibroj.Text = "";
                                txtdokument.Text = "";
                                await Navigation.PushAsync(new UlaziStavke());
                            }
                        }
                        konekcija.Close();
                    }
                    catch (Exception ex)
                    {
                        await DisplayAlert("Greška!", ex.ToString(), "Ok");
                    }
                    #endregion
                }
                else
                {
                    await DisplayAlert("Greška!", "Polje dokument je obavezno.", "ok");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }

        private async void aa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // When the selection is cleared, `CurrentSelection` is empty and indexing `[0]`
                // throws. The catch below then shows an alert.
                KomitentiModel selektovanaStavka = e.CurrentSelection[0] as KomitentiModel;
                idPartner = selektovanaStavka.IdPartner;
                nazivPartnera = selektovanaStavka.NazivPartnera;
                IzabraniDob = selektovanaStavka;
                selektovan = true;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška", ex.ToString(), "OK");
            }

        }

        private void txtpretraga_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // The search text is upper-cased, but `Contains` stays case-sensitive, so typing
                // "ab" matches only stored values containing "AB". Clearing the box gives "",
                // which matches every supplier.
                aa.ItemsSource = Dobavljaci.Where(p => p.IdPartner.Contains(txtpretraga.Text.ToUpper()) || p.NazivPartnera.Contains(txtpretraga.Text.ToString().ToUpper()));
            }
            catch(Exception ex)
            {
                // The alert is not awaited because this handler is synchronous.
                DisplayAlert("Greška", ex.ToString(), "OK");
            }
        }
    }
}
