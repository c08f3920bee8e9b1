using Xamarin.Forms;

namespace LoyaltyCard.Extensions
{
    /// <summary>
    /// The app's navigation frame: a NavigationPage on the first page.
    /// </summary>
    public class NavigationPageEx : NavigationPage
    {
        public NavigationPageEx(Page root) : base(root)
        {
        }
    }
}
