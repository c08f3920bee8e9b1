/*
 * Pairs the ints KomitentId and Verzija with three strings; because Verzija is an int, it compares
 * as a number, unlike the string VerzijaOznaka.
 */
namespace LoyaltyCard.Model
{
    public class  UpgradeModel
    {
        public int KomitentId { get; set; }
        public int Verzija { get; set; }
        public string VerzijaOznaka { get; set; }
        public string Opis { get; set; }
        public string NazivFile { get; set; }

    }
}
