/*
 * Holds one row of eleven string properties; Ukupno, Komisionirano, Otkazano and NijeObradjeno are
 * text like the rest, so any arithmetic on them needs explicit parsing.
 */
namespace LoyaltyCard.Model
{
    public class IzlazKontrolaModel
    {
        public string BrojDokumenta { get; set; }
        public string BrojPodDokumenta { get; set; }
        public string SSCC { get; set; }
        public string Status { get; set; }
        public string Ukupno { get; set; }
        public string Komisionirano { get; set; }
        public string Otkazano { get; set; }
        public string NijeObradjeno { get; set; }
        public string Korisnik { get; set; }
        public string Partner { get; set; }
        public string DostavnoMjesto { get; set; }
    }
}
