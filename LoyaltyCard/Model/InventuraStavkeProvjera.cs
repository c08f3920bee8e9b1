/*
 * Holds one row of string identifiers and a string quantity plus a DateTime RokTrajanja, which is
 * why System is imported.
 */
using System;

namespace LoyaltyCard.Model
{
    public class InventuraStavkeProvjera
    {
        public string Rbr { get; set; }
        public string LokacijaID { get; set; }
        public string SifraLokacije { get; set; }
        public string SSCC { get; set; }
        public string ArtikalId { get; set; }
        public string NazivArtikla { get; set; }
        public string Kolicina { get; set; }
        public string Lot { get; set; }
        /// <summary>
        /// DateTime cannot be null, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime RokTrajanja { get; set; }
    }
}
