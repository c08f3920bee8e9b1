/*
 * Starts the Android app: on creation it initializes Essentials, user dialogs, push notifications,
 * the ZXing scanner and the DevExpress editors, then loads the shared Forms App. Permission
 * results are passed to the Essentials and ZXing handlers before the base activity sees them.
 */
using Acr.UserDialogs;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Plugin.FirebasePushNotification;

namespace LoyaltyCard.Droid
{
    /// <summary>
    /// Listing screen size and orientation changes here means rotating or resizing keeps this
    /// activity instead of recreating it, so the page state survives.
    /// </summary>
    [Activity(Label = "LoyaltyCard", Icon = "@drawable/logoorig", Theme = "@style/MainTheme", MainLauncher = true,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            UserDialogs.Init(this);
            FirebasePushNotificationManager.Initialize(this, false);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            ZXing.Net.Mobile.Forms.Android.Platform.Init();
            DevExpress.XamarinForms.Editors.Initializer.Init();
            // LoadApplication runs after every Init call, so App's pages can use those libraries
            // as soon as they are built.
            LoadApplication(new App());
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Each library gets the result, so its own pending permission request can complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            ZXing.Net.Mobile.Android.PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
