/*
 * Holds one row as six string properties; minkomadi and maxkomadi are text, so any numeric
 * comparison needs parsing first.
 */
namespace LoyaltyCard.Model
{
    public class AdresiranjeLokacijaModel
    {
        public string lokacijaid { get; set; }
        public string pozicija { get; set; }
        public string idartikal { get; set; }
        public string nazivartikla { get; set; }
        public string minkomadi { get; set; }
        public string maxkomadi { get; set; }
    }
}
