/*
 * Holds one row of nine strings; Kolicina and KolicinaNarucena are both text, so comparing them
 * requires parsing, and any field left unset is null.
 */
namespace LoyaltyCard.Model

{
    public class UlaziStavkeModel
    {
        public string Rbr { get; set; }

        public string SifraArtikla { get; set; }

        public string NazivArtikla { get; set; }
        
        public string Kolicina { get; set; }

        public string KolicinaNarucena { get; set; }
        
        public string JMJ { get; set; }
        
        public string SSCC { get; set; }

        public string Barkod { get; set; }

        public string Napomena { get; set; }
    }

}
