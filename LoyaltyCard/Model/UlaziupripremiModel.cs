/*
 * Holds one row of ten strings plus a DateTime DatumDokumenta; BrojStavki and RampaId are text
 * like the rest.
 */
using System;

namespace LoyaltyCard.Model
{
    public class UlaziupripremiModel
    {
        public string BrojDokumenta { get; set; }
        /// <summary>
        /// DateTime cannot be null, so an unset date reads as DateTime.MinValue.
        /// </summary>
        public DateTime DatumDokumenta { get; set; }
        public string SifraDobavljaca { get; set; }
        public string NazivDobavljaca { get; set; }
        public string BrojStavki { get; set; }
        public string Napomena { get; set; }
        public string Korisnik { get; set; }
        public string Status { get; set; }
        public string BrojNarudzbeErp { get; set; }
        public string BrojNarudzbe { get; set; }
        public string RampaId { get; set; }
    }
}
