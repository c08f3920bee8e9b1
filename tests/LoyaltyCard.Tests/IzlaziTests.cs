/*
 * Each test drives a warehouse worker's phone from Telefoni through the goods-out pages by
 * commands to Izvrsi, checks the screen text it returns, and answers the ALERT and PROMPT dialogs
 * in it with answer commands. NaIzlazu writes an order and its lines straight into the database
 * before the phone is taken, so the order is there when goods out opens. The tests that seed data
 * each use a user and a document number of their own. Where the result is a database write rather
 * than a screen, the test reads the value back with Telefoni.Podatak.
 */
using Phone;
using Xunit;

namespace LoyaltyCard.Tests
{
    /// <summary>
    /// Goods out, pallet control and consolidation, the scanner page and the assignment of serial
    /// numbers, against the stand-in SQL Server.
    /// </summary>
    public class IzlaziTests
    {
        // An order with its lines (article, ordered, status, picked, output pallet) that the user
        // has started; the user then opens goods out and lands on it.
        static Telefon NaIzlazu(string korisnik, string dokument, params (string Artikal, int Nar, string Status, int Isp, string Paleta)[] stavke)
        {
            // No column list is given, so the values must match every column of IzlazneNarudzbe in
            // order, and a column added to that table breaks this insert.
            Telefoni.Sql("INSERT INTO IzlazneNarudzbe VALUES ('" + dokument + "', '1', 'ERP-" + dokument + "', 'K001', 'DM-1', '', getdate(), 'U', '" + korisnik + "', 0)");
            // Line numbers start at 1 (i + 1). Location and source SSCC come from Zalihe by
            // article, so each article needs a single stock row: no row gives NULL, and more than
            // one makes the subquery fail. A null pallet is concatenated as '', so an empty string
            // is stored rather than NULL.
            for (int i = 0; i < stavke.Length; i++)
                Telefoni.Sql("INSERT INTO IzlazneStavke (BrDok, BrPodNar, Rbr, IdArtikal, KolNar, KolIsp, Status, Lokacija1Id, Sscc1, SSCCIzlazni) VALUES ('" + dokument +
                    "', '1', " + (i + 1) + ", '" + stavke[i].Artikal + "', " + stavke[i].Nar + ", " + stavke[i].Isp + ", '" + stavke[i].Status + "', " +
                    "(SELECT LokacijaId FROM Zalihe WHERE IdArtikal = '" + stavke[i].Artikal + "'), (SELECT SSCC FROM Zalihe WHERE IdArtikal = '" + stavke[i].Artikal + "'), '" + stavke[i].Paleta + "')");
            var telefon = Telefoni.Skladistar(korisnik);
            telefon.Izvrsi("tap IZLAZI", "tap Po Narudžbi");
            return telefon;
        }

        [Fact]
        public void ActiveOrdersAreStartedAndResumed()
        {
            var telefon = Telefoni.Skladistar("izlaz1@example.com");
            var ekran = telefon.Izvrsi("tap IZLAZI", "tap Po Narudžbi");
            Assert.Contains("IZ-7002", ekran);
            Assert.Contains("ALERT Greška!: Potrebno je označiti stavku koju želite obrađivati.", telefon.Izvrsi("tap Prihvati"));
            // If each list row starts on a new line indented by four spaces, the pieces before
            // "IZ-7002" are the text above the list, one per earlier row, and the empty start of
            // the matching row. For the second row that is 3 pieces, and 3 − 2 gives index 1.
            var n = ekran.Substring(0, ekran.IndexOf("IZ-7002")).Split("\n    ").Length - 2;
            ekran = telefon.Izvrsi("answer ok", "pick aa " + n, "tap Prihvati");
            Assert.Contains("label lblbrdok: IZ-7002", ekran);
            Assert.Contains("label lblpartner: K002 / PRODAVNICA ILIDŽA", ekran);

            // A second phone for the same user skips the list and lands on IZ-7002, which shows
            // that the order accepted above is resumed.
            ekran = Telefoni.Skladistar("izlaz1@example.com").Izvrsi("tap IZLAZI", "tap Po Narudžbi");
            Assert.Contains("label lblbrdok: IZ-7002", ekran);
        }

        [Fact]
        public void LinesArePickedOneAfterAnotherOrSkipped()
        {
            var telefon = NaIzlazu("izlaz2@example.com", "IZ-T2", ("1001", 10, "N", 0, null), ("1003", 5, "N", 0, null), ("1004", 20, "N", 0, null));
            var ekran = telefon.Izvrsi("tap NAREDNI", "answer 00387000000000090001", "tap NAREDNI");
            Assert.Contains("== RBR: 1", ekran);
            Assert.Contains("label lbllokacijatrazena: A-01-01", ekran);
            Assert.Contains("label lblsscc: 00387000000000000011", ekran);
            // A-02-01 exists, but article 1001 is not stocked there, so this code is refused.
            Assert.Contains("ALERT Greška!: Lokacija ne postoji u bazi ili artikal ne postoji na lokaciji.", telefon.Izvrsi("type txtlokacija A0201"));
            // The location is typed without dashes; the page fills in the dashed name and the
            // location's id, 11.
            ekran = telefon.Izvrsi("answer Ok", "type txtlokacija A0101");
            Assert.Contains("entry txtlokacija = \"A-01-01\"", ekran);
            Assert.Contains("entry txtlokacijaid = \"11\"", ekran);
            Assert.Contains("ALERT Upozorenje....: SSCC se ne slažu.", telefon.Izvrsi("type txtsscc 00387000000000000028"));
            Assert.Contains("ALERT Upozorenje....: Artikli se ne slažu.", telefon.Izvrsi("answer Ok", "type txtsscc 00387000000000000011", "type txtsifra 1002"));
            // The EAN 3870000010012 is accepted as article 1001. A quantity that is not a number
            // shows the exception's text in the alert.
            Assert.Contains("ALERT Greška!: System.FormatException", telefon.Izvrsi("answer Ok", "type txtsifra 3870000010012", "type txtkolicina x"));
            ekran = telefon.Izvrsi("answer Ok", "type txtkolicina 10");
            Assert.Contains("== RBR: 2", ekran);
            Assert.Contains("ALERT Pitanje?: Želite li preskočiti stavku sa rednim brojem: 2 ?", telefon.Izvrsi("tap Napomena"));
            ekran = telefon.Izvrsi("answer Da", "type txtlokacija 13", "type txtsscc 00387000000000000042", "type txtsifra 1004", "type txtkolicina 15");
            Assert.Contains("ALERT Pitanje?: Količina koju ste unijeli se razlikuje od naručene količine.", ekran);
            ekran = telefon.Izvrsi("answer Da");
            Assert.Contains("ALERT Info....: Nema više stavki za unos.", ekran);
            ekran = telefon.Izvrsi("answer Ok");
            // Tracing the lines: 1 and 3 were picked (2 picked), 2 was skipped (1 cancelled), and
            // none is left unprocessed.
            Assert.Contains("label lblstkomisionirano: 2", ekran);
            Assert.Contains("label lblstotkazano: 1", ekran);
            Assert.Contains("label lblstnijeobradjeno: 0", ekran);
        }

        [Fact]
        public void APickedLineIsCorrectedFromTheListsWithItsStockAndPicture()
        {
            // Both lines are picked, but 1004 has only 15 of 20, so RAZLIKE lists 1004 and not
            // 1001.
            var telefon = NaIzlazu("izlaz3@example.com", "IZ-T3", ("1001", 10, "K", 10, "00387000000000090003"), ("1004", 20, "K", 15, "00387000000000090003"));
            var ekran = telefon.Izvrsi("tap RAZLIKE");
            Assert.Contains("1004", ekran);
            Assert.DoesNotContain("1001", ekran);
            ekran = telefon.Izvrsi("back", "tap STAVKE");
            var n = ekran.Substring(0, ekran.IndexOf("1004")).Split("\n    ").Length - 2;
            ekran = telefon.Izvrsi("pick aa " + n, "tap Prihvati");
            // The line's saved quantity comes back with three decimals, and its SSCC is the one
            // NaIzlazu looked up from Zalihe for 1004.
            Assert.Contains("entry txtkolicina = \"15.000\"", ekran);
            Assert.Contains("entry txtsscc = \"00387000000000000042\"", ekran);

            ekran = telefon.Izvrsi("tap btnzaliha");
            Assert.Contains("Lokacija: | A-02-01 | SSCC: | 00387000000000000042 | Šifra Artikla: | 1004 | Naziv Artikla: | ŠEĆER 1 KG | Količina: | 75.000", ekran);
            ekran = telefon.Izvrsi("back", "tap Slika");
            Assert.Contains("image slika: https://app.catalog.example/slika.php?sifra=1004 (", ekran);
            telefon.Izvrsi("back", "type txtkolicina 20", "answer 00387000000000090003", "type txtkolicina 20");
            Assert.Equal(20L, Telefoni.Podatak("SELECT KolIsp FROM IzlazneStavke WHERE BrDok = 'IZ-T3' AND Rbr = 2"));
        }

        [Fact]
        public void TheDocumentIsClosedOnAnExitLocation()
        {
            var telefon = NaIzlazu("izlaz4@example.com", "IZ-T4", ("1002", 24, "K", 24, "00387000000000090004"), ("1005", 5, "O", 0, null));
            // After 3 is entered, the cancelled prompt keeps it, and the next prompt shows (3).
            var ekran = telefon.Izvrsi("tap Broj paketa", "answer 3", "tap Broj paketa", "answer Cancel", "tap Broj paketa");
            Assert.Contains("PROMPT Unesite Broj paketa: Broj paketa za dokument: (3)", ekran);
            ekran = telefon.Izvrsi("answer Cancel", "tap Prihvati");
            Assert.Contains("ALERT Pitanje?: Imate neobrađenih i/ili otkazanih stavki.", ekran);
            ekran = telefon.Izvrsi("answer Da", "tap Prihvati", "answer Da");
            Assert.Contains("ALERT Greška!: Niste unijeli izlaznu lokaciju.", ekran);
            // A0101, which was taken as a pick location in an earlier test, is refused as an exit
            // location here, while O01 is accepted.
            Assert.Contains("ALERT Greška!: Lokacija ne postoji u bazi.", telefon.Izvrsi("answer Ok", "type txtlokacija A0101"));
            ekran = telefon.Izvrsi("answer Ok", "type txtlokacija O01", "tap Prihvati", "answer Da", "answer Da");
            Assert.Contains("ALERT Info...: Dokument IZ-T4 je zaključen.", ekran);
            Assert.StartsWith("== Izlazi sa skladišta (IzlazGlavna)", telefon.Izvrsi("answer Ok"));
            Assert.Equal(96L, Telefoni.Podatak("SELECT Kolicina FROM Zalihe WHERE SSCC = '00387000000000000028'"));
        }

        [Fact]
        public void PalletControlListsThePalletsLinesAndConsolidationMovesThem()
        {
            var telefon = NaIzlazu("izlaz5@example.com", "IZ-T5", ("1001", 10, "K", 10, "00387000000000090005"), ("1003", 5, "K", 5, "00387000000000090005"));
            // The back command leaves the order for the goods-out menu. Pallet control then finds
            // IZ-T5 by the output pallet both lines carry.
            var ekran = telefon.Izvrsi("back", "tap KONTROLA NALOGA", "type SSCC 00387000000000090005");
            Assert.Contains("IZ-T5", ekran);
            ekran = telefon.Izvrsi("pick aa 0", "tap Stavke");
            Assert.Contains("KAFA ZLATNA 500 G", ekran);
            Assert.Contains("DETERDŽENT BIJELO 3 KG", ekran);
            // An unknown pallet lists no order, so no row is selected and Stavke refuses.
            Assert.Contains("ALERT Greška: Morate označiti red.", telefon.Izvrsi("back", "type SSCC 00387000000000099999", "tap Stavke"));

            ekran = telefon.Izvrsi("answer OK", "back", "tap Konsolidacija", "type txtssccsa 00387000000000090005", "type txtssccna 00387000000000090006", "tap Prihvati", "answer Da");
            Assert.Contains("ALERT Info...: Paleta 00387000000000090005 je prebačena na paletu 00387000000000090006.", ekran);
            // After consolidation, the order is found under the target pallet, so its lines moved
            // with the pallet.
            Assert.Contains("IZ-T5", telefon.Izvrsi("answer Ok", "tap KONTROLA NALOGA", "type SSCC 00387000000000090006"));
        }

        [Fact]
        public void ScannerPageLooksUpTheScannedArticle()
        {
            var telefon = Telefoni.Skladistar();
            var ekran = telefon.Izvrsi("tap SKENER", "tap Skeniraj me", "scan scv 3870000010043");
            Assert.Contains("label txtnazivartikla: ŠEĆER 1 KG", ekran);
            Assert.Contains("label txtean: 1004", ekran);
            // The page must turn scanning off once a result arrives; the view is found by its
            // name, scv, the same name the scan command used.
            Assert.False(((ZXing.Net.Mobile.Forms.ZXingScannerView)telefon.Stranica.FindByName("scv")).IsScanning);
        }

        [Fact]
        public void SerialNumbersAreAssignedToAnElectoralUnitListedDeletedAndFinished()
        {
            var telefon = Telefoni.Skladistar();
            var ekran = telefon.Izvrsi("tap IZLAZI", "tap ZADUŽENJE OPŠTINE", "type txtpretraga MOSTAR");
            // The search text narrows the list to matching units, so NOVI GRAD drops out.
            Assert.Contains("GRAD MOSTAR", ekran);
            Assert.DoesNotContain("NOVI GRAD", ekran);
            ekran = telefon.Izvrsi("pick aa 0", "tap Prihvati");
            Assert.Contains("== Unos", ekran);
            Assert.Contains("ALERT Greška!: SN ne postoji u bazi.", telefon.Izvrsi("type txtsn SN99999"));
            Assert.Contains("ALERT Greška!: SN je već skeniran.", telefon.Izvrsi("answer Ok", "type txtsn SN10009"));
            // A device whose decimal separator is a comma takes a serial number on stock as well.
            var kultura = System.Globalization.CultureInfo.CurrentCulture;
            // The culture is changed only for this step and restored in finally, even if Izvrsi
            // throws, so later steps and tests keep the original culture.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("bs-Latn-BA");
            try { ekran = telefon.Izvrsi("answer Ok", "type txtsn SN20001"); }
            finally { System.Globalization.CultureInfo.CurrentCulture = kultura; }
            Assert.Contains("label txtnazivart: SKENER LISTIĆA", ekran);
            telefon.Izvrsi("tap btnprihvati", "answer Da", "type txtsn SN10003", "tap btnprihvati", "answer Da");
            ekran = telefon.Izvrsi("tab Stavke");
            Assert.Contains("SN20001", ekran);
            Assert.Contains("SN10003", ekran);
            // Row 0 holds SN10003, the later of the two numbers accepted, as the alert confirms.
            ekran = telefon.Izvrsi("pick aa 0", "tap btnobrisi", "answer Yes");
            Assert.Contains("ALERT Info...: SN SN10003 je obrisan iz zaduženja.", ekran);
            Assert.DoesNotContain("SN10003", telefon.Izvrsi("answer Ok"));
            // Unit 003 is the one picked at row 0 of the MOSTAR search.
            Assert.Contains("ALERT Info...: Zaduženje izborne jedinice 003 je kompletirano.", telefon.Izvrsi("tap btnzavrsi", "answer Da"));
        }
    }
}
