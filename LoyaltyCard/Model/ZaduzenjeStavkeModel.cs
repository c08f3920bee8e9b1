/*
 * Holds five strings; Kolicina and KolicinaR are text, so any arithmetic on them needs parsing.
 */
namespace LoyaltyCard.Model

{
    public class ZaduzenjeStavkeModel
    {
        public string SifraArtikla { get; set; }
        public string NazivArtikla { get; set; }
        public string SN { get; set; }
        public string Kolicina { get; set; }
        public string KolicinaR { get; set; }
    }
}
