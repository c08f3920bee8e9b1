/*
 * Pairs an int Id with the string Pitanje, with no behaviour.
 */
namespace LoyaltyCard.Model
{
    public class SigurnosnaPitanjaModel
    {
        public int Id { get; set; }
        public string Pitanje { get; set; }
    }
}
