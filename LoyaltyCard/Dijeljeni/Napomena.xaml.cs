/*
 * Edits a note held in ParametriTMP: each time the page appears it loads the note into the text
 * box and focuses it, and the toolbar button saves the text back.
 */
using LoyaltyCard.Klase;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Dijeljeni
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Napomena : ContentPage
    {
        public Napomena()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            txtnapomena.Text = ParametriTMP.get_Napomena();
            txtnapomena.Focus();
        }

        private async void ToolbarItem_Clicked(object sender, System.EventArgs e)
        {
            // Saves whatever the box holds, including an empty text, without checking it.
            ParametriTMP.set_Napomena(txtnapomena.Text);
            await DisplayAlert("Info...", "Napomena je spremljena.", "Ok");
        }
    }
}
