/*
 * Holds one row of strings plus a DateTime Datum and an int Brojstavki, both of which default to
 * their zero values.
 */
using System;

namespace LoyaltyCard.Model
{
    public class NarudzbeAktivniModel
    {
        public string Brojdokumenta { get; set; }

        public string Organizacija { get; set; }

        public string Nazivorganizacije { get; set; }

        public DateTime Datum { get; set; }

        public int Brojstavki { get; set; }

        public string Korisnik { get; set; }
    }

}
