/*
 * Holds one row of five strings; BrStv alone is an int, so it defaults to 0.
 */
namespace LoyaltyCard.Model
{
    public class InventureModel
    {
        public string BrInv { get; set; }
        public string TipInv { get; set; }
        public string NazovTipa { get; set; }
        public int BrStv { get; set; }
        public string Skl { get; set; }
        public string NazSkl { get; set; }
    }
}
