/*
 * Holds one row of eleven strings in which location fields and SSCC come in pairs, the second of
 * each suffixed 1, for example Lokacija and Lokacija1.
 */
namespace LoyaltyCard.Model
{
    public class IzlazStavkaIspravka
    {
        public string LokacijaId { get; set; }
        public string Lokacija { get; set; }
        public string Lokacija1Id { get; set; }
        public string Lokacija1 { get; set; }
        public string Sscc { get; set; }
        public string Sscc1 { get; set; }
        public string SifraArtikla { get; set; }
        public string Barkod { get; set; }
        public string NazivArtikla { get; set; }
        /// <summary>
        /// Both quantities are strings, so a difference between them can only be computed after
        /// parsing.
        /// </summary>
        public string KolicinaNaruceno { get; set; }
        public string KolicinaIsporuceno { get; set; }
    }
}
