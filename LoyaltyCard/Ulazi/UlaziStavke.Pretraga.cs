#pragma warning disable 1591

namespace LoyaltyCard.Ulazi {
    public partial class UlaziStavke : global::Xamarin.Forms.TabbedPage {
        
        private async void PretragaStavki(System.Object sender) {
            try {
                // Where is deferred, so the predicate runs when the list enumerates ItemsSource
                // and reads txtpretraga.Text at that moment. Contains is case-sensitive ordinal,
                // and an item matches if any of the three fields holds the text.
                this.aa.ItemsSource = System.Linq.Enumerable.Where(this.ulazistavkeN, (global::LoyaltyCard.Model.UlaziStavkeModel stavka) => stavka.SifraArtikla.Contains(this.txtpretraga.Text) || stavka.SSCC.Contains(this.txtpretraga.Text) || stavka.Barkod.Contains(this.txtpretraga.Text));
            } catch (System.Exception ex) {
                this.DisplayAlert("Greška", ex.ToString(), "OK");
            }
        }
        
        private async void PretragaRazlika(System.Object sender) {
            try {
                // Filters differences by article code only, using the same search box text.
                this.bb.ItemsSource = System.Linq.Enumerable.Where(this.ulazistavkerazlike, (global::LoyaltyCard.Model.UlazStavkeRazlikeModel stavka) => stavka.SifraArtikla.Contains(this.txtpretraga.Text));
            } catch (System.Exception ex) {
                this.DisplayAlert("Greška", ex.ToString(), "OK");
            }
        }
    }
}
