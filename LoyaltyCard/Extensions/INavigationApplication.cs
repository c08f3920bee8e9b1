using Xamarin.Forms;

namespace LoyaltyCard.Extensions
{
    /// <summary>
    /// An application whose navigation stack can be reached through the application object.
    /// </summary>
    public interface INavigationApplication
    {
        INavigation Navigation { get; }
    }
}
