/*
 * Shows a Xamarin.Forms page whose button handlers each push a newly created page onto the
 * navigation stack, so going back returns here.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Skladistenje
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SaLokacijeNaLokacijuGlavna : ContentPage
    {
        public SaLokacijeNaLokacijuGlavna()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Async void matches the event handler signature, and every tap builds a fresh page
        /// instance.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SaNaSSCC());
        }

        private async void Button_Clicked_1(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SaNaArtikal());
        }

        private async void Button_Clicked_2(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SpajanjeSSCC());
        }
    }
}
