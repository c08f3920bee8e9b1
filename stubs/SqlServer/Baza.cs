// Stand-in SQL Server: the data, in SQLite. Tables and seed data come from baza.sql; each stored
// procedure is a SQL script of procedure.sql, run with its @parameters bound by name. Output
// parameters take the values of the script's final row when its columns are named after them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    public class Baza
    {
        /// <summary>
        /// The database lives only in memory, so each run starts again from baza.sql and nothing is
        /// kept once the process ends, unlike SQL Server, which keeps its data on disk.
        /// </summary>
        readonly SqliteConnection veza = new SqliteConnection("Data Source=:memory:");
        // Each procedure's scripts: one, or one for each value of a parameter (as T-SQL's IF @Tip = 1 ...).
        readonly Dictionary<string, List<(string Parametar, string Vrijednost, string Skripta)>> procedure =
            new Dictionary<string, List<(string, string, string)>>(StringComparer.OrdinalIgnoreCase);

        public Baza(string folder)
        {
            veza.Open();
            // getdate here returns text shaped as year-month-day hours:minutes:seconds, unlike SQL
            // Server's GETDATE, which returns a datetime value.
            veza.CreateFunction("getdate", () => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            // dio(@Str, n): the n-th field of a payload joined with '¤', as the app sends some.
            veza.CreateFunction("dio", (string tekst, long n) => (tekst ?? "").Split('¤').ElementAtOrDefault((int)n - 1) ?? "");
            Izvrsi(File.ReadAllText(Path.Combine(folder, "baza.sql")), new List<Vrijednost>());
            var tekst = File.ReadAllText(Path.Combine(folder, "procedure.sql"));
            var zaglavlja = Regex.Matches(tekst, @"^CREATE PROCEDURE (\w+)(?: WHEN (@\w+) = (\S+))? AS\r?$", RegexOptions.Multiline);
            for (int i = 0; i < zaglavlja.Count; i++)
            {
                var z = zaglavlja[i];
                var kraj = i + 1 < zaglavlja.Count ? zaglavlja[i + 1].Index : tekst.Length;
                if (!procedure.ContainsKey(z.Groups[1].Value)) procedure[z.Groups[1].Value] = new List<(string, string, string)>();
                procedure[z.Groups[1].Value].Add((z.Groups[2].Value, z.Groups[3].Value, tekst.Substring(z.Index + z.Length, kraj - z.Index - z.Length)));
            }
        }

        public class Ishod
        {
            public List<Tabela> Tabele = new List<Tabela>();
            public long Promjene = -1;
        }

        /// <summary>Runs a stored procedure; its output parameters get their values.</summary>
        public Ishod Procedura(string ime, List<Vrijednost> parametri)
        {
            ime = Regex.Replace(ime, @"^(\[?dbo\]?\.)", "", RegexOptions.IgnoreCase).Trim('[', ']');
            if (!procedure.TryGetValue(ime, out var varijante))
                throw new PogresnaNaredba(2812, "Could not find stored procedure '" + ime + "'.");
            var skripta = varijante.FirstOrDefault(v => v.Parametar != "" && parametri.Any(p =>
                string.Equals(p.Ime, v.Parametar, StringComparison.OrdinalIgnoreCase) && Convert.ToString(p.Podatak, CultureInfo.InvariantCulture) == v.Vrijednost));
            if (skripta.Skripta == null) skripta = varijante.FirstOrDefault(v => v.Parametar == "");
            // When no script variant fits the parameters, the call fails with number 50000,
            // whereas SQL Server runs a procedure's single body whatever its parameter values are.
            if (skripta.Skripta == null) throw new PogresnaNaredba(50000, ime + " has no script for these parameters.");
            var ishod = Izvrsi(skripta.Skripta, parametri);
            var izlazni = parametri.Where(p => p.Izlazni).ToList();
            var zadnja = ishod.Tabele.LastOrDefault();
            if (zadnja != null && izlazni.Count > 0 &&
                zadnja.Kolone.All(k => izlazni.Any(p => Isto(p.Ime, k.Ime))))
            {
                ishod.Tabele.Remove(zadnja);
                for (int i = 0; i < zadnja.Kolone.Count; i++)
                {
                    var p = izlazni.First(x => Isto(x.Ime, zadnja.Kolone[i].Ime));
                    p.Podatak = zadnja.Redovi.Count > 0 ? zadnja.Redovi[0][i] : DBNull.Value;
                }
            }
            return ishod;
        }

        static bool Isto(string parametar, string kolona) => string.Equals(parametar.TrimStart('@'), kolona, StringComparison.OrdinalIgnoreCase);

        /// <summary>Runs T-SQL text as SQLite takes it: without the dbo schema.</summary>
        public Ishod Tekst(string sql, List<Vrijednost> parametri) =>
            Izvrsi(Regex.Replace(sql, @"\[?dbo\]?\.", "", RegexOptions.IgnoreCase), parametri);

        Ishod Izvrsi(string sql, List<Vrijednost> parametri)
        {
            lock (veza)
            {
                using (var naredba = veza.CreateCommand())
                {
                    naredba.CommandText = sql;
                    var dati = parametri.Where(p => !string.IsNullOrEmpty(p.Ime))
                        .GroupBy(p => p.Ime, StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);
                    // A parameter the caller left out is NULL, as for a procedure's optional ones.
                    foreach (var ime in Regex.Matches(Bez(sql), @"@\w+").Cast<Match>().Select(m => m.Value).Distinct())
                        naredba.Parameters.AddWithValue(ime, dati.TryGetValue(ime, out var p) ? ZaSqlite(p.Podatak) : DBNull.Value);
                    var ishod = new Ishod();
                    try
                    {
                        using (var citac = naredba.ExecuteReader())
                        {
                            do
                            {
                                if (citac.FieldCount > 0) ishod.Tabele.Add(Procitaj(citac));
                            } while (citac.NextResult());
                            ishod.Promjene = citac.RecordsAffected;
                        }
                    }
                    catch (SqliteException e)
                    {
                        // Every SQLite failure comes out as number 50000 with SQLite's message,
                        // unlike SQL Server, which gives a distinct error number and text for each
                        // kind of failure.
                        throw new PogresnaNaredba(50000, e.Message);
                    }
                    return ishod;
                }
            }
        }

        // The text without its string literals and comments, where @ is not a parameter.
        static string Bez(string sql) => Regex.Replace(sql, @"'[^']*'|--[^\n]*", "");

        static object ZaSqlite(object v)
        {
            switch (v)
            {
                case null: return DBNull.Value;
                case DateTime d: return d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                // Decimal arguments are bound as double, so they carry a double's precision, not
                // the exact decimal arithmetic SQL Server applies.
                case decimal m: return (double)m;
                case bool b: return b ? 1 : 0;
                case Guid g: return g.ToString();
                default: return v;
            }
        }

        string Deklarisan(string tabela, string kolona)
        {
            if (string.IsNullOrEmpty(tabela) || string.IsNullOrEmpty(kolona)) return "";
            using (var upit = veza.CreateCommand())
            {
                upit.CommandText = "SELECT type FROM pragma_table_info($t) WHERE name = $k";
                upit.Parameters.AddWithValue("$t", tabela);
                upit.Parameters.AddWithValue("$k", kolona);
                return upit.ExecuteScalar() as string ?? "";
            }
        }

        Tabela Procitaj(SqliteDataReader citac)
        {
            var t = new Tabela();
            // A column's declared type, whole (with a decimal's scale), from the table it comes
            // from; SQLite's own names for a value's storage say nothing more.
            var deklarisani = citac.GetSchemaTable().Rows.Cast<System.Data.DataRow>()
                .Select(r => Deklarisan(r["BaseTableName"] as string, r["BaseColumnName"] as string))
                .Select(d => new[] { "INTEGER", "REAL", "TEXT", "BLOB" }.Contains(d.ToUpperInvariant()) ? "" : d).ToList();
            while (citac.Read())
            {
                var red = new object[citac.FieldCount];
                citac.GetValues(red);
                t.Redovi.Add(red);
            }
            for (int i = 0; i < citac.FieldCount; i++)
                t.Kolone.Add(Tip(citac.GetName(i), deklarisani[i], t.Redovi.Select(r => r[i]).Where(v => !(v is DBNull)).ToList()));
            return t;
        }

        // The SQL Server type of a column: from its declared type, else from its values.
        static Kolona Tip(string ime, string deklarisan, List<object> vrijednosti)
        {
            var d = (deklarisan ?? "").ToUpperInvariant();
            var k = new Kolona { Ime = ime };
            var m = Regex.Match(d, @"^(DECIMAL|NUMERIC|MONEY)(\((\d+)\s*,\s*(\d+)\))?");
            if (m.Success)
            {
                k.Tip = 0x6A;
                k.Preciznost = (byte)(m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : 18);
                k.Skala = (byte)(m.Groups[4].Success ? int.Parse(m.Groups[4].Value) : 2);
                k.Duzina = k.Preciznost <= 9 ? 5 : k.Preciznost <= 19 ? 9 : k.Preciznost <= 28 ? 13 : 17;
            }
            else if (d.StartsWith("DATE")) { k.Tip = 0x6F; k.Duzina = 8; }
            else if (d == "BIT") { k.Tip = 0x68; k.Duzina = 1; }
            else if (d.Contains("INT") || (d == "" && vrijednosti.Count > 0 && vrijednosti.All(v => v is long)))
            {
                k.Tip = 0x26;
                k.Duzina = vrijednosti.All(v => !(v is long l) || (l >= int.MinValue && l <= int.MaxValue)) ? 4 : 8;
            }
            else if (d.Contains("REAL") || d.Contains("FLOA") || d.Contains("DOUB"))
            {
                k.Tip = 0x6D;
                k.Duzina = 8;
            }
            else if (d == "" && vrijednosti.Count > 0 && vrijednosti.All(v => v is double || v is long))
            {
                // A computed number with decimals (a sum of amounts, say) is a decimal, as
                // SQL Server's sums of money and quantities are.
                k.Tip = 0x6A;
                k.Preciznost = 38;
                k.Skala = (byte)Math.Max(2, vrijednosti.Max(v => Math.Min(6, (decimal.GetBits(Convert.ToDecimal(v)))[3] >> 16 & 0xFF)));
                k.Duzina = 17;
            }
            else if (d.Contains("BLOB") || (d == "" && vrijednosti.Count > 0 && vrijednosti.All(v => v is byte[])))
            {
                k.Tip = 0xA5;
                k.Duzina = 8000;
            }
            else
            {
                k.Tip = 0xE7;
                k.Duzina = vrijednosti.Any(v => Convert.ToString(v, CultureInfo.InvariantCulture).Length > 4000) ? 0xFFFF : 8000;
            }
            return k;
        }
    }

    public class PogresnaNaredba : Exception
    {
        public readonly int Broj;

        public PogresnaNaredba(int broj, string poruka) : base(poruka) => Broj = broj;
    }
}
