/*
 * Tests for the loyalty-card promotions tab, for the ApiService promotions call and for the
 * new-version download, using phones from Telefoni.SaServerom. The promotions come from a JSON
 * file next to the test binaries. Tests that empty or delete that file restore its original text
 * in a finally block, so later tests read it unchanged.
 */
using System;
using System.IO;
using LoyaltyCard.Servisi;
using Xunit;

namespace LoyaltyCard.Tests
{
    /// <summary>
    /// The promotions and the new-version download, against the stand-in web hosts.
    /// </summary>
    public class WebTests
    {
        /// <summary>
        /// The contents of this file decide what the promotions tab and ApiService return, as the
        /// tests that empty and delete it show.
        /// </summary>
        static readonly string Akcije = Path.Combine(AppContext.BaseDirectory, "podaci", "akcije.json");

        /// <summary>
        /// Logs a card member in on a phone with a server and returns that logged-in phone.
        /// </summary>
        static Phone.Telefon ClanNaKartici()
        {
            var telefon = Telefoni.SaServerom();
            telefon.Izvrsi("type txtkorisnik ana@example.com", "type txtlozinka lozinka1", "tap Prijavi se");
            return telefon;
        }

        [Fact]
        public void PromotionsTabListsThePromotionsWithoutHtml()
        {
            var ekran = ClanNaKartici().Izvrsi("tab Akcija");
            // Each row shows its index, title, description without HTML, and two prices.
            Assert.Contains("0 Kafa Zlatna 500 g | Mljevena kafa, 500 g. Akcija traje do kraja mjeseca. | KM 7.49 | KM 8.99", ekran);
            Assert.Contains("1 Mlijeko 2,8% 1 l | Trajno mlijeko 2,8% mliječne masti. | KM 1.59 | KM 1.89", ekran);
            // Once the tab has loaded, no loading indicator and no alert may remain.
            Assert.DoesNotContain("LOADING", ekran);
            Assert.DoesNotContain("ALERT", ekran);
        }

        [Fact]
        public void SecondCardPageShortensLongPromotions()
        {
            var telefon = Telefoni.SaServerom();
            // The second account opens the page of its second card before switching to promotions.
            var ekran = telefon.Izvrsi("type txtkorisnik marko@example.com", "type txtlozinka lozinka2", "tap Prijavi se", "tap KARTICA 2", "tab Akcija");
            Assert.Contains("| Za bijelo i šareno rublje, djeluje već na 30 °C", ekran);
            // A long description is cut short and ends with "...".
            Assert.Contains("skupljate dvostruke bodove na svaku kupovinu deterdženta tokom cije...", ekran);
        }

        [Fact]
        public void AnEmptyPromotionListLeavesTheTabEmpty()
        {
            var akcije = File.ReadAllText(Akcije);
            try
            {
                // An empty file must give an empty list and must not leave the tab loading.
                File.WriteAllText(Akcije, "");
                var ekran = ClanNaKartici().Izvrsi("tab Akcija");
                Assert.Contains("list ProductsCollectionView: (empty)", ekran);
                Assert.DoesNotContain("LOADING", ekran);
            }
            finally
            {
                File.WriteAllText(Akcije, akcije);
            }
        }

        [Fact]
        public void ApiServiceGetsThePromotionsAndNothingFromAFailingHost()
        {
            // The test relies on Telefoni.Web being set before ApiService is called directly.
            Assert.NotNull(Telefoni.Web);
            var akcije = new ApiService().GetAkcijaProductsAsync().Result;
            // Three promotions are expected, with the milk item at index 1.
            Assert.Equal(3, akcije.Count);
            Assert.Equal("Trajno mlijeko 2,8% mliječne masti.", akcije[1].ShortDescription);
            var sadrzaj = File.ReadAllText(Akcije);
            try
            {
                File.Delete(Akcije);
                // With the file deleted, the call returns an empty list instead of failing.
                Assert.Empty(new ApiService().GetAkcijaProductsAsync().Result);
            }
            finally
            {
                File.WriteAllText(Akcije, sadrzaj);
            }
        }

        [Fact]
        public void UpgradeDownloadsTheMarkedVersionThenOpensIt()
        {
            var telefon = ClanNaKartici();
            // The version list shows version 1, and accepting with nothing marked raises an alert.
            var ekran = telefon.Izvrsi("tab Informacije", "tap Nova verzija", "tap Prihvati");
            Assert.Contains("0 Verzija: | 1 | Oznaka: | 1.0.0 | Opis: | Prva verzija", ekran);
            Assert.Contains("ALERT Greška: Morate označiti stavku.", ekran);
            ekran = telefon.Izvrsi("answer OK", "pick aa 0", "tap Prihvati", "answer Da");
            // Marking the row and confirming downloads the file into an Apk folder and opens it.
            // The size is reported as 22 bytes.
            Assert.Matches(@"PHONE opens \S*/Apk/LoyaltyCard-1.0.0.apk \(22 bytes\)", ekran);
            Assert.Contains("ALERT Info....: Uspješno ste skinuli označenu verziju.", ekran);
            // The Instal button opens the same downloaded file again.
            Assert.Matches(@"PHONE opens \S*/Apk/LoyaltyCard-1.0.0.apk", telefon.Izvrsi("answer OK", "tap Instal"));
        }

        [Fact]
        public void CardPageOffersTheClientsNewerVersion()
        {
            var telefon = Telefoni.SaServerom();
            // An admin logs in with the code from Telefoni.AdminKod(121) and sets komitent 12,
            // which makes a newer version available to the member who logs in next.
            telefon.Izvrsi("type txtkorisnik admin", "type txtlozinka " + Telefoni.AdminKod(121), "tap Prijavi se", "answer Zatvori",
                "type txtkomitent 12", "tap Prihvati", "answer Zatvori");
            var ekran = telefon.Izvrsi("type txtkorisnik ana@example.com", "type txtlozinka lozinka1", "tap Prijavi se");
            Assert.Contains("ALERT Nova verzija: Dostupna je nova verzija aplikacije 1.1.0. Želite li je preuzeti ?", ekran);
            // Answering Da opens the version list, where row 1 is version 2, labelled 1.1.0.
            Assert.Contains("1 Verzija: | 2 | Oznaka: | 1.1.0 | Opis: | Nova kartica i akcije", telefon.Izvrsi("answer Da"));
        }
    }
}
