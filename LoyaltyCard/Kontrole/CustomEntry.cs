/*
 * Subclasses the Xamarin.Forms Entry without adding any behaviour, which gives it a type of its
 * own.
 */
using Xamarin.Forms;

namespace LoyaltyCard.Kontrole
{
    public class CustomEntry : Entry
    {
        public CustomEntry()
        {
        }
    }
}
