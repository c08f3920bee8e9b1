using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Phone;
using Xunit;

// Forms keeps static state: one app at a time in this process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LoyaltyCard.Tests
{
    /// <summary>
    /// Starts the app on a new stand-in phone, with storage of its own, and the stand-in servers
    /// it reaches.
    /// </summary>
    static class Telefoni
    {
        public static readonly global::SqlServer.Server SqlServer = new global::SqlServer.Server(0, AppContext.BaseDirectory);
        public static readonly WebApi.WebServer Web = PokreniWeb();

        // The web hosts are reached through the stand-in's proxy, set before the app makes its
        // first request, and its certificate is trusted (in the .NET user root store) while the
        // tests run.
        static WebApi.WebServer PokreniWeb()
        {
            var pem = Path.Combine(NoviFolder(), "web.pem");
            var web = new WebApi.WebServer(0, Path.Combine(AppContext.BaseDirectory, "podaci"), pem);
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + web.Port);
            Environment.SetEnvironmentVariable("https_proxy", "http://127.0.0.1:" + web.Port);
            var certifikat = X509Certificate2.CreateFromPem(File.ReadAllText(pem));
            using (var korijeni = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
            {
                korijeni.Open(OpenFlags.ReadWrite);
                korijeni.Add(certifikat);
            }
            AppDomain.CurrentDomain.ProcessExit += (s, e) =>
            {
                using (var korijeni = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
                {
                    korijeni.Open(OpenFlags.ReadWrite);
                    korijeni.Remove(certifikat);
                }
            };
            return web;
        }

        public static string NoviFolder() => Directory.CreateTempSubdirectory("loyaltycard-").FullName;

        public static Telefon Pokreni(string folder = null)
        {
            Assert.NotNull(Web);
            // What an earlier app still holds while it waits on a dialog that no one will answer.
            System.Data.SqlClient.SqlConnection.ClearAllPools();
            System.Threading.Thread.Sleep(100);
            ranije = SqlServer.OtvoreneVeze;
            return Telefon.Pokreni(folder ?? NoviFolder());
        }

        static int ranije;

        /// <summary>
        /// The admin's code for the current hour (Login.LoginAuto); 121 more opens Komitent.
        /// </summary>
        public static string AdminKod(int dodatak = 0)
        {
            var sada = DateTime.Now;
            return (sada.Day * sada.Month + sada.Year + sada.Hour + dodatak).ToString();
        }

        /// <summary>
        /// A new phone whose admin has pointed the app at the stand-in SQL Server, on Login.
        /// </summary>
        public static Telefon SaServerom(string folder = null)
        {
            var telefon = Pokreni(folder);
            telefon.Izvrsi("type txtkorisnik admin", "type txtlozinka " + AdminKod(), "tap Prijavi se", "answer Zatvori",
                "type txtskladiste 1", "type txtipadresa 127.0.0.1", "type txtport " + SqlServer.Port, "type txtbaza db_loyaltyapp",
                "type txtbazaun app", "type txtbazapwd tajna", "tap confirmation.png", "answer Zatvori");
            return telefon;
        }

        /// <summary>
        /// A warehouse user signed in, on the menu; another user than marko is made first.
        /// </summary>
        public static Telefon Skladistar(string korisnik = "marko@example.com")
        {
            Sql("INSERT INTO Korisnici (ImePrezime, Email, Lozinka, BrojKartice, Tip, StatusId) SELECT 'Skladištar', '" + korisnik +
                "', 'DctOABwN3+dSqbvnl24g5g==', '9' || (SELECT COUNT(*) FROM Korisnici), '2', '1' WHERE NOT EXISTS (SELECT 1 FROM Korisnici WHERE Email = '" + korisnik + "')");
            var telefon = SaServerom();
            telefon.Izvrsi("type txtkorisnik " + korisnik, "type txtlozinka lozinka2", "tap Prijavi se");
            return telefon;
        }

        /// <summary>
        /// SQL run straight on the stand-in's data, to set up what a test starts from.
        /// </summary>
        public static void Sql(string sql) => SqlServer.Baza.Tekst(sql, new System.Collections.Generic.List<global::SqlServer.Vrijednost>());

        /// <summary>
        /// Runs the commands one after another and returns the last screen; unless a dialog waits
        /// for an answer, the app then holds no connection to the server.
        /// </summary>
        public static string Izvrsi(this Telefon telefon, params string[] naredbe)
        {
            var ekran = telefon.Ekran();
            foreach (var naredba in naredbe)
            {
                ekran = telefon.Izvrsi(naredba);
                Assert.False(ekran.StartsWith("!"), naredba + "\n" + ekran);
                Assert.DoesNotContain("CRASH", ekran);
            }
            if (!System.Text.RegularExpressions.Regex.IsMatch(ekran, "^(ALERT|SHEET|PROMPT) ", System.Text.RegularExpressions.RegexOptions.Multiline))
                BezOtvorenihVeza();
            return ekran;
        }

        /// <summary>
        /// Once the app is done (no dialog open), it holds no connection to the server: the pool's
        /// idle ones are dropped and every socket the app opened must then close.
        /// </summary>
        public static void BezOtvorenihVeza()
        {
            System.Data.SqlClient.SqlConnection.ClearAllPools();
            for (int i = 0; i < 100 && SqlServer.OtvoreneVeze > ranije; i++) System.Threading.Thread.Sleep(20);
            Assert.True(SqlServer.OtvoreneVeze <= ranije, (SqlServer.OtvoreneVeze - ranije) + " connections left open");
        }

        /// <summary>
        /// One value of the stand-in server's data.
        /// </summary>
        public static object Podatak(string sql) =>
            SqlServer.Baza.Tekst(sql, new System.Collections.Generic.List<global::SqlServer.Vrijednost>()).Tabele[0].Redovi.FirstOrDefault()?[0];
    }
}
