/*
 * Each test takes a new phone from Telefoni.SaServerom, logs in through the login page with typed
 * and tapped commands, then moves on by tab or tap and checks the screen text that Izvrsi returns,
 * including ALERT lines for dialogs.
 */
using Xunit;

namespace LoyaltyCard.Tests
{
    /// <summary>
    /// The member's balance and purchases, and the connection test, against the stand-in SQL Server.
    /// </summary>
    public class ClanTests
    {
        [Fact]
        public void PurchasesTabShowsTheBalanceAndHistoryOfTheMembersCard()
        {
            var telefon = Telefoni.SaServerom();
            var ekran = telefon.Izvrsi("type txtkorisnik ana@example.com", "type txtlozinka lozinka1", "tap Prijavi se", "tab Kupovine");
            Assert.Contains("label txtbrojbodova: Stanje bodova: 150 BD", ekran);
            Assert.Contains("label txtiznoskm: Stanje KM: 15.50 KM", ekran);
            // Rows 0 and 2 are checked by their leading index, so the later purchase on 01.12 must
            // come before the one on 02.11; a negative row (-50 points, -5.00 KM) is expected next
            // to a positive one (120 points, 12.00 KM).
            Assert.Contains("0 Datum: | 01.12.2026 09:05 | Prodavnica: | Prodavnica Centar | Broj bodova: | -50.00 | Iznos KM: | -5.00", ekran);
            Assert.Contains("2 Datum: | 02.11.2026 10:15 | Prodavnica: | Prodavnica Centar | Broj bodova: | 120.00 | Iznos KM: | 12.00", ekran);
        }

        [Fact]
        public void SecondCardPageAndProfileShowTheSameBalance()
        {
            var telefon = Telefoni.SaServerom();
            // The second card page is reached by its button before the Kupovine tab, so the
            // balance read here belongs to the second member's card, not the first.
            var ekran = telefon.Izvrsi("type txtkorisnik marko@example.com", "type txtlozinka lozinka2", "tap Prijavi se", "tap KARTICA 2", "tab Kupovine");
            Assert.Contains("label txtbrojbodova: Stanje bodova: 30", ekran);
            Assert.Contains("label txtiznoskm: Stanje KM: 3.00", ekran);
            Assert.Contains("Prodavnica Grbavica", ekran);
            // The profile is checked on the same phone, and it must agree with the card tab: 30
            // points and 3.00 KM, with card number 1000000002.
            ekran = telefon.Izvrsi("tap btnprofil");
            Assert.Contains("label lblstanjebodova: Stanje bodova: 30", ekran);
            Assert.Contains("label lblstanjekm: Stanje KM: 3.00", ekran);
            Assert.Contains("label txtbrkartice: Broj kartice: 1000000002", ekran);
        }

        [Fact]
        public void ConnectionTestCountsTheTestTable()
        {
            var telefon = Telefoni.SaServerom();
            var ekran = telefon.Izvrsi("type txtkorisnik marko@example.com", "type txtlozinka lozinka2", "tap Prijavi se",
                "tap TEST KONEKCIJE", "tap Test konekcija na sql server");
            // The alert text is the count the connection test returns, which for the seeded test
            // table is 3.
            Assert.Contains("ALERT Poruka: 3", ekran);
        }
    }
}
