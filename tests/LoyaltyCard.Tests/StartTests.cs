/*
 * Starts the app on empty storage, where the login refuses blank fields, and on storage whose
 * preferences mark a user as signed in, which opens on the menu.
 */
using System;
using System.IO;
using Xunit;

namespace LoyaltyCard.Tests
{
    public class StartTests
    {
        [Fact]
        public void LoginWithEmptyFieldsAsksForUserAndPassword()
        {
            var telefon = Telefoni.Pokreni();
            Assert.Contains("entry txtkorisnik", telefon.Ekran());
            var ekran = telefon.Izvrsi("tap Prijavi se");
            Assert.Contains("ALERT Upozorenje!: Niste popunili polje korisnik ili šifra", ekran);
            // Answering Nastavi leaves no dialog on the screen.
            Assert.DoesNotContain("ALERT", telefon.Izvrsi("answer Nastavi"));
        }

        [Fact]
        public void SignedInUserStartsOnTheMenuWhichOpensEveryPage()
        {
            var folder = Telefoni.NoviFolder();
            Directory.CreateDirectory(Path.Combine(folder, "data"));
            // A preferences file holding KorisnikLogiran=True is enough to start on the menu.
            File.WriteAllText(Path.Combine(folder, "data", "preferences"), "KorisnikLogiran=True");
            var telefon = Telefoni.Pokreni(folder);
            Assert.StartsWith("== Izbornik", telefon.Ekran());
            foreach (var (dugme, stranica) in new[]
            {
                ("IZLAZI", "IzlazGlavna"), ("INVENTURA", "InventureGlavna"), ("SKLADIŠTENJE", "SkladistenjeGlavna"),
                ("PRENOSI", "PrenosGlavna"), ("SISTEM", "SistemGlavna"), ("TEST KONEKCIJE", "MainPage"),
                ("KARTICA 1", "Glavna_1"), ("TEST", "Test1"), ("REGISTRACIJA", "Registracija_1"),
                ("SAGLASNOST", "Saglasnost"), ("UNOS PROMETA", "UnosPrometa"), ("REGISTRACIJA UREĐAJA", "Registracija"),
            })
            {
                // Each button opens the page whose name stands in parentheses on the screen's
                // first line, and back returns to the menu.
                Assert.Contains("(" + stranica + ")", telefon.Izvrsi("tap " + dugme).Split('\n')[0]);
                Assert.StartsWith("== Izbornik", telefon.Izvrsi("back"));
            }
            // KARTICA 2 opens the card page with three tabs.
            var kartica = telefon.Izvrsi("tap KARTICA 2");
            Assert.Contains("tabs: *0 Kartica | 1 Akcija | 2 Kupovine", kartica);
        }
    }
}
