/*
 * A settings page whose logout button asks for confirmation, then calls App.MyDB.DeleteLogin for
 * tbl_Login and closes the process's main window.
 */
using System;
using System.Diagnostics;
using LoyaltyCard.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Sistem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Parametri : ContentPage
    {
        public Parametri()
        {
            InitializeComponent();
        }

        private async void btnodjavise_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The handler returns once this work is posted to the UI thread, so the outer
                // catch covers only the posting itself.
                Device.BeginInvokeOnMainThread(async () => 
                {
                    var radnja = await this.DisplayAlert("Pitanje", "Želite li se odjaviti ?", "Yes", "No");

                    if (radnja == true)
                    {
                        // Awaiting the delete first means the window closes only after ObrisiSve
                        // finishes, including any error alert it shows.
                        await ObrisiSve();
                        Process.GetCurrentProcess().CloseMainWindow();
                    }
                });
            }
            catch (Exception ex)
            {
                await this.DisplayAlert("Greška.", ex.Message.ToString(), "OK");
            }
        }
        private async System.Threading.Tasks.Task ObrisiSve() 
        {
            try 
            {
                // ObrisiSve shows a failure here as an alert and does not rethrow it, so the
                // caller still goes on to close the window.
                int upit = await App.MyDB.DeleteLogin<tbl_Login>();
            }
            catch(Exception ex) 
            {
                await this.DisplayAlert("Greška", ex.Message.ToString(), "Zatvori");
            }            
        }
    }
}
