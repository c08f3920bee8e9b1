/*
 * Tests that drive a scripted phone, logged in through Telefoni.Skladistar, through the goods-in
 * screens. They cover the menu, receipts against an order, free receipts, documents in preparation
 * and line entry. Each test sends commands through Izvrsi, which returns the resulting screen
 * text, and asserts on that text. Some tests also write to or read from the database directly
 * through Telefoni.Sql and Telefoni.Podatak. Where a test must open its own document in the
 * preparation list, it picks the last entry rather than a fixed index.
 */
using Xunit;

namespace LoyaltyCard.Tests
{
    /// <summary>
    /// Goods in, against the stand-in SQL Server.
    /// </summary>
    public class UlaziTests
    {
        [Fact]
        public void GoodsInMenuOpensItsPages()
        {
            var telefon = Telefoni.Skladistar();
            // Each pair is a menu button and the page name that must appear in parentheses on the
            // first screen line once that button is tapped.
            foreach (var (dugme, stranica) in new[] { ("PO NARUDŽBI", "UlazOdDobavljaca"), ("SLOBODNI ULAZ", "UlazSlobodan"),
                ("DOKUMENTI U PRIPREMI", "UlaziPriprema"), ("NALOG ZA DOPUNU", "NarudzbeAktivne") })
            {
                telefon.Izvrsi("tap ULAZI");
                // Only the first line of the returned screen is checked. The loop below then backs
                // out, dismissing any alert with Ok, until the main menu header shows, so every
                // pair starts from the menu.
                Assert.Contains("(" + stranica + ")", telefon.Izvrsi("tap " + dugme).Split('\n')[0]);
                while (!telefon.Ekran().StartsWith("== Izbornik")) telefon.Izvrsi(telefon.Ekran().Contains("ALERT") ? "answer Ok" : "back");
            }
        }

        [Fact]
        public void ReceiptAgainstAnOrderOpensLineEntryOnANewDocument()
        {
            var telefon = Telefoni.Skladistar();
            // The order list must show NAR-5001 and must not show NAR-5003.
            var ekran = telefon.Izvrsi("tap ULAZI", "tap PO NARUDŽBI");
            Assert.Contains("NAR-5001", ekran);
            Assert.DoesNotContain("NAR-5003", ekran);
            // Accepting before a document number is typed must raise the required-field alert.
            Assert.Contains("ALERT Greška!: Polje dokument je obavezno.", telefon.Izvrsi("tap Prihvati"));
            // After the alert is dismissed, the first order is picked, a document number is typed,
            // and the Pregled tab is opened on the new document.
            ekran = telefon.Izvrsi("answer ok", "pick aa 0", "type txtdokument OTP-1", "tap Prihvati", "tab Pregled");
            // The document number is assigned when the document is saved, so only its digits are
            // matched.
            Assert.Matches("label lblbrdok: Broj dokumenta: \\d+", ekran);
            Assert.Contains("label lblbrnar: Broj narudžbe: NAR-5001 / 5001", ekran);
            Assert.Contains("label lblsifpart: Šifra partnera: ZLATNO ZRNO D.O.O.", ekran);
        }

        [Fact]
        public void FreeReceiptIsMadeForThePickedSupplier()
        {
            var telefon = Telefoni.Skladistar();
            // Typing HEMI filters the supplier list, so only matching partners remain.
            var ekran = telefon.Izvrsi("tap ULAZI", "tap SLOBODNI ULAZ", "type txtpretraga HEMI");
            Assert.Contains("HEMIKAL D.O.O.", ekran);
            Assert.DoesNotContain("ZLATNO ZRNO", ekran);
            ekran = telefon.Izvrsi("pick aa 0", "type txtdokument RN-9", "tap Prihvati", "tab Pregled");
            Assert.Contains("label lblsifpart: Šifra partnera: HEMIKAL D.O.O.", ekran);
            // The newest receipt for partner D003 must carry the document number typed on the
            // phone.
            Assert.Equal("RN-9", Telefoni.Podatak("SELECT PoDokumentu FROM Ulazi WHERE PartnerId = 'D003' ORDER BY IdUlaz DESC"));
        }

        // A receipt against order 5002 with one pallet, paused by hand.
        static void PauziraniUlaz(string sscc)
        {
            // The header row is inserted first, and the line row then links to it through
            // last_insert_rowid(). Both statements run in this order in one call. The line holds
            // 60 received of 240 ordered for article 1002. The SSCC is joined straight into the
            // SQL text.
            var sql = "INSERT INTO Ulazi VALUES (NULL, getdate(), '5002', 'OTP-8', '', 'D002', 'marko@example.com', '', '1', 1, 2);" +
                "INSERT INTO UlazStavke (IdUlaz, SSCCID, IdArtikal, Kolicina, KolicinaNar) VALUES (last_insert_rowid(), '" + sscc + "', '1002', 60, 240)";
            Telefoni.Sql(sql);
        }

        [Fact]
        public void DocumentInPreparationGoesBackToEntry()
        {
            // The test creates its own paused document with a known pallet code, so it can find
            // that document in the preparation list.
            PauziraniUlaz("00387000000000020011");
            var telefon = Telefoni.Skladistar();
            var ekran = telefon.Izvrsi("tap ULAZI", "tap DOKUMENTI U PRIPREMI");
            Assert.Contains("MLIJEKOPRODUKT D.D.", ekran);
            Assert.Contains("ALERT Greška!: Polje dokument je obavezno.", telefon.Izvrsi("tap Prihvati"));
            // Splitting the screen on a newline plus four spaces yields the header followed by one
            // part per list row. Subtracting 2 gives the index of the last row: a header and three
            // rows make four parts, so index 2.
            var n = telefon.Izvrsi("answer ok").Split("\n    ").Length - 2;
            // Opening a prepared document asks for confirmation with DA. The Stavke tab then lists
            // the inserted pallet.
            ekran = telefon.Izvrsi("pick aa " + n, "tap Prihvati", "answer DA", "tab Stavke");
            Assert.Contains("SSCC: | 00387000000000020011", ekran);
            // After leaving the document and confirming, the list of documents in preparation must
            // no longer contain OTP-8.
            Assert.DoesNotContain("OTP-8", telefon.Izvrsi("back", "answer DA", "back", "tap DOKUMENTI U PRIPREMI"));
        }

        [Fact]
        public void LineEntryChecksThePalletAndArticleThenSavesCorrectsPausesAndCloses()
        {
            var telefon = Telefoni.Skladistar();
            telefon.Izvrsi("tap ULAZI", "tap PO NARUDŽBI", "pick aa 0", "type txtdokument OTP-2", "tap Prihvati");
            // A 3-character SSCC is rejected because it must have 20 characters.
            Assert.Contains("ALERT Upozorenje!: SSCC mora imati 20 znakova!", telefon.Izvrsi("type txtsscc 123"));
            Assert.Contains("ALERT Greška!: SSCC već postoji u bazi.", telefon.Izvrsi("answer OK", "type txtsscc 00387000000000000011"));
            Assert.Contains("ALERT Greška!: Artikal ne postoji u bazi.", telefon.Izvrsi("answer Ok", "type txtsscc 00387000000000030011", "type txtean 999"));
            // This EAN exists in the database but is not on the order, so a warning is shown
            // instead of an error.
            Assert.Contains("ALERT Upozorenje!: Artikal se ne nalazi na narudžbi.", telefon.Izvrsi("answer Ok", "type txtean 3870000010036"));
            // An EAN that is on the order fills in the article name, the unit and the ordered
            // quantity.
            var ekran = telefon.Izvrsi("answer Ok", "type txtean 3870000010012");
            Assert.Contains("label txtnazivartikla: KAFA ZLATNA 500 G", ekran);
            Assert.Contains("label txtjmj: KOM", ekran);
            Assert.Contains("entry txtnaruceno = \"100.000\"", ekran);
            ekran = telefon.Izvrsi("type txtkolicina 40", "tap btnDodaj", "answer Da", "tab Stavke");
            Assert.Contains("Šifra artikla: | 1001 | Naziv artikla: | KAFA ZLATNA 500 G | JMJ: | KOM | Količina: | 40.000 | Naručena količina: | 100.000 | SSCC: | 00387000000000030011", ekran);
            ekran = telefon.Izvrsi("tab Razlike");
            // The difference is received minus ordered: 40 − 100 = −60.
            Assert.Contains("Šifra artikla: | 1001 | Naziv artikla: | KAFA ZLATNA 500 G | Količina naručeno: | 100 | Količina zaprimljeno: | 40 | Razlika: | -60", ekran);
            // Searching for 1004 hides the row for 1001.
            Assert.DoesNotContain("1001", telefon.Izvrsi("type txtpretragaraz 1004"));

            // The line is found by a fragment of its SSCC and opened for correction. The SSCC
            // field is disabled, so only the quantity can change.
            ekran = telefon.Izvrsi("tab Stavke", "type txtpretraga 0030011", "pick aa 0", "tap btnIspravi");
            Assert.Contains("entry txtsscc = \"00387000000000030011\" (SSCC) [disabled]", ekran);
            // The corrected quantity replaces the old one: the line then shows 100, not 40 + 100 =
            // 140.
            ekran = telefon.Izvrsi("type txtkolicina 100", "tap btnDodaj", "tab Stavke", "type txtpretraga 1001");
            Assert.Contains("Količina: | 100.000 | Naručena količina: | 100.000", ekran);

            telefon.Izvrsi("tab Pregled", "tap btnNapomena", "type txtnapomena Bez oštećenja", "tap Prihvati", "answer Ok", "back");
            // Pausing the document reports an info alert. The note is then read back from the
            // newest Ulazi row.
            Assert.Contains("ALERT Info...: Dokument", telefon.Izvrsi("tap btnUPripremu", "answer Da"));
            var dokument = Telefoni.Podatak("SELECT MAX(IdUlaz) FROM Ulazi");
            Assert.Equal("Bez oštećenja", Telefoni.Podatak("SELECT Napomena FROM Ulazi WHERE IdUlaz = " + dokument));

            ekran = telefon.Izvrsi("answer Ok", "back", "tap DOKUMENTI U PRIPREMI");
            var n = ekran.Split("\n    ").Length - 2;
            // The paused document is reopened as the last entry of the preparation list and then
            // closed.
            ekran = telefon.Izvrsi("pick aa " + n, "tap Prihvati", "answer DA", "tab Pregled", "tap btnZakljuci", "answer Da");
            Assert.Contains("ALERT Info...: Dokument " + dokument + " je zaključen.", ekran);
            // Closing must leave exactly one stock row for the received pallet.
            Assert.Equal(1L, Telefoni.Podatak("SELECT COUNT(*) FROM Zalihe WHERE SSCC = '00387000000000030011'"));
        }
    }
}
