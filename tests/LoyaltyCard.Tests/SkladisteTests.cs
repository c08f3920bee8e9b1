/*
 * Drives a warehouse user through stock-taking, location and pallet lookups, addressing articles
 * to locations, and moving or merging pallets. The checks read both the screens and the server's
 * rows. Tests that change stock insert their own locations and pallets first through Skladiste,
 * using ids that no other test uses. A row in a list is picked by its index, found by counting the
 * indented lines of the screen text before it.
 */
using Xunit;

namespace LoyaltyCard.Tests
{
    /// <summary>
    /// Stock-taking and storage, against the stand-in SQL Server.
    /// </summary>
    public class SkladisteTests
    {
        // Locations of its own, with pallets of its own, for a test that moves stock.
        static void Skladiste(int lokacija, string oznaka, params (string Sscc, string Artikal, int Kolicina)[] palete)
        {
            // The second code drops the dashes, so C-01-01 is stored as C0101, which the tests
            // type and the app shows back as C-01-01.
            Telefoni.Sql("INSERT INTO Lokacije VALUES (" + lokacija + ", '" + oznaka + "', '" + oznaka.Replace("-", "") + "', 'S')");
            // Each pallet gets the lot L- plus its SSCC and one fixed expiry, and the listings and
            // txtrok are checked against these.
            foreach (var p in palete)
                Telefoni.Sql("INSERT INTO Zalihe (LokacijaId, SSCC, IdArtikal, Kolicina, Lot, RokTrajanja) VALUES (" + lokacija + ", '" + p.Sscc + "', '" + p.Artikal + "', " + p.Kolicina + ", 'L-" + p.Sscc + "', '2028-06-30')");
        }

        [Fact]
        public void ActiveCountsAreListedAndOneIsOpened()
        {
            var telefon = Telefoni.Skladistar();
            var ekran = telefon.Izvrsi("tap INVENTURA", "tap AKTIVNE INVENTURE");
            Assert.Contains("INV-2026-01", ekran);
            // INV-2025-09 must not appear in the active list.
            Assert.DoesNotContain("INV-2025-09", ekran);
            Assert.Contains("ALERT Greška!: Morate označiti red.", telefon.Izvrsi("tap Prihvati"));
            // Prihvati with no row is refused, and after the alert, picking row 0 opens the count
            // on its Unos tab.
            Assert.Contains("tabs: *0 Unos | 1 Stavke", telefon.Izvrsi("answer ok", "pick aa 0", "tap Prihvati"));
        }

        [Fact]
        public void CountedLinesAreSavedListedCorrectedAndCheckedByLocation()
        {
            Skladiste(41, "C-01-01", ("00387000000000041001", "1005", 12));
            var telefon = Telefoni.Skladistar();
            telefon.Izvrsi("tap INVENTURA", "tap AKTIVNE INVENTURE", "pick aa 0", "tap Prihvati");
            // An unknown location is refused, and the known C0101 is replaced in the field by
            // C-01-01.
            Assert.Contains("ALERT Greška!: Lokacija ne postoji u bazi.", telefon.Izvrsi("type txtLokacija C9999"));
            var ekran = telefon.Izvrsi("answer Ok", "type txtLokacija C0101");
            Assert.Contains("entry txtLokacija = \"C-01-01\"", ekran);
            // 999 is refused as an unknown article, while EAN 3870000010050 names 1005.
            Assert.Contains("ALERT Greška!: Artikal ne postoji u bazi.", telefon.Izvrsi("type txtSSCC 00387000000000041001", "type txtArtrikal 999"));
            // A quantity of x surfaces in the alert as System.FormatException, while 11.5 is
            // accepted and later listed as 11.500.
            ekran = telefon.Izvrsi("answer Ok", "type txtArtrikal 3870000010050", "type txtkolicina x", "tap Prihvati");
            Assert.Contains("ALERT Greška!: System.FormatException", ekran);
            ekran = telefon.Izvrsi("answer Ok", "type txtkolicina 11.5", "tap Prihvati");
            Assert.Contains("ALERT Info....: Stavka", ekran);
            ekran = telefon.Izvrsi("answer Ok", "type txtLokacija C0101", "type txtSSCC 00387000000000041002", "type txtArtrikal 1004", "type txtkolicina 3", "tap Prihvati");
            // SSCC 41002 with article 1004 is not in stock. Answering Da saves it anyway, and the
            // Stavke list shows it with lot 0 and a default expiry.
            Assert.Contains("ALERT Upozorenje..?: Kombinacija ne postoji u zalihama.", ekran);
            telefon.Izvrsi("answer Da", "answer Ok");

            ekran = telefon.Izvrsi("tab Stavke", "type txtpretraga C0101");
            Assert.Contains("SSCC: | 00387000000000041001 | Šifra Artikla: | 1005 | Naziv Artikla: | BRAŠNO T-500 5 KG | Količina: | 11.500 | LOT: | L-00387000000000041001 | Rok Trajanja: | 30.06.2028", ekran);
            Assert.Contains("SSCC: | 00387000000000041002 | Šifra Artikla: | 1004 | Naziv Artikla: | ŠEĆER 1 KG | Količina: | 3.000 | LOT: | 0 | Rok Trajanja: | 01.01.2050", ekran);
            // Counts the indented rows up to the 41001 line. If that line is the second row, the
            // substring holds two separators, the split gives three pieces, and n is 1, its index.
            var n = ekran.Substring(0, ekran.IndexOf("41001")).Split("\n    ").Length - 2;
            // Ispravi loads the picked line's 11.5 back into the entry, and saving 12 corrects
            // that line instead of adding one.
            Assert.Contains("entry txtkolicina = \"11.5\"", telefon.Izvrsi("pick lstStavke " + n, "tap Ispravi"));
            ekran = telefon.Izvrsi("type txtkolicina 12", "tap Prihvati");
            Assert.Contains("je ispravljena.", ekran);
            // rbsscc switches the search from location to SSCC.
            Assert.Contains("Količina: | 12.000", telefon.Izvrsi("answer Ok", "tab Stavke", "check rbsscc", "type txtpretraga 00387000000000041001"));

            // A correction the server refuses keeps what was entered; clearing ends the correction.
            telefon.Izvrsi("pick lstStavke 0", "tap Ispravi");
            // Removing the line on the server while its correction is open makes Prihvati fail,
            // and the typed 13 is kept.
            Telefoni.Sql("DELETE FROM InventuraStavke WHERE SSCC = '00387000000000041001'");
            Assert.Contains("ne postoji.", telefon.Izvrsi("type txtkolicina 13", "tap Prihvati"));
            Assert.Contains("entry txtkolicina = \"13\"", telefon.Izvrsi("answer Ok"));
            // Očisti with Da drops the correction, so the same values are entered as a new line.
            ekran = telefon.Izvrsi("tap Očisti", "answer Da", "type txtLokacija C0101", "type txtSSCC 00387000000000041001", "type txtArtrikal 1005", "type txtkolicina 13", "tap Prihvati");
            Assert.Contains("je unesena na inventuru.", ekran);
        }

        [Fact]
        public void LocationPalletAndArticleShowWhatStandThere()
        {
            var telefon = Telefoni.Skladistar();
            // The checked mode decides what txtpodatak is: a location lists both articles on
            // A0201, rbsscc one pallet, and rbartikal one article.
            var ekran = telefon.Izvrsi("tap SKLADIŠTENJE", "tap PROVJERA LOKACIJE / SSCC", "type txtpodatak A0201");
            Assert.Contains("ŠEĆER 1 KG", ekran);
            Assert.Contains("BRAŠNO T-500 5 KG", ekran);
            ekran = telefon.Izvrsi("check rbsscc", "type txtpodatak 00387000000000000035");
            Assert.Contains("DETERDŽENT BIJELO 3 KG", ekran);
            Assert.DoesNotContain("ŠEĆER", ekran);
            ekran = telefon.Izvrsi("check rbartikal", "type txtpodatak 3870000010012");
            Assert.Contains("KAFA ZLATNA 500 G", ekran);
            Assert.DoesNotContain("DETERDŽENT", ekran);
        }

        [Fact]
        public void ArticlesAreAddressedToLocationsOnceAndRemoved()
        {
            var telefon = Telefoni.Skladistar();
            // EAN 3870000010050 is article 1005, so the second try with code 1005 hits the same
            // address and is refused.
            var ekran = telefon.Izvrsi("tap SKLADIŠTENJE", "tap ADRESIRANJE LOKACIJE", "type txtlokacija A0201", "type txtean 3870000010050",
                "type txtminkol 2.5", "type txtmaxkol 40", "tap Prihvati");
            Assert.Contains("ALERT Info...: Artikal je uspješno dodan na lokaciju!", ekran);
            Assert.NotEqual("-1", Telefoni.Podatak("SELECT DATUMIZMJENE FROM WMS_LOKACIJE_ARTIKLI WHERE IDARTIKAL = '1005'"));
            ekran = telefon.Izvrsi("answer Ok", "type txtlokacija A0201", "type txtean 1005", "tap Prihvati");
            Assert.Contains("ALERT Greška!: Artikal je već adresiran na ovu lokaciju.", ekran);
            ekran = telefon.Izvrsi("answer Ok", "tab Stavke", "type txtpodatak 1005");
            Assert.Contains("BRAŠNO T-500 5 KG", ekran);
            // Deleting the only listed address leaves the list empty.
            ekran = telefon.Izvrsi("pick aa 0", "tap Obriši", "answer Da");
            Assert.Contains("list aa: (empty)", ekran);
        }

        [Fact]
        public void PalletsAndQuantitiesMoveAndMerge()
        {
            // Pallet 51001 holds 20 of 1003 on D-01-01, and pallet 52001 holds 5 of 1001 on
            // D-01-02.
            Skladiste(51, "D-01-01", ("00387000000000051001", "1003", 20));
            Skladiste(52, "D-01-02", ("00387000000000052001", "1001", 5));
            var telefon = Telefoni.Skladistar();
            telefon.Izvrsi("tap SKLADIŠTENJE", "tap SA LOKACIJE NA LOKACIJU", "tap ARTIKAL");
            // Scanning the source location fills in the pallet's expiry. The expected text uses
            // DateTime's default ToString, so it follows the current culture.
            Assert.Contains("entry txtrok = \"" + new System.DateTime(2028, 6, 30) + "\"", telefon.Izvrsi("type txtLokacijaSa D0101"));
            // 25 is more than the 20 on the source pallet and is refused, and the source SSCC
            // stays filled for the retry with 8.
            var ekran = telefon.Izvrsi("type txtLokacijaNa D0102", "type txtkolicina 25", "tap Prihvati", "answer Da");
            Assert.Contains("ALERT Greška...: Na izvornom SSCC-u nema dovoljno artikla 1003 za prebacivanje.", ekran);
            Assert.Contains("entry txtSSCCSa = \"00387000000000051001\"", ekran);
            ekran = telefon.Izvrsi("answer Ok", "type txtkolicina 8", "tap Prihvati", "answer Da");
            Assert.Contains("ALERT Info!: Prebačeno je 8 artikla 1003 na SSCC 00387000000000052001.", ekran);
            // The 8 moved units keep the source pallet's lot on the target SSCC.
            Assert.Equal(8L, Telefoni.Podatak("SELECT Kolicina FROM Zalihe WHERE SSCC = '00387000000000052001' AND IdArtikal = '1003' AND Lot = 'L-00387000000000051001'"));
            // Ok clears the form, expiry included.
            Assert.Contains("entry txtrok = \"\"", telefon.Izvrsi("answer Ok"));

            // Moving a pallet to the location it already stands on is refused.
            ekran = telefon.Izvrsi("back", "tap SSCC", "type txtLokacijaSa D0101", "type txtLokacijaNa D0101", "tap Prihvati", "answer Da");
            Assert.Contains("ALERT Greška!: Ciljna lokacija je ista kao izvorna.", ekran);
            // An unknown location, on either side, is answered with Ok and leaves its field
            // unfilled, so Prihvati asks for the required fields.
            Assert.Contains("ALERT Greška!: Morate popuniti obavezna polja.", telefon.Izvrsi("answer Ok", "type txtLokacijaNa X9999", "answer Ok", "tap Prihvati"));
            Assert.Contains("ALERT Greška!: Morate popuniti obavezna polja.", telefon.Izvrsi("answer Ok", "type txtLokacijaNa A0102", "type txtLokacijaSa X9999", "answer Ok", "tap Prihvati"));
            ekran = telefon.Izvrsi("answer Ok", "type txtLokacijaSa D0101", "tap Prihvati", "answer Da");
            // With A0102 as the target, the whole pallet moves to A-01-02.
            Assert.Contains("ALERT Info!: SSCC 00387000000000051001 je prebačen na lokaciju A-01-02.", ekran);

            ekran = telefon.Izvrsi("answer Ok", "back", "tap SPAJANJE SSCC", "type txtSSCC 00387000000000051001", "type txtSSCCNa 00387000000000052001", "tap Prihvati", "answer Da");
            Assert.Contains("ALERT Info!: SSCC 00387000000000051001 je spojen sa SSCC-om 00387000000000052001.", ekran);
            // Three rows stand under 52001 at location 52: its own 1001, the 8 of 1003 moved
            // earlier, and the 12 left on 51001, which stays a row of its own.
            Assert.Equal(3L, Telefoni.Podatak("SELECT COUNT(*) FROM Zalihe WHERE SSCC = '00387000000000052001' AND LokacijaId = 52"));
        }
    }
}
