/*
 * Filters two lists on the tabbed page by the search box text, one in each of the two methods
 * below.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace LoyaltyCard.Ulazi
{
    public partial class UlaziStavke : TabbedPage
    {
        private async void PretragaStavki(object sender)
        {
            try
            {
                // An item stays if its article code, SSCC or barcode contains the search text,
                // matched case-sensitively.
                aa.ItemsSource = ulazistavkeN.Where(stavka => stavka.SifraArtikla.Contains(txtpretraga.Text) || stavka.SSCC.Contains(txtpretraga.Text) || stavka.Barkod.Contains(txtpretraga.Text));
            }
            catch (Exception ex)
            {
                DisplayAlert("Greška", ex.ToString(), "OK");
            }
        }

        private async void PretragaRazlika(object sender)
        {
            try
            {
                // The differences list is matched on article code alone.
                bb.ItemsSource = ulazistavkerazlike.Where(stavka => stavka.SifraArtikla.Contains(txtpretraga.Text));
            }
            catch (Exception ex)
            {
                DisplayAlert("Greška", ex.ToString(), "OK");
            }
        }
    }
}
