/*
 * Pairs two strings, KodIj and Naziv, with no behaviour.
 */
namespace LoyaltyCard.Model
{
    public class IzborneJediniceModel
    {
        public string KodIj { get; set; }
        public string Naziv { get; set; }
    }
}
