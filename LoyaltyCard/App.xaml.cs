using System;
using System.IO;
using DevExpress.XamarinForms.Navigation;
using LoyaltyCard.Extensions;
using LoyaltyCard.Model;
using Plugin.FirebasePushNotification;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
namespace LoyaltyCard
{
    public partial class App : INavigationApplication
    {
        /// <summary>
        /// Chooses the first page from stored settings: a signed-in member goes straight to
        /// Izbornik, anyone else lands on Login whatever KorisnikID holds.
        /// </summary>
        public App()
        {
            InitializeComponent();
            if (Settings.KorisnikLogiran)
            {
                MainPage = new NavigationPageEx(new Izbornik());
            }

            else if (Settings.KorisnikID == 0)
            {
                MainPage = new NavigationPageEx(new Login());
            }
            else
            {
                MainPage = new NavigationPageEx(new Login());
            }

        }
        /// <summary>
        /// Exposes the root page's navigation stack so callers can push pages through the
        /// application object.
        /// </summary>
        public INavigation Navigation => MainPage.Navigation;

        readonly SQLiteHelper myDB = new SQLiteHelper(
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LoyaltyCard.db3"));

        /// <summary>
        /// The running app's local database, one SQLite file in the app's data folder.
        /// </summary>
        public static SQLiteHelper MyDB => ((App)Current).myDB;

        protected override void OnStart()
        {
            // Subscribes on start and on resume, and unsubscribes on sleep, so only one handler is
            // attached while the app is in the foreground.
            FirebasePushNotificationManager.Current.OnTokenRefresh += Current_OnTokenRefresh;
        }
        /// <summary>
        /// Sends the current push token once a member has signed in, since a refresh may have fired
        /// before any member id existed.
        /// </summary>
        public void NakonPrijave()
        {
            Mina.ObnoviTokenNotifikacija(FirebasePushNotificationManager.CurrentToken);
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
            FirebasePushNotificationManager.Current.OnTokenRefresh -= Current_OnTokenRefresh;
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
            FirebasePushNotificationManager.Current.OnTokenRefresh += Current_OnTokenRefresh;
        }
        private void Current_OnTokenRefresh(object source, FirebasePushNotificationTokenEventArgs e)
        {
            // Token refreshes are forwarded only when a member id is stored; with zero there is no
            // member to tie the token to.
            if(Settings.KorisnikID > 0)
            Mina.ObnoviTokenNotifikacija(e.Token);
        }

    }
}
