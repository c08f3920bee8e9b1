/*
 * Drives a signed-in warehouse user's phone through serial-number transfers, replenishment orders,
 * the system menu and the note page, and checks the screen text and dialogs. Each test gets its
 * phone from Telefoni and runs commands in order. It answers a dialog before the next step,
 * because an open alert stays on the screen. The system-menu test restarts the app on one folder
 * to check what the app keeps between starts.
 */
using Xunit;

namespace LoyaltyCard.Tests
{
    /// <summary>
    /// Transfers, replenishment orders, the system menu and the note page, against the stand-in
    /// SQL Server.
    /// </summary>
    public class OstaloTests
    {
        [Fact]
        public void SerialNumbersAreTransferredFromAPollingStationAndDeleted()
        {
            var telefon = Telefoni.Skladistar();
            // Prihvati with no row picked is refused in both directions: here on NA GCB, and below
            // on NA SKLADIŠTE.
            Assert.Contains("ALERT Greška!: Morate označiti red.", telefon.Izvrsi("tap PRENOSI", "tap NA GCB", "tap Prihvati"));
            Assert.Contains("ALERT Greška!: Morate označiti red.", telefon.Izvrsi("answer Ok", "back", "tap NA SKLADIŠTE", "tap Prihvati"));
            // The search filters the list, so the lowercase 001a still finds this polling station
            // and GIMNAZIJA drops out.
            var ekran = telefon.Izvrsi("answer Ok", "type txtpretraga 001a");
            Assert.Contains("OŠ MEŠA SELIMOVIĆ", ekran);
            Assert.DoesNotContain("GIMNAZIJA", ekran);
            ekran = telefon.Izvrsi("pick aa 0", "tap Prihvati");
            Assert.StartsWith("== Unos", ekran);
            // Typing only SN is refused as no serial number and an unknown number as missing,
            // while SN30001 fills lblnaziv.
            Assert.Contains("ALERT Greška!: Morate unijeti SN.", telefon.Izvrsi("type txtsn SN"));
            Assert.Contains("ALERT Greška!: SN ne postoji.", telefon.Izvrsi("answer Ok", "type txtsn SN99999"));
            ekran = telefon.Izvrsi("answer Ok", "type txtsn SN30001");
            Assert.Contains("label lblnaziv: SKENER LISTIĆA", ekran);
            // btnDodaj after an unknown serial is refused, so a line is added only for a serial
            // the page has resolved.
            Assert.Contains("ALERT Greška!: Stavka nepoznata.", telefon.Izvrsi("type txtsn SN99999", "answer Ok", "tap btnDodaj"));
            telefon.Izvrsi("answer Ok", "type txtsn SN30001");
            // SN30001 is added, but SN30003 is refused because it is not assigned to the polling
            // station's municipality.
            ekran = telefon.Izvrsi("tap btnDodaj", "type txtsn SN30003", "tap btnDodaj");
            Assert.Contains("ALERT Greška!: SN SN30003 nije zadužen na opštini biračkog mjesta.", ekran);
            ekran = telefon.Izvrsi("answer Ok", "tab Stavke");
            Assert.Contains("Sa Lokacije: | 001A001 | Na Lokaciju: | SKL | SN: | SN30001", ekran);
            // With the line picked, Završi and DA delete it and the list is left empty.
            ekran = telefon.Izvrsi("pick aa 0", "tap Završi", "answer DA");
            Assert.Contains("ALERT Info...: Stavka sa SN SN30001 je obrisana.", ekran);
            Assert.Contains("list aa: (empty)", telefon.Izvrsi("answer Ok"));
        }

        [Fact]
        public void ReplenishmentOrdersAreMadeFilledCorrectedAndContinued()
        {
            var telefon = Telefoni.Skladistar();
            var ekran = telefon.Izvrsi("tap ULAZI", "tap NALOG ZA DOPUNU");
            Assert.Contains("Broj dokumenta: | 301", ekran);
            // The EAN resolves to article 1005, whose name is filled in.
            ekran = telefon.Izvrsi("tap Napomena", "answer Da", "type txtean 3870000010050");
            Assert.Contains("label txtnazivartikla: BRAŠNO T-500 5 KG", ekran);
            // Lines can be added by EAN or by article code, here 1001, and Pregled counts both.
            ekran = telefon.Izvrsi("type txtkolicina 6", "tap btnDodaj", "type txtean 1001", "type txtkolicina 2", "tap btnDodaj", "tab Stavke");
            Assert.Contains("Šifra artikla: | 1005 | Naziv artikla: | BRAŠNO T-500 5 KG | JMJ: | KOM | Količina: | 6.000", ekran);
            Assert.Contains("label lblbrstv: Broj stavki: 2", telefon.Izvrsi("tab Pregled"));
            // Row 1 is the 1001 line. Ispravi with quantity 4 and then btnDodaj replace its 2 with
            // 4.000 instead of adding a third line.
            ekran = telefon.Izvrsi("tab Stavke", "pick aa 1", "tap btnIspravi", "type txtkolicina 4", "tap btnDodaj", "tab Stavke");
            Assert.Contains("Šifra artikla: | 1001 | Naziv artikla: | KAFA ZLATNA 500 G | JMJ: | KOM | Količina: | 4.000", ekran);
            // btnOcisti clears the EAN before a name is shown, so ŠEĆER for 1004 never appears.
            ekran = telefon.Izvrsi("tab Unos", "type txtean 1004", "tap btnOcisti");
            Assert.Contains("entry txtean = \"\"", ekran);
            Assert.DoesNotContain("ŠEĆER", ekran);

            ekran = telefon.Izvrsi("tab Pregled", "tap btnUPripremu", "answer Da");
            Assert.Contains("je pauziran.", ekran);
            ekran = telefon.Izvrsi("answer Ok");
            // Rows are the lines indented by four spaces. With three such lines the split gives
            // four pieces and n is 2, the index of the last row, which must be the order just
            // paused.
            var n = ekran.Split("\n    ").Length - 2;
            // The reopened order keeps the corrected 4.000.
            ekran = telefon.Izvrsi("pick aa " + n, "tap Prihvati", "answer Da", "tab Stavke");
            Assert.Contains("Količina: | 4.000", ekran);
        }

        [Fact]
        public void SystemMenuOpensUpgradeAndSignsOut()
        {
            var folder = Telefoni.NoviFolder();
            var telefon = Telefoni.SaServerom(folder);
            // chkspasi keeps marko signed in, so each later start on this folder opens the menu.
            telefon.Izvrsi("type txtkorisnik marko@example.com", "type txtlozinka lozinka2", "check chkspasi", "tap Prijavi se");
            Assert.StartsWith("== Izbornik", Telefoni.Pokreni(folder).Ekran());
            var ekran = Telefoni.Pokreni(folder).Izvrsi("tap SISTEM", "tap NADOGRADNJA");
            Assert.Contains("Verzija: | 1 | Oznaka: | 1.0.0", ekran);
            // Signing out with Yes clears that, so the next start shows Login.
            Telefoni.Pokreni(folder).Izvrsi("tap SISTEM", "tap PARAMETRI", "tap ODJAVI SE", "answer Yes");
            Assert.StartsWith("== Login", Telefoni.Pokreni(folder).Ekran());
        }

        [Fact]
        public void TheNotePageShowsTheNoteAndSavesItsEdit()
        {
            var telefon = Telefoni.Skladistar();
            // The note typed on a PO NARUDŽBI document is saved, and going back and reopening
            // Napomena shows it again.
            var ekran = telefon.Izvrsi("tap ULAZI", "tap PO NARUDŽBI", "tap Napomena", "type txtnapomena Prva napomena", "tap Prihvati");
            Assert.Contains("ALERT Info...: Napomena je spremljena.", ekran);
            Assert.Contains("editor txtnapomena = \"Prva napomena\"", telefon.Izvrsi("answer Ok", "back", "tap Napomena"));
        }
    }
}
