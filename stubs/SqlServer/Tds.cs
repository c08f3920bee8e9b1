// Stand-in SQL Server: the TDS 7.4 wire format that System.Data.SqlClient speaks (messages in
// packets, the data types it sends as parameters and reads in results, the response tokens).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace SqlServer
{
    /// <summary>A value with its TDS type, as a parameter arrives or a column leaves.</summary>
    public class Vrijednost
    {
        public string Ime;
        public bool Izlazni;
        public byte[] TipInfo;
        public object Podatak;
    }

    public class Kolona
    {
        public string Ime;
        public byte Tip;
        public int Duzina;
        public byte Preciznost, Skala;
    }

    public class Tabela
    {
        public List<Kolona> Kolone = new List<Kolona>();
        public List<object[]> Redovi = new List<object[]>();
    }

    /// <summary>Reads and writes TDS messages on one connection.</summary>
    public class TdsVeza
    {
        /// <summary>
        /// Every nvarchar column and the login's collation change carry this one fixed collation,
        /// whatever the data holds; SQL Server sends the column's or the database's own collation.
        /// </summary>
        static readonly byte[] Kolacija = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        static readonly Encoding Win1252;
        readonly NetworkStream tok;
        public int VelicinaPaketa = 4096;

        static TdsVeza()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Win1252 = Encoding.GetEncoding(1252);
        }

        public TdsVeza(NetworkStream tok) => this.tok = tok;

        /// <summary>The next message: its type and its bytes; null when the client has gone.</summary>
        public (byte, byte[])? Citaj()
        {
            var poruka = new MemoryStream();
            byte tip = 0;
            var zaglavlje = new byte[8];
            while (true)
            {
                if (!Procitaj(zaglavlje)) return null;
                tip = zaglavlje[0];
                var duzina = (zaglavlje[2] << 8) | zaglavlje[3];
                var sadrzaj = new byte[duzina - 8];
                if (!Procitaj(sadrzaj)) return null;
                poruka.Write(sadrzaj, 0, sadrzaj.Length);
                // Only the end-of-message bit of the status byte is read. A reset-connection flag
                // in it resets nothing here, unlike SQL Server, which clears the session's state
                // first.
                if ((zaglavlje[1] & 0x01) != 0) return (tip, poruka.ToArray());
            }
        }

        bool Procitaj(byte[] bafer)
        {
            for (int n = 0; n < bafer.Length;)
            {
                int k = tok.Read(bafer, n, bafer.Length - n);
                if (k <= 0) return false;
                n += k;
            }
            return true;
        }

        /// <summary>Sends one message in packets of the negotiated size.</summary>
        public void Posalji(byte tip, byte[] poruka)
        {
            int dio = VelicinaPaketa - 8, id = 1;
            for (int od = 0; od < poruka.Length || od == 0; od += dio)
            {
                int n = Math.Min(dio, poruka.Length - od);
                bool zadnji = od + n >= poruka.Length;
                var paket = new byte[n + 8];
                paket[0] = tip;
                paket[1] = (byte)(zadnji ? 0x01 : 0x00);
                paket[2] = (byte)((n + 8) >> 8);
                paket[3] = (byte)(n + 8);
                // Bytes 4 and 5, the session id, stay zero in every packet, where SQL Server fills
                // in the connection's SPID.
                paket[6] = (byte)id++;
                Buffer.BlockCopy(poruka, od, paket, 8, n);
                tok.Write(paket, 0, paket.Length);
                if (zadnji) break;
            }
        }

        // ---- the client's messages ----

        public static string Ucs2(byte[] b, int od, int znakova) => Encoding.Unicode.GetString(b, od, znakova * 2);

        /// <summary>LOGIN7: the requested packet size and database.</summary>
        public static (int, string) Prijava(byte[] b)
        {
            int paket = BitConverter.ToInt32(b, 8);
            int od = BitConverter.ToUInt16(b, 36 + 8 * 4), n = BitConverter.ToUInt16(b, 36 + 8 * 4 + 2);
            return (paket, Ucs2(b, od, n));
        }

        /// <summary>
        /// Only the total length of ALL_HEADERS is used, to skip them. The transaction descriptor
        /// inside is ignored, so statements are not tied to a transaction as they are on SQL
        /// Server.
        /// </summary>
        public static int PreskociZaglavlja(byte[] b) => b.Length >= 4 ? BitConverter.ToInt32(b, 0) : 0;

        /// <summary>RPC: the procedure (a name, or a number for the system ones) and its parameters.</summary>
        public static (string, int, List<Vrijednost>) Poziv(byte[] b)
        {
            int i = PreskociZaglavlja(b);
            string ime = null;
            int broj = 0;
            int duzina = BitConverter.ToUInt16(b, i);
            i += 2;
            if (duzina == 0xFFFF) { broj = BitConverter.ToUInt16(b, i); i += 2; }
            else { ime = Ucs2(b, i, duzina); i += duzina * 2; }
            // The call's option flags are skipped unread, so options such as recompile or
            // no-metadata change nothing.
            i += 2;
            var parametri = new List<Vrijednost>();
            // Parameters are read up to the first batch separator, and the rest of the message is
            // dropped. Only the first of several batched calls runs, where SQL Server runs each.
            while (i < b.Length && b[i] != 0xFF && b[i] != 0xFE)
            {
                var p = new Vrijednost();
                int n = b[i++];
                p.Ime = Ucs2(b, i, n);
                i += n * 2;
                p.Izlazni = (b[i++] & 0x01) != 0;
                int tipOd = i;
                var tip = b[i++];
                i += DuzinaTipInfo(tip, b, i);
                p.TipInfo = b.Skip(tipOd).Take(i - tipOd).ToArray();
                p.Podatak = CitajVrijednost(p.TipInfo, b, ref i);
                parametri.Add(p);
            }
            return (ime, broj, parametri);
        }

        static int DuzinaTipInfo(byte tip, byte[] b, int i)
        {
            switch (tip)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24: return 1;
                case 0x6A: case 0x6C: return 3;
                case 0x28: return 0;
                case 0x29: case 0x2A: case 0x2B: return 1;
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: return 7;
                case 0xA5: case 0xAD: return 2;
                default:
                    if (tip >= 0x30 && tip <= 0x7F) return 0;
                    // Types outside this table, such as XML, UDT or table-valued parameters, throw
                    // here, and the caller turns that into an error reply; SQL Server accepts
                    // them.
                    throw new NotSupportedException("parameter type 0x" + tip.ToString("X2"));
            }
        }

        static object CitajVrijednost(byte[] tipInfo, byte[] b, ref int i)
        {
            byte tip = tipInfo[0];
            switch (tip)
            {
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                {
                    bool plp = BitConverter.ToUInt16(tipInfo, 1) == 0xFFFF;
                    byte[] bajti;
                    if (plp)
                    {
                        ulong ukupno = BitConverter.ToUInt64(b, i);
                        i += 8;
                        if (ukupno == ulong.MaxValue) return DBNull.Value;
                        var m = new MemoryStream();
                        for (int n; (n = BitConverter.ToInt32(b, i)) != 0; i += n) { i += 4; m.Write(b, i, n); }
                        i += 4;
                        bajti = m.ToArray();
                    }
                    else
                    {
                        int n = BitConverter.ToUInt16(b, i);
                        i += 2;
                        if (n == 0xFFFF) return DBNull.Value;
                        bajti = b.Skip(i).Take(n).ToArray();
                        i += n;
                    }
                    if (tip == 0xE7 || tip == 0xEF) return Encoding.Unicode.GetString(bajti);
                    // varchar and char parameters are decoded as code page 1252 whatever collation
                    // the client sent with them, unlike SQL Server, which uses that collation.
                    if (tip == 0xA7 || tip == 0xAF) return Win1252.GetString(bajti);
                    return bajti;
                }
            }
            int duzina;
            if (tip >= 0x30 && tip <= 0x7F && tip != 0x6A && tip != 0x6C && tip != 0x6D && tip != 0x6E && tip != 0x6F && tip != 0x68 && tip != 0x26)
                duzina = tip == 0x30 || tip == 0x32 ? 1 : tip == 0x34 ? 2 : tip == 0x38 || tip == 0x3B || tip == 0x3A || tip == 0x7A ? 4 : 8;
            else
                duzina = b[i++];
            if (duzina == 0) return DBNull.Value;
            var v = b.Skip(i).Take(duzina).ToArray();
            i += duzina;
            switch (tip)
            {
                case 0x26: case 0x38: case 0x30: case 0x34: case 0x7F:
                    return duzina == 1 ? v[0] : duzina == 2 ? BitConverter.ToInt16(v, 0) : duzina == 4 ? BitConverter.ToInt32(v, 0) : (object)BitConverter.ToInt64(v, 0);
                case 0x68: case 0x32:
                    return v[0] != 0;
                case 0x6D: case 0x3B: case 0x3E:
                    return duzina == 4 ? BitConverter.ToSingle(v, 0) : BitConverter.ToDouble(v, 0);
                case 0x6E: case 0x3C: case 0x7A:
                    return (duzina == 4 ? BitConverter.ToInt32(v, 0) : ((long)BitConverter.ToInt32(v, 0) << 32) | BitConverter.ToUInt32(v, 4)) / 10000m;
                case 0x6A: case 0x6C:
                {
                    var iznos = new decimal(BitConverter.ToInt32(Dopuni(v, 1, 4), 0), BitConverter.ToInt32(Dopuni(v, 5, 4), 0),
                        BitConverter.ToInt32(Dopuni(v, 9, 4), 0), v[0] == 0, tipInfo[3]);
                    return iznos;
                }
                case 0x6F: case 0x3D: case 0x3A:
                    if (duzina == 4) return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(v, 0)).AddMinutes(BitConverter.ToUInt16(v, 2));
                    return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(v, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(v, 4) * 10 / 3.0));
                case 0x28:
                    return new DateTime(1, 1, 1).AddDays(v[0] | v[1] << 8 | v[2] << 16);
                case 0x2A:
                {
                    int skala = tipInfo[1], t = duzina - 3;
                    long vrijeme = 0;
                    for (int k = t - 1; k >= 0; k--) vrijeme = vrijeme << 8 | v[k];
                    for (int k = skala; k < 7; k++) vrijeme *= 10;
                    return new DateTime(1, 1, 1).AddDays(v[t] | v[t + 1] << 8 | v[t + 2] << 16).AddTicks(vrijeme);
                }
                case 0x24:
                    return new Guid(v);
                default:
                    throw new NotSupportedException("parameter type 0x" + tip.ToString("X2"));
            }
        }

        static byte[] Dopuni(byte[] v, int od, int n)
        {
            var r = new byte[n];
            if (od < v.Length) Array.Copy(v, od, r, 0, Math.Min(n, v.Length - od));
            return r;
        }

        // ---- the server's tokens ----

        public class Odgovor
        {
            readonly MemoryStream m = new MemoryStream();
            readonly BinaryWriter w;

            public Odgovor() => w = new BinaryWriter(m, Encoding.Unicode);

            public byte[] Bajti => m.ToArray();

            void BVarchar(string s) { s = s ?? ""; w.Write((byte)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }

            void UsVarchar(string s) { s = s ?? ""; w.Write((ushort)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }

            public void Promjena(byte tip, string nova)
            {
                var b = Encoding.Unicode.GetBytes(nova);
                w.Write((byte)0xE3);
                w.Write((ushort)(1 + 1 + b.Length + 1));
                w.Write(tip);
                w.Write((byte)nova.Length);
                w.Write(b);
                w.Write((byte)0);
            }

            public void PromjenaKolacije()
            {
                w.Write((byte)0xE3);
                w.Write((ushort)(1 + 1 + 5 + 1));
                w.Write((byte)7);
                w.Write((byte)5);
                w.Write(Kolacija);
                w.Write((byte)0);
            }

            public void PromjenaTransakcije(byte tip, bool pocetak)
            {
                w.Write((byte)0xE3);
                w.Write((ushort)(1 + 1 + (pocetak ? 8 : 0) + 1 + (pocetak ? 0 : 8)));
                w.Write(tip);
                w.Write((byte)(pocetak ? 8 : 0));
                if (pocetak) w.Write(1L);
                w.Write((byte)(pocetak ? 0 : 8));
                if (!pocetak) w.Write(1L);
            }

            public void PrijavaPrihvacena()
            {
                const string program = "SqlServer stand-in";
                w.Write((byte)0xAD);
                w.Write((ushort)(1 + 4 + 1 + program.Length * 2 + 4));
                w.Write((byte)1);
                w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                BVarchar(program);
                w.Write(new byte[] { 15, 0, 0, 0 });
            }

            public void Greska(int broj, string poruka, string procedura)
            {
                var b = new MemoryStream();
                var g = new BinaryWriter(b, Encoding.Unicode);
                g.Write(broj);
                g.Write((byte)1);
                // Every error goes out with class 16, state 1, an empty server name and line
                // number 1, not the values SQL Server would report.
                g.Write((byte)16);
                g.Write((ushort)poruka.Length); g.Write(Encoding.Unicode.GetBytes(poruka));
                g.Write((byte)0);
                g.Write((byte)(procedura ?? "").Length); g.Write(Encoding.Unicode.GetBytes(procedura ?? ""));
                g.Write(1);
                w.Write((byte)0xAA);
                w.Write((ushort)b.Length);
                w.Write(b.ToArray());
            }

            /// <summary>DONE (0xFD), DONEPROC (0xFE) or DONEINPROC (0xFF).</summary>
            public void Kraj(byte token, ushort status, long redova)
            {
                w.Write(token);
                w.Write((ushort)(status | (redova >= 0 ? 0x10 : 0)));
                w.Write((ushort)0xC1);
                w.Write(redova >= 0 ? redova : 0);
            }

            public void Status(int vrijednost)
            {
                w.Write((byte)0x79);
                w.Write(vrijednost);
            }

            public void Rezultat(Tabela t)
            {
                w.Write((byte)0x81);
                w.Write((ushort)t.Kolone.Count);
                foreach (var k in t.Kolone)
                {
                    w.Write(0u);
                    // Every column is flagged nullable with user type 0, whatever the data allows;
                    // SQL Server sets these from the column's definition.
                    w.Write((ushort)0x0001);
                    TipInfo(k);
                    BVarchar(k.Ime);
                }
                foreach (var red in t.Redovi)
                {
                    w.Write((byte)0xD1);
                    for (int i = 0; i < t.Kolone.Count; i++) Podatak(t.Kolone[i], red[i]);
                }
            }

            void TipInfo(Kolona k)
            {
                w.Write(k.Tip);
                switch (k.Tip)
                {
                    case 0xE7:
                        w.Write((ushort)k.Duzina);
                        w.Write(Kolacija);
                        break;
                    case 0xA5:
                        w.Write((ushort)k.Duzina);
                        break;
                    case 0x6A:
                        w.Write((byte)k.Duzina);
                        w.Write(k.Preciznost);
                        w.Write(k.Skala);
                        break;
                    default:
                        w.Write((byte)k.Duzina);
                        break;
                }
            }

            public void Podatak(Kolona k, object v)
            {
                bool nema = v == null || v is DBNull;
                switch (k.Tip)
                {
                    case 0xE7:
                    case 0xA5:
                    {
                        var b = nema ? null : v is byte[] bb ? bb : Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
                        if (k.Duzina == 0xFFFF)
                        {
                            if (b == null) { w.Write(ulong.MaxValue); break; }
                            w.Write((ulong)b.Length);
                            if (b.Length > 0) { w.Write(b.Length); w.Write(b); }
                            w.Write(0);
                        }
                        else if (b == null) w.Write((ushort)0xFFFF);
                        else { w.Write((ushort)b.Length); w.Write(b); }
                        break;
                    }
                    default:
                        if (nema) { w.Write((byte)0); break; }
                        switch (k.Tip)
                        {
                            case 0x26:
                                w.Write((byte)k.Duzina);
                                if (k.Duzina == 4) w.Write(Convert.ToInt32(v, System.Globalization.CultureInfo.InvariantCulture)); else w.Write(Convert.ToInt64(v, System.Globalization.CultureInfo.InvariantCulture));
                                break;
                            case 0x68:
                                w.Write((byte)1);
                                w.Write((byte)(Convert.ToBoolean(v, System.Globalization.CultureInfo.InvariantCulture) ? 1 : 0));
                                break;
                            case 0x6D:
                                w.Write((byte)8);
                                w.Write(Convert.ToDouble(v, System.Globalization.CultureInfo.InvariantCulture));
                                break;
                            case 0x6A:
                            {
                                var d = Math.Round(Convert.ToDecimal(v, System.Globalization.CultureInfo.InvariantCulture), k.Skala);
                                var cijeli = decimal.Truncate(Math.Abs(d) * Stepen(k.Skala));
                                var dijelovi = decimal.GetBits(cijeli);
                                w.Write((byte)k.Duzina);
                                w.Write((byte)(d < 0 ? 0 : 1));
                                for (int i = 0; i < (k.Duzina - 1) / 4; i++) w.Write(i < 3 ? dijelovi[i] : 0);
                                break;
                            }
                            case 0x6F:
                            {
                                var t = Convert.ToDateTime(v, System.Globalization.CultureInfo.InvariantCulture);
                                var dani = (t.Date - new DateTime(1900, 1, 1)).Days;
                                var tik = (long)Math.Round(t.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                                if (tik >= 300L * 86400) { dani++; tik = 0; }
                                w.Write((byte)8);
                                w.Write(dani);
                                w.Write((uint)tik);
                                break;
                            }
                        }
                        break;
                }
            }

            static decimal Stepen(int skala)
            {
                decimal r = 1;
                for (int i = 0; i < skala; i++) r *= 10;
                return r;
            }

            /// <summary>An output parameter with the type it came in with.</summary>
            public void Izlaz(int redni, Vrijednost p)
            {
                w.Write((byte)0xAC);
                w.Write((ushort)redni);
                BVarchar(p.Ime);
                w.Write((byte)0x01);
                w.Write(0u);
                w.Write((ushort)0x0001);
                w.Write(p.TipInfo);
                var k = new Kolona { Tip = p.TipInfo[0] };
                switch (k.Tip)
                {
                    case 0xE7: case 0xEF: case 0xA7: case 0xAF:
                        k.Tip = 0xE7;
                        k.Duzina = BitConverter.ToUInt16(p.TipInfo, 1);
                        // varchar and char output parameters are refused with an exception, which
                        // the caller sends back as an error; SQL Server returns them.
                        if (p.TipInfo[0] != 0xE7 && p.TipInfo[0] != 0xEF) throw new NotSupportedException("varchar output");
                        break;
                    case 0x6A: case 0x6C:
                        k.Tip = 0x6A;
                        k.Duzina = p.TipInfo[1];
                        k.Preciznost = p.TipInfo[2];
                        k.Skala = p.TipInfo[3];
                        break;
                    default:
                        k.Duzina = p.TipInfo.Length > 1 ? p.TipInfo[1] : 0;
                        break;
                }
                Podatak(k, p.Podatak);
            }
        }

        /// <summary>The PRELOGIN answer: no encryption, no MARS.</summary>
        public static byte[] PredPrijava()
        {
            var opcije = new (byte, byte[])[]
            {
                (0x00, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }),
                (0x01, new byte[] { 0x02 }),
                (0x02, new byte[] { 0x00 }),
                (0x03, new byte[0]),
                (0x04, new byte[] { 0x00 }),
            };
            var m = new MemoryStream();
            int od = opcije.Length * 5 + 1;
            foreach (var (token, podaci) in opcije)
            {
                m.WriteByte(token);
                m.WriteByte((byte)(od >> 8)); m.WriteByte((byte)od);
                m.WriteByte((byte)(podaci.Length >> 8)); m.WriteByte((byte)podaci.Length);
                od += podaci.Length;
            }
            m.WriteByte(0xFF);
            foreach (var (_, podaci) in opcije) m.Write(podaci, 0, podaci.Length);
            return m.ToArray();
        }
    }
}
