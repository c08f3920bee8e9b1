/*
 * Pairs two strings, IdPartner and NazivPartnera, with no behaviour.
 */
namespace LoyaltyCard.Model
{
    public class KomitentiModel
    {
        public string IdPartner { get; set; }
        public string NazivPartnera { get; set; }
    }
}
