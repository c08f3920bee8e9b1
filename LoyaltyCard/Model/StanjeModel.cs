/*
 * Holds seven string properties for one Kartica; amounts such as StanjeBodova and StanjeKM are
 * text, so arithmetic on them needs parsing first.
 */
namespace LoyaltyCard.Model
{
    public class StanjeModel
    {
        public string Kartica { get; set; }
        public string SkupljeniBodovi { get; set; }
        public string IskoristeniBodovi { get; set; }
        public string IznosSkupljeni { get; set; }
        public string IznosUtroseni { get; set; }
        public string StanjeBodova { get; set; }
        public string StanjeKM { get; set; }
    }
}
