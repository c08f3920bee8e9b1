/*
 * Holds one row of ten string fields plus a DateTime Datum, which is why System is imported.
 */
using System;

namespace LoyaltyCard.Model
{
    public class IzlaziAkviniModel
    {
        public string BrNar { get; set; }
        public string BrDok { get; set; }
        public string SifPart { get; set; }
        public string NazPart { get; set; }
        public string DostavnoMjesto { get; set; }
        public string BrPodNar { get; set; }
        public string BrArt { get; set; }
        public string Status { get; set; }
        public string Korisnik { get; set; }
        public string Napomena { get; set; }
        /// <summary>
        /// DateTime cannot be null, so this reads as DateTime.MinValue when never set.
        /// </summary>
        public DateTime Datum { get; set; }
    }
}
