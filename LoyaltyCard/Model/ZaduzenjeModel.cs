/*
 * Defines ZaduzenjeStavkaModel, which holds two strings, Sn and Materijal.
 */
namespace LoyaltyCard.Model
{
    public class ZaduzenjeStavkaModel
    {
        public string Sn { get; set; }

        public string Materijal { get; set; }
    }
}
