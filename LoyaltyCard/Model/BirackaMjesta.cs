/*
 * Holds one record with an int Id and seven strings; PsName and Lokacija each have a Cyr-suffixed
 * counterpart.
 */
namespace LoyaltyCard.Model
{
    public class BirackaMjesta
    {
        public int Id { get; set; }
        public string PsCode { get; set; }
        public string PsName { get; set; }
        public string PsNameCyr { get; set; }

        public string MunicipalityCode { get; set; }

        public string MunicipalityName { get; set; }

        public string Lokacija { get; set; }

        public string LokacijaCyr { get; set; }

    }
}
