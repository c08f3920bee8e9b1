/*
 * Serves as a menu page whose button handlers each push a newly created page onto the navigation
 * stack, so going back returns here; this page keeps no state of its own.
 */
using System;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UlazGlavna : ContentPage
    {
        public UlazGlavna()
        {
            // Builds the controls declared in the companion XAML; nothing on the page exists
            // before this call.
            InitializeComponent();

        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // A new page instance is created on every click, so each visit starts with fresh
            // state.
            await Navigation.PushAsync(new Ulazi.UlazOdDobavljaca());
        }

        #region dokumenti u pripremi
        private async void btndokupripremi_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Ulazi.UlaziPriprema());
        }


        #endregion

        private async void btnnalogzadopunu_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Narudzbe.NarudzbeAktivne());
        }

        private async void btnslobodanulaz_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Ulazi.UlazSlobodan());
        }

        private void btnzaduzenjeid_Clicked(object sender, EventArgs e)
        {

        }
    }
}
