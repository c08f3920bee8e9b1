/*
 * Holds an int Id and three strings: SaLokacije, NaLokaciju and Sn.
 */
namespace LoyaltyCard.Model

{
    public class PrenosStavkeModel
    {
        public int Id { get; set; }

        public string SaLokacije { get; set; }

        public string NaLokaciju { get; set; }

        public string Sn { get; set; }

    }
}
