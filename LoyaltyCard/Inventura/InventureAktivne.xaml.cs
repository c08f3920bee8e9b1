/*
 * Lists active inventory documents and lets the user open one. On each appearance the collection
 * view aa is refilled from InventureHelper.GetAktivni; picking a row stores its BrInv and TipInv
 * and sets selektovan, and the toolbar button copies them into ParametriTMP before pushing
 * InventuraStavke, or shows an alert if no row is picked.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Extensions;
using LoyaltyCard.Klase;
using LoyaltyCard.Model;

namespace LoyaltyCard.Inventura
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventureAktivne : ContentPage
    {
        /// <summary>
        /// Gates the toolbar navigation; it is set only by a selected InventureModel and cleared
        /// when the selection empties.
        /// </summary>
        public bool selektovan = false;
        public string BrDok;
        public string TipDok;
        public InventureAktivne()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Not awaited, so the list fills in after OnAppearing returns.
            AktivneInventure();
        }

        protected async void AktivneInventure()
        {
            aa.ItemsSource = await InventureHelper.GetAktivni();
        }

        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (selektovan == true)
                {
                    // Assigned before the push, so the values are already in place when
                    // InventuraStavke is constructed.
                    ParametriTMP.BrojDokumenta = BrDok;
                    ParametriTMP.TipDokumenta = TipDok;
                    await Navigation.PushAsync(new InventuraStavke());
                }
                else
                {
                    await DisplayAlert("Greška!", "Morate označiti red.", "ok");
                }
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
                // A cleared selection leaves no document picked.
                if (e.CurrentSelection.Count == 0)
                {
                    selektovan = false;
                    return;
                }
                // An item that is not an InventureModel gives null and leaves the earlier values
                // and flag unchanged.
                InventureModel x = e.CurrentSelection[0] as InventureModel;
                if (x != null)
                {
                    BrDok = x.BrInv;
                    TipDok = x.TipInv;
                    selektovan = true;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
