/*
 * Holds one row of six strings; Kolicina is text, so it has to be parsed before any arithmetic.
 */
namespace LoyaltyCard.Model

{
    public class NarudzbeStavkeModel
    {
        public string Rbr { get; set; }

        public string SifraArtikla { get; set; }

        public string NazivArtikla { get; set; }
        
        public string Kolicina { get; set; }

        public string JMJ { get; set; }

        public string Barkod { get; set; }
    }

}
