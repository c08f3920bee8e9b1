using Xamarin.Essentials;

namespace LoyaltyCard.Extensions
{
    /// <summary>
    /// Stored settings of the signed-in user; they are kept across starts.
    /// </summary>
    public static class Settings
    {
        public static bool KorisnikLogiran
        {
            get => Preferences.Get(nameof(KorisnikLogiran), false);
            set => Preferences.Set(nameof(KorisnikLogiran), value);
        }

        public static int KorisnikID
        {
            get => Preferences.Get(nameof(KorisnikID), 0);
            set => Preferences.Set(nameof(KorisnikID), value);
        }
    }
}
