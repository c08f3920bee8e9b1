/*
 * A menu page whose three click handlers each push a new instance of a different page onto the
 * navigation stack, so going back returns here.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Skladistenje
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SkladistenjeGlavna : ContentPage
    {
        public SkladistenjeGlavna()
        {
            // Builds the XAML-defined content, so it must run before the page is shown.
            InitializeComponent();
        }

        /// <summary>
        /// The handler is async void because event handlers must return void.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SaLokacijeNaLokacijuGlavna());
        }

        private async void Button_Clicked_1(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ProvjeraLokacijeSSCC());
        }

        private async void Button_Clicked_2(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new AdresiranjeLokacija());
        }
    }
}
