/*
 * A Xamarin.Forms menu page whose button taps push a freshly created transfer page onto the
 * navigation stack, either PrenosNaSkl or PrenosNaGcb.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Prenos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrenosGlavna : ContentPage
    {
        public PrenosGlavna()
        {
            // Builds the XAML layout, which attaches the buttons to these Clicked handlers.
            InitializeComponent();
        }

        private async void btnprenosnaskl_Clicked(object sender, EventArgs e)
        {
            // A new page is created on every tap, so nothing carries over from an earlier visit.
            await Navigation.PushAsync(new PrenosNaSkl());
        }

        private void btnprenosnaoik_Clicked(object sender, EventArgs e)
        {

        }

        private void btnprovjera_Clicked(object sender, EventArgs e)
        {

        }

        private void btnprenosnabm_Clicked(object sender, EventArgs e)
        {

        }

        private async void btnprenosnagcb_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new PrenosNaGcb());
        }
    }
}
