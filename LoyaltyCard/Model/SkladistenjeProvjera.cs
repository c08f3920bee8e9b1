/*
 * Holds one row of eight strings plus a DateTime RokTrajanja, which is why System is imported.
 */
using System;

namespace LoyaltyCard.Model
{
    public class SkladistenjeProvjera
    {
        public string SifraLokacije { get; set; }
        public string Lokacija { get; set; }
        public string Sscc { get; set; }
        public string SifraArtikla { get; set; }
        public string NazivArtikla { get; set; }
        public string Kolicina { get; set; }
        public string Jci { get; set; }
        public string Lot { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime RokTrajanja { get; set; }
    }
}
