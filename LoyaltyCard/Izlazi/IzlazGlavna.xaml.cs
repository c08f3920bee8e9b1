using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Izlazi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IzlazGlavna : ContentPage
    {
        public IzlazGlavna()
        {
            // InitializeComponent builds the page from its XAML markup, so it must run before any
            // named control on the page is touched.
            InitializeComponent();
        }

        /// <summary>
        /// Each handler pushes a new page instance onto the navigation stack, so going back returns
        /// here and a fresh page is built on every tap.
        /// </summary>
        private async void btnkupac_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new IzlaziAktivni()); 
  
        }

        private async void btnKontrola_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new IzlazKontrola());
        }

        private async void btnkonsolidacija_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new IzlazKonsolidacija());
        }

        private async void btnzaduzenjeij_Clicked(object sender, EventArgs e)
        {
            // This target page lives in the Zaduzenje namespace rather than Izlazi.
            await Navigation.PushAsync(new Zaduzenje.IzborneJedinice());
        }
    }
}
