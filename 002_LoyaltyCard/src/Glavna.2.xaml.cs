using Xamarin.Forms;

namespace LoyaltyCard
{
	public partial class Glavna : TabbedPage
	{
    }
}
