/*
 * Signs the admin and members in against the SQL server from Telefoni, and covers registration and
 * forgotten passwords. The admin's password comes from Telefoni.AdminKod, a number built from the
 * current date and hour. Adding 121 to it opens the client-code page instead of the parameters.
 * Tests that restart with Telefoni.Pokreni on one folder check what the app kept between starts.
 * Telefoni.Podatak reads the server's rows to check what sign-in and registration wrote.
 */
using Xunit;

namespace LoyaltyCard.Tests
{
    /// <summary>
    /// The admin parameters, sign-in, registration and forgotten password, against the stand-in
    /// SQL Server.
    /// </summary>
    public class PrijavaTests
    {
        [Fact]
        public void AdminParametersAreRequiredSavedAndDeleted()
        {
            var folder = Telefoni.NoviFolder();
            var telefon = Telefoni.SaServerom(folder);
            // SaServerom has already saved the parameters, so the admin sees them again, with the
            // server's port.
            var ekran = telefon.Izvrsi("type txtkorisnik admin", "type txtlozinka " + Telefoni.AdminKod(), "tap Prijavi se");
            Assert.Contains("entry txtport = \"" + Telefoni.SqlServer.Port + "\"", ekran);
            // The command types an empty database name, and saving with a blank field is refused.
            ekran = telefon.Izvrsi("type txtbaza ", "tap confirmation.png");
            Assert.Contains("ALERT Greška !: Sva polja moraju biti popunjena !", ekran);
            // brisi.png with Yes deletes the saved parameters, so after the restart below they are
            // reported as missing.
            telefon.Izvrsi("answer Zatvori", "tap brisi.png", "answer Yes", "back");

            telefon = Telefoni.Pokreni(folder);
            ekran = telefon.Izvrsi("type txtkorisnik admin", "type txtlozinka " + Telefoni.AdminKod(), "tap Prijavi se");
            Assert.Contains("ALERT Greška: Parametri nisu podešeni !", ekran);
        }

        [Fact]
        public void AdminClientCodeIsRequiredAndSaved()
        {
            var folder = Telefoni.NoviFolder();
            var telefon = Telefoni.Pokreni(folder);
            // On a new folder no client code is set. Closing the alert leaves the Komitent page,
            // where an empty field is refused.
            var ekran = telefon.Izvrsi("type txtkorisnik admin", "type txtlozinka " + Telefoni.AdminKod(121), "tap Prijavi se");
            Assert.Contains("ALERT Greška: Komitent nije podešen !", ekran);
            ekran = telefon.Izvrsi("answer Zatvori", "tap Prihvati");
            Assert.Contains("ALERT Greška !: Polje Komitent mora biti popunjeno !", ekran);
            // Client code 12 is saved, and after a restart it shows in txtkomitent.
            telefon.Izvrsi("answer Zatvori", "type txtkomitent 12", "tap Prihvati", "answer Zatvori");

            telefon = Telefoni.Pokreni(folder);
            ekran = telefon.Izvrsi("type txtkorisnik admin", "type txtlozinka " + Telefoni.AdminKod(121), "tap Prijavi se");
            Assert.Contains("entry txtkomitent = \"12\"", ekran);
        }

        [Fact]
        public void MemberSignsInToTheCardPageWithTheirData()
        {
            var telefon = Telefoni.SaServerom();
            var ekran = telefon.Izvrsi("type txtkorisnik ana@example.com", "type txtlozinka lozinka1", "tap Prijavi se");
            // The card page shows card number 1000000001 as a QR code.
            Assert.Contains("barcode txtbarkod: QR_CODE 1000000001", ekran);
            ekran = telefon.Izvrsi("tab Informacije");
            foreach (var podatak in new[] { "Ana Anić", "Titova 1", "Sarajevo", "061111111", "ana@example.com", "txtbrkartice: 1000000001" })
                Assert.Contains(podatak, ekran);
            // Sign-in stores the Firebase plugin's push token on the member's row.
            Assert.Equal(FirebaseToken(), Telefoni.Podatak("SELECT Token FROM Korisnici WHERE Email = 'ana@example.com'"));
        }

        /// <summary>
        /// The token the Firebase push-notification plugin reports in this process.
        /// </summary>
        static string FirebaseToken() => Plugin.FirebasePushNotification.FirebasePushNotificationManager.CurrentToken;

        [Fact]
        public void SignInRefusesWrongPasswordsAndInactiveUsersAndSendsOthersToTheMenu()
        {
            var telefon = Telefoni.SaServerom();
            // A wrong password is refused first, then the inactive ivan.
            var ekran = telefon.Izvrsi("type txtkorisnik ana@example.com", "type txtlozinka pogresna", "tap Prijavi se");
            Assert.Contains("ALERT Greška!: Pogrešan korisnik ili lozinka.", ekran);
            ekran = telefon.Izvrsi("answer Ok", "type txtkorisnik ivan@example.com", "type txtlozinka lozinka3", "tap Prijavi se");
            Assert.Contains("ALERT Upozorenje!: Korisnik nije aktivan!", ekran);
            // ivan's Token stays NULL, so nothing is stored for a refused user.
            Assert.Equal(System.DBNull.Value, Telefoni.Podatak("SELECT Token FROM Korisnici WHERE Email = 'ivan@example.com'"));
            ekran = telefon.Izvrsi("answer Ok", "type txtkorisnik marko@example.com", "type txtlozinka lozinka2", "tap Prijavi se");
            // marko lands on the menu rather than the card page.
            Assert.StartsWith("== Izbornik", ekran);
        }

        [Fact]
        public void StayingSignedInSignsInOnTheNextStartUntilSignOut()
        {
            var folder = Telefoni.NoviFolder();
            var telefon = Telefoni.SaServerom(folder);
            // With chkspasi checked, the next start on this folder opens the card page already
            // signed in, and Odjavi se with Da ends that.
            telefon.Izvrsi("type txtkorisnik ana@example.com", "type txtlozinka lozinka1", "check chkspasi", "tap Prijavi se");

            telefon = Telefoni.Pokreni(folder);
            var ekran = telefon.Izvrsi("tab Informacije");
            Assert.Contains("txtimeprezime: Ana Anić", ekran);
            telefon.Izvrsi("tap Odjavi se", "answer Da");

            Assert.StartsWith("== Login", Telefoni.Pokreni(folder).Ekran());
        }

        [Fact]
        public void RegistrationChecksItsFieldsAndTheNewMemberSignsIn()
        {
            var telefon = Telefoni.SaServerom();
            // The checks come in this order: email format, a name longer than 5 characters,
            // matching passwords, and last, on the server, an email already in use, as ana's is.
            var ekran = telefon.Izvrsi("tap Registruj se", "type txtemail nije-email", "tap btnregistracija");
            Assert.Contains("ALERT Greška!: Email nije ispravan.", ekran);
            ekran = telefon.Izvrsi("answer Ok", "type txtemail ana@example.com", "tap btnregistracija");
            Assert.Contains("ALERT Greška!: Ime i prezime moraju imati više od 5 karaktera.", ekran);
            ekran = telefon.Izvrsi("answer Ok", "type txtkorisnik Nova Članica", "type txtlozinka nova1", "type txtpotvrdalozinke nova2", "tap btnregistracija");
            Assert.Contains("ALERT Greška!: Lozinke se ne poklapaju.", ekran);
            ekran = telefon.Izvrsi("answer Ok", "type txtpotvrdalozinke nova1", "tap btnregistracija", "answer DA");
            Assert.Contains("ALERT Greška!: Korisnik sa tim emailom ili JMBG-om već postoji.", ekran);
            ekran = telefon.Izvrsi("answer Ok", "type txtemail nova@example.com", "tap btnregistracija", "answer DA");
            Assert.Contains("ALERT Info...: Uspješno ste se registrovali. Broj vaše kartice je ", ekran);
            // The new member can sign in at once with the password entered at registration.
            ekran = telefon.Izvrsi("answer Ok", "type txtkorisnik nova@example.com", "type txtlozinka nova1", "tap Prijavi se");
            Assert.Contains("label txtimeprezime: Nova Članica", telefon.Izvrsi("tab Informacije"));
        }

        [Fact]
        public void RegistrationWithSecurityQuestionValidatesLiveAndRegisters()
        {
            var telefon = Telefoni.SaServerom();
            // On this page the button stays disabled while the fields are filled in one by one,
            // and only checking chksaglasnost enables it.
            var ekran = telefon.Izvrsi("type txtkorisnik marko@example.com", "type txtlozinka lozinka2", "tap Prijavi se", "tap REGISTRACIJA");
            Assert.Contains("button btnregistracija: REGISTRUJ SE [disabled]", ekran);
            foreach (var naredba in new[] { "type txtkorisnik Pero Perić", "type txtjmbg 0101990170001", "type txtlozinka pero1",
                "type txtpotvrdalozinke pero1", "pick cbopitanje 4", "type txtodgovor Koncert" })
            {
                Assert.Contains("REGISTRUJ SE [disabled]", telefon.Izvrsi(naredba));
            }
            ekran = telefon.Izvrsi("check chksaglasnost", "tap REGISTRUJ SE", "answer DA");
            Assert.Contains("ALERT Info...: Uspješno ste se registrovali.", ekran);
            // The member signs in with the JMBG instead of an email and lands on the card page's
            // four tabs.
            ekran = telefon.Izvrsi("answer Ok", "type txtkorisnik 0101990170001", "type txtlozinka pero1", "tap Prijavi se");
            Assert.Contains("tabs: *0 Kartica | 1 Akcija | 2 Kupovine | 3 Informacije", ekran);
            // Index 4 picked in cbopitanje is stored as PitanjeId 5, one above the index.
            Assert.Equal(5L, Telefoni.Podatak("SELECT PitanjeId FROM Korisnici WHERE Jmbg = '0101990170001'"));
        }

        [Fact]
        public void ForgottenPasswordIsReplacedAfterTheSecurityAnswer()
        {
            // The inserted user has PitanjeId 2 and the answer Hasan, so by the same offset index
            // 1 of cbopitanje is the right question.
            Telefoni.Sql("INSERT INTO Korisnici (ImePrezime, Email, Lozinka, PitanjeId, Odgovor, BrojKartice, Tip, StatusId) " +
                "VALUES ('Zaboravni', 'zab@example.com', 'GU0ZMkrltwVUEPMDKs1v6g==', 2, 'Hasan', '2000000001', '1', '1')");
            var telefon = Telefoni.SaServerom();
            var ekran = telefon.Izvrsi("tap Zaboravio lozinku", "type txtkorisnik zab@example.com", "pick cbopitanje 1", "type txtodgovor Pogresan", "tap NOVA ŠIFRA");
            Assert.Contains("ALERT Greška!: Podaci koje ste unijeli nisu ispravni.", ekran);
            // The lowercase hasan is accepted for Hasan, and the password-replacement page opens.
            ekran = telefon.Izvrsi("answer Ok", "type txtodgovor hasan", "tap NOVA ŠIFRA");
            Assert.Contains("(ZamjenaLozinke)", ekran);
            ekran = telefon.Izvrsi("type txtlozinka nova22", "type txtpotvrdalozinke nova22", "tap NOVA ŠIFRA", "answer DA");
            Assert.Contains("ALERT Info...: Šifra je uspješno promijenjena.", ekran);
            // After the change another password is refused, and nova22 opens card 2000000001.
            ekran = telefon.Izvrsi("answer Ok", "type txtkorisnik zab@example.com", "type txtlozinka tajna123", "tap Prijavi se");
            Assert.Contains("ALERT Greška!: Pogrešan korisnik ili lozinka.", ekran);
            ekran = telefon.Izvrsi("answer Ok", "type txtkorisnik zab@example.com", "type txtlozinka nova22", "tap Prijavi se");
            Assert.Contains("barcode txtbarkod: QR_CODE 2000000001", ekran);
        }
    }
}
