/*
 * Looks up the entered value into a list of document headers, records the document number,
 * sub-document number and SSCC of the picked row, and opens the items page for them from the
 * button. The selektovan flag ties these steps together: selection sets it, while each new search
 * or empty selection clears it, and the button proceeds only while it is true.
 */
using System;
using LoyaltyCard.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Izlazi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IzlazKontrola : ContentPage
    {
        /// <summary>
        /// True only while the three fields below hold the values of a row that is currently
        /// picked.
        /// </summary>
        public bool selektovan = false;
        public string BrojDokumenta;
        public string BrojPodDokumenta;
        public string SSCC;

        public IzlazKontrola()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            txtpodatak.Focus();
        }

        private async void txtpodatak_Completed(object sender, EventArgs e)
        {
            var p = await IzlaziHelper.GetKontrolaZaglavlje(txtpodatak.Text);

            aa.ItemsSource = p;
            // A new search shows other documents, so a row must be picked again.
            selektovan = false;
            
            // Refocusing runs txtpodatak_Focused, which selects the old text so the next search
            // can be typed over it.
            txtpodatak.Focus();
        }

        private void txtpodatak_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                // Selecting the whole text makes the next entry replace it; if Text is null,
                // Length throws and the empty catch leaves the cursor unchanged.
                txtpodatak.CursorPosition = 0;
                txtpodatak.SelectionLength = txtpodatak.Text.Length;
            }
            catch (Exception)
            {

            }
        }

        private async void aa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Replacing ItemsSource can clear the selection and raise this event with an empty
                // CurrentSelection; then nothing stays picked.
                if (e.CurrentSelection.Count == 0)
                {
                    selektovan = false;
                    return;
                }
                // An item that is not an IzlazKontrolaModel gives null here, and the exception on
                // the next line is shown in the alert below.
                var data = e.CurrentSelection[0] as IzlazKontrolaModel;
                BrojDokumenta = data.BrojDokumenta;
                BrojPodDokumenta = data.BrojPodDokumenta;
                SSCC = data.SSCC;
                selektovan = true;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška", ex.ToString(), "OK");
            }


        }

        private async void btnstavke_Clicked(object sender, EventArgs e)
        {
            if (selektovan)
            {
                await Navigation.PushAsync(new IzlazKontrolaStavke(BrojDokumenta, BrojPodDokumenta, SSCC));
            }
            else
            {
                await DisplayAlert("Greška", "Morate označiti red.", "OK");
            }
        }
    }
}
