/*
 * Wraps a single string Id and nothing else.
 */
namespace LoyaltyCard.Model
{
    public class KorisnikModel
    {
        public string Id { get; set; }
    }
}
