/*
 * Code-behind for a XAML page whose two button handlers each push a fresh page onto the navigation
 * stack, Upgrade or Parametri.
 */
using DevExpress.XamarinForms.Editors.Native;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Sistem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SistemGlavna : ContentPage
    {
        public SistemGlavna()
        {
            // Loads the XAML markup, which creates the buttons and attaches these Clicked
            // handlers.
            InitializeComponent();
        }

        private async void btnnadogradnja_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Upgrade());
        }

        private async void btnparametri_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Parametri());
        }
    }
}
