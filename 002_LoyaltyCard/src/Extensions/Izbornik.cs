using DevExpress.XamarinForms.Navigation;
using LoyaltyCard.Extensions;

namespace LoyaltyCard.Extensions
{
}
