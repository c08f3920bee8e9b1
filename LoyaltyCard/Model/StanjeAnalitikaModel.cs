/*
 * Holds one row where BrojBodova is an int and KM is a decimal, while Datum stays a string, so
 * date handling needs parsing.
 */
namespace LoyaltyCard.Model
{
    public class StanjeAnalitikaModel
    {
        public string Datum { get; set; }
        public string Prodavnica { get; set; }
        public string Kartica { get; set; }
        public int BrojBodova { get; set; }
        public decimal KM { get; set; }
        public string Tip { get; set; }
        public string SlovnaOznaka { get; set; }
    }
}
