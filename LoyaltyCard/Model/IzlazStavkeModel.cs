/*
 * Holds one row of thirteen string properties, KolNar, KolIsp and Razlika among them.
 */
namespace LoyaltyCard.Model
{
    public class IzlazStavkeModel
    {
        public string Rb { get; set; }
        public string SifArt { get; set; }
        public string NazArt { get; set; }
        public string KolNar { get; set; }
        public string KolIsp { get; set; }
        public string SSCC { get; set; }
        public string Lokacija { get; set; }
        public string Tip { get; set; }
        public string Obradjeno { get; set; }
        public string UnosSn { get; set; }
        public string LokacijaId { get; set; }
        public string PrimarniBarKod { get; set; }
        /// <summary>
        /// Razlika is stored as its own string, not derived from KolNar and KolIsp, so whoever
        /// fills the row has to set it.
        /// </summary>
        public string Razlika { get; set; }


    }
}
