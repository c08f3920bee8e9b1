// Stand-in for Plugin.FirebasePushNotification (not served by NuGet here): the device's token.
// As on a phone, a token is issued once the app listens for it, and OnTokenRefresh reports it.
using System;
using System.Threading;

namespace Plugin.FirebasePushNotification
{
    public class FirebasePushNotificationTokenEventArgs : EventArgs
    {
        public FirebasePushNotificationTokenEventArgs(string token) => Token = token;

        public string Token { get; }
    }

    public delegate void FirebasePushNotificationTokenEventHandler(object source, FirebasePushNotificationTokenEventArgs e);

    public interface IFirebasePushNotification
    {
        event FirebasePushNotificationTokenEventHandler OnTokenRefresh;
    }

    public class FirebasePushNotificationManager : IFirebasePushNotification
    {
        public static IFirebasePushNotification Current { get; } = new FirebasePushNotificationManager();

        public static string CurrentToken { get; private set; }

        FirebasePushNotificationTokenEventHandler tokenRefresh;

        public event FirebasePushNotificationTokenEventHandler OnTokenRefresh
        {
            add
            {
                tokenRefresh += value;
                if (CurrentToken != null) return;
                // The token is a random GUID in 32 hex digits, made once on the first
                // subscription; the real plugin gets its token from Firebase.
                CurrentToken = Guid.NewGuid().ToString("N");
                var kontekst = SynchronizationContext.Current;
                SendOrPostCallback javi = _ => tokenRefresh?.Invoke(this, new FirebasePushNotificationTokenEventArgs(CurrentToken));
                if (kontekst != null) kontekst.Post(javi, null); else javi(null);
            }
            remove => tokenRefresh -= value;
        }
    }
}
