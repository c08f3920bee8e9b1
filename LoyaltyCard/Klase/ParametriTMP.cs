/*
 * Holds process-wide values in public static fields, each with a set_/get_ pair that only writes
 * or reads that field, so all code in the process sees one shared copy. The connection settings
 * IpAdresa, Port, Baza, UserName and Password are read by Konekcije.getSqlServer_Konektor each
 * time it builds a connection, so they must be set first. Nothing here validates, copies or resets
 * a value: string fields start as null and BrojPaketa as 0 until something assigns them.
 */
namespace LoyaltyCard.Klase
{
    /// <summary>
    /// No locking is used, so when several threads set the same field the last write wins and
    /// readers may see either value.
    /// </summary>
    public class ParametriTMP
    {
        /// <summary>
        /// The fields are public as well as exposed through accessors, so a direct assignment such
        /// as ParametriTMP.Baza = x has the same effect as set_Baza(x), and later reads by either
        /// route see it.
        /// </summary>
        public static string SkladisteId;
        /// <summary>
        /// IpAdresa and Port are joined as "IpAdresa,Port" into the Data Source of each new
        /// connection string. A null part is concatenated as empty text.
        /// </summary>
        public static string IpAdresa;
        public static string Port;
        public static string Baza;
        public static string UserName;
        /// <summary>
        /// Password is stored exactly as given and copied into every connection string built after
        /// it is set.
        /// </summary>
        public static string Password;
        public static string IMEI;
        public static string BrojDokumenta;
        public static string BrojNarudzbe;
        public static string NazivPartnera;
        public static string Referenca;
        public static string Napomena;
        public static string TipDokumenta;
        public static string BrojStavke;
        public static string Korisnik;
        public static string BrojTmpDokumenta;
        public static string Rampa;
        public static string DostavnoMjesto;
        public static string BrojPodNarudzbe;
        public static string OtpremnaZona;
        public static string SifraPartnera;
        public static string TmpSSCC;
        public static string TmpIzlaznaLokacija;
        public static string TmpStatusForme;
        public static string SifraKomitenta;
        /// <summary>
        /// BrojPaketa is the only int field. It reads as 0 rather than null before set_BrojPaketa
        /// is called, so 0 cannot be told apart from never set.
        /// </summary>
        public static int BrojPaketa;
        public static string BrojKartice;
        public static string ImeiPrezime;
        public static string Adresa;
        public static string Grad;
        public static string Telefon;
        public static string Email;
        public static string Tip;
        public static string Status;

        // incializacija varijable
        public static void set_Status(string kom)
        {
            // Overwrites any earlier value, and passing null returns the field to its starting
            // null.
            Status= kom;
        }
        /// <summary>
        /// Returns the current shared value, or null if nothing has set it yet.
        /// </summary>
        public static string get_Status()
        {
            return Status;
        }

        // incializacija varijable
        public static void set_Tip(string kom)
        {
            Tip = kom;
        }
        public static string get_Tip()
        {
            return Tip;
        }

        // incializacija varijable
        public static void set_Email(string kom)
        {
            Email = kom;
        }
        public static string get_Email()
        {
            return Email;
        }

        // incializacija varijable
        public static void set_Telefon(string kom)
        {
            Telefon = kom;
        }
        public static string get_Telefon()
        {
            return Telefon;
        }

        // incializacija varijable
        public static void set_Grad(string kom)
        {
            Grad = kom;
        }
        public static string get_Grad()
        {
            return Grad;
        }

        // incializacija varijable
        public static void set_Adresa(string kom)
        {
            Adresa = kom;
        }
        public static string get_Adresa()
        {
            return Adresa;
        }

        // incializacija varijable
        public static void set_ImeiPrezime(string kom)
        {
            ImeiPrezime = kom;
        }
        public static string get_ImeiPrezime()
        {
            return ImeiPrezime;
        }

        // incializacija varijable
        public static void set_BrojKartice(string kom)
        {
            BrojKartice = kom;
        }
        public static string get_BrojKartice()
        {
            return BrojKartice;
        }

        // incializacija varijable
        public static void set_BrojPaketa(int kom)
        {
            // Unlike the other setters this one takes an int, so no parsing happens here and a
            // caller holding text must convert it first.
            BrojPaketa = kom;
        }
        public static int get_BrojPaketa()
        {
            return BrojPaketa;
        }

        // incializacija varijable
        public static void set_SifraKomitenta(string kom)
        {
            SifraKomitenta = kom;
        }
        public static string get_SifraKomitenta()
        {
            return SifraKomitenta;
        }

        // incializacija varijable
        public static void set_TmpStatusForme(string kor)
        {
            // The Tmp-prefixed fields behave like the rest: nothing clears them, so a value left
            // by one use stays visible to the next until it is overwritten.
            TmpStatusForme = kor;
        }
        public static string get_TmpStatusForme()
        {
            return TmpStatusForme;
        }

        // incializacija varijable
        public static void set_TmpIzlaznaLokacija(string kor)
        {
            TmpIzlaznaLokacija = kor;
        }
        public static string get_TmpIzlaznaLokacija()
        {
            return TmpIzlaznaLokacija;
        }

        // incializacija varijable
        public static void set_TmpSSCC(string kor)
        {
            // Each field holds one value for the whole process, so a second set replaces the
            // first, and a caller needing both must read the first before setting again.
            TmpSSCC = kor;
        }
        public static string get_TmpSSCC()
        {
            return TmpSSCC;
        }

        // incializacija varijable
        public static void set_SifraPartnera(string kor)
        {
            SifraPartnera = kor;
        }
        public static string get_SifraPartnera()
        {
            return SifraPartnera;
        }

        // incializacija varijable
        public static void set_OtpremnaZona(string kor)
        {
            OtpremnaZona = kor;
        }
        public static string get_OtpremnaZona()
        {
            return OtpremnaZona;
        }

        // incializacija varijable
        public static void set_BrojPodNarudzbe(string kor)
        {
            BrojPodNarudzbe = kor;
        }
        public static string get_BrojPodNarudzbe()
        {
            return BrojPodNarudzbe;
        }

        // incializacija varijable
        public static void set_DostavnoMjesto(string kor)
        {
            DostavnoMjesto = kor;
        }
        public static string get_DostavnoMjesto()
        {
            return DostavnoMjesto;
        }

        // incializacija varijable
        public static void set_Rampa(string kor)
        {
            Rampa = kor;
        }
        public static string get_Rampa()
        {
            return Rampa;
        }

        // incializacija varijable
        public static void set_BrojTmpDokumenta(string kor)
        {
            BrojTmpDokumenta = kor;
        }
        public static string get_BrojTmpDokumenta()
        {
            return BrojTmpDokumenta;
        }

        // incializacija varijable
        public static void set_Korisnik(string kor)
        {
            // Korisnik is kept as plain text with no check on format or content, like every other
            // string field here.
            Korisnik = kor;
        }
        public static string get_Korisnik()
        {
            return Korisnik;
        }

        // incializacija varijable
        public static void set_BrojStavke(string bs)
        {
            BrojStavke = bs;
        }
        public static string get_BrojStavke()
        {
            return BrojStavke;
        }

        // incializacija varijable
        public static void set_TipDokumenta(string td)
        {
            TipDokumenta = td;
        }
        public static string get_TipDokumenta()
        {
            return TipDokumenta;
        }

        // incializacija varijable
        public static void set_Napomena(string nap)
        {
            Napomena = nap;
        }
        public static string get_Napomena()
        {
            return Napomena;
        }

        // incializacija varijable
        public static void set_SkladisteId(string skl)
        {
            SkladisteId = skl;
        }
        public static string get_SkladisteId()
        {
            return SkladisteId;
        }

        // incializacija varijable
        public static void set_IpAdresa(string Ip)
        {
            // A new address affects only connections created after this call. A SqlConnection
            // already built by Konekcije keeps the string it was created with.
            IpAdresa = Ip;
        }
        public static string get_IpAdresa()
        {
            return IpAdresa;
        }

        // incializacija varijable
        public static void set_Port(string prt)
        {
            // Port is stored as a string and inserted into the connection string without checks,
            // so a value that is not a port number shows up as an error only when the connection
            // is opened.
            Port = prt;
        }
        public static string get_Port()
        {
            return Port;
        }


        // incializacija varijable
        public static void set_Baza(string bz)
        {
            // Becomes the Initial Catalog of connections built after this call.
            Baza = bz;
        }
        public static string get_Baza()
        {
            return Baza;
        }


        // incializacija varijable
        public static void set_UserName(string un)
        {
            // UserName is read together with Password as the User ID and Password keys of SQL
            // Server authentication in getSqlServer_Konektor.
            UserName = un;
        }
        public static string get_UserName()
        {
            return UserName;
        }


        // incializacija varijable
        public static void set_Password(string pwd)
        {
            // Changing the password does not affect connections that are already built or open,
            // because each one holds its own copy of the connection string.
            Password = pwd;
        }
        public static string get_Password()
        {
            return Password;
        }


        // incializacija varijable
        public static void set_IMEI(string im)
        {
            IMEI = im;
        }
        public static string get_IMEI()
        {
            return IMEI;
        }

        // incializacija varijable
        public static void set_BrojDokumenta(string brdok)
        {
            BrojDokumenta = brdok;
        }
        public static string get_BrojDokumenta()
        {
            return BrojDokumenta;
        }

        // incializacija varijable
        public static void set_BrojNarudzbe(string brnar)
        {
            // Setting BrojNarudzbe leaves BrojPodNarudzbe unchanged, since no setter here touches
            // any field but its own.
            BrojNarudzbe = brnar;
        }
        public static string get_BrojNarudzbe()
        {
            return BrojNarudzbe;
        }

        // incializacija varijable
        public static void set_NazivPartnera(string nazpar)
        {
            NazivPartnera = nazpar;
        }
        public static string get_NazivPartnera()
        {
            return NazivPartnera;
        }

        // incializacija varijable
        public static void set_Referenca(string refer)
        {
            // Setters accept any string, including empty text, and store it without trimming.
            Referenca = refer;
        }
        public static string get_Referenca()
        {
            // Getters return the stored string reference itself, and strings are immutable, so a
            // caller cannot change the shared value through the returned reference.
            return Referenca;
        }

    }
}
