/*
 * Holds five strings; Razlika is stored rather than computed from KolicinaNaruceno and
 * KolicinaZaprimljeno, so whoever fills the row must set it.
 */
namespace LoyaltyCard.Model
{
    public class UlazStavkeRazlikeModel
    {
        public string SifraArtikla { get; set; }
        public string NazivArtikla { get; set; }
        public string KolicinaNaruceno { get; set; }
        public string KolicinaZaprimljeno { get; set; }
        public string Razlika { get; set; }
    }
}
