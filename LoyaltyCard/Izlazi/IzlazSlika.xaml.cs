/*
 * Shows a page with an image fetched from a web address that includes the code passed to the
 * constructor, and titles the page with that code.
 */
using System;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Izlazi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IzlazSlika : ContentPage
    {
        private string sifraartikla;
        public IzlazSlika(string sifra)
        {
            InitializeComponent();
            // Kept so OnAppearing can build the title and the image address.
            this.sifraartikla = sifra;

        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                frmslika.Title = $"Slika za artikal: {sifraartikla}";
                // The image is cached and reused for five days, since TimeSpan(5, 0, 0, 0) is 5
                // days and 0 hours.
                slika.Source = new UriImageSource
                {
                    Uri = new
                    Uri($"https://app.catalog.example/slika.php?sifra={sifraartikla}"),

                    
                    CachingEnabled = true,
                    CacheValidity = new TimeSpan(5, 0, 0, 0)
                };
            }
            catch (Exception)
            {

                throw;
            }
        }

    }
}
