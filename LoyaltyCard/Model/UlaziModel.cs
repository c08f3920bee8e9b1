/*
 * Holds six string properties for one row; BrArt also stays text even when its content is numeric.
 */
namespace LoyaltyCard.Model
{
    public class UlaziModel
    {
        public string BrNar { get; set; }
        public string BrDok { get; set; }
        public string SifPart { get; set; }
        public string NazPart { get; set; }
        public string TipDok { get; set; }
        public string BrArt { get; set; }
    }
}
