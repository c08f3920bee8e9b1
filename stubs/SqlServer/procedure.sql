-- Stand-in SQL Server: the stored procedures, one SQLite script each, with the caller's
-- @parameters bound by name (a parameter the caller leaves out is NULL). A final row whose
-- columns are named after the output parameters gives them their values.

CREATE PROCEDURE sp_GetLogin AS
SELECT CASE WHEN k.Id IS NULL THEN 1 ELSE 0 END AS Informacija,
       CASE WHEN k.Id IS NULL THEN 'Pogrešan korisnik ili lozinka.' ELSE '' END AS Poruka,
       k.Id AS ID, k.ImePrezime, k.Adresa, k.Grad, k.Telefon, k.Email AS EmailOut, k.BrojKartice, k.Tip, k.StatusId
FROM (SELECT 1) AS x
LEFT JOIN Korisnici k ON (k.Email = @Email OR k.Jmbg = @Email) AND k.Lozinka = @lozinka;

CREATE PROCEDURE sp_RegistracijaKorisnika AS
INSERT INTO Korisnici (ImePrezime, Adresa, Grad, Telefon, Email, Jmbg, Lozinka, PitanjeId, Odgovor, BrojKartice, Tip, StatusId)
SELECT @ImeIPrezime, @Adresa, @Grad, @Telefon, nullif(@Email, ''), nullif(@Jmbg, ''), @Lozinka, @PitanjeId, @Odgovor,
       (SELECT CAST(MAX(CAST(BrojKartice AS INTEGER)) + 1 AS TEXT) FROM Korisnici), '1', '1'
WHERE NOT EXISTS (SELECT 1 FROM Korisnici WHERE Email = nullif(@Email, '') OR Jmbg = nullif(@Jmbg, ''));
SELECT CASE WHEN changes() = 1 THEN 0 ELSE 1 END AS Informacija,
       CASE WHEN changes() = 1
            THEN 'Uspješno ste se registrovali. Broj vaše kartice je ' || (SELECT BrojKartice FROM Korisnici WHERE Id = last_insert_rowid()) || '.'
            ELSE 'Korisnik sa tim emailom ili JMBG-om već postoji.' END AS Poruka;

CREATE PROCEDURE sp_GetSigurnosnaPitanja AS
SELECT * FROM (VALUES (1, 'Kako se zvao vaš prvi kućni ljubimac?'), (2, 'Koje je bilo ime vašeg prvog učitelja/učiteljice?'),
    (3, 'Kako se zvala vaša omiljena igračka iz detinjstva?'), (4, 'Kako se zove vaš prvi najbolji prijatelj?'),
    (5, 'Koji je bio prvi koncert na kojem ste bili?'), (6, 'Koje je bilo prvo vozilo koje ste vozili?'));

CREATE PROCEDURE sp_GetProvjeraKorisnika AS
SELECT Id FROM Korisnici
WHERE (Email = @Korisnik OR Jmbg = @Korisnik) AND PitanjeId = @PitanjeId AND lower(trim(Odgovor)) = lower(trim(@Odgovor));

CREATE PROCEDURE sp_SetPromjenaLozinke AS
UPDATE Korisnici SET Lozinka = @NovaLozinka WHERE Email = @Korisnik OR Jmbg = @Korisnik;
SELECT CASE WHEN changes() > 0 THEN 0 ELSE 1 END AS Informacija,
       CASE WHEN changes() > 0 THEN 'Šifra je uspješno promijenjena.' ELSE 'Korisnik ne postoji.' END AS Poruka;

CREATE PROCEDURE sp_GetStanje AS
SELECT k.BrojKartice AS Kartica, ifnull(SUM(p.BrojBodova), 0) AS BrojBodova, total(p.KM) AS KM
FROM Korisnici k LEFT JOIN Promet p ON p.BrojKartice = k.BrojKartice
WHERE k.BrojKartice = @BrojKartice
GROUP BY k.BrojKartice;

CREATE PROCEDURE sp_GetStanjeAnalitika AS
SELECT BrojKartice AS Kartica, Datum, Prodavnica, BrojBodova, KM, Tip AS TIP
FROM Promet WHERE BrojKartice = @BrojKartice
ORDER BY Datum DESC;

CREATE PROCEDURE sp_SetTokenNotifikacija AS
UPDATE Korisnici SET Token = @Token WHERE Id = @KorisnikId;
SELECT CASE WHEN changes() > 0 THEN 0 ELSE 1 END AS Informacija;

-- Goods in (Ulazi).

CREATE PROCEDURE sp_GetNarudzbeZaUlaze AS
SELECT n.BrNar AS BRNAR, n.BrDok AS BRDOK, n.SifPart AS SIFPART, p.NazivPartnera AS NAZPART, n.TipDok AS TIPDOK,
       (SELECT COUNT(*) FROM NabavneStavke s WHERE s.BrNar = n.BrNar) AS BRART
FROM NabavneNarudzbe n JOIN Partneri p ON p.IdPartner = n.SifPart
WHERE n.Status = 'A'
ORDER BY n.BrNar;

CREATE PROCEDURE sp_AND_Get_Partneri AS
SELECT IdPartner, NazivPartnera FROM Partneri WHERE Tip = @Tip ORDER BY NazivPartnera;

-- A new receipt in entry, on the inbound ramp with the fewest open receipts.
CREATE PROCEDURE sp_AND_Add_UlazZaglavlje AS
INSERT INTO Ulazi (Datum, BrojNarudzbe, PoDokumentu, CarinskiBroj, PartnerId, Korisnik, Napomena, Skladiste, RampaId, Status)
SELECT getdate(), @BrojNarudzbe, @PoDokumentu, @CarinskiBroj, @Komitent, @Korisnik, @Napomena, @Skladiste,
       (SELECT l.LokacijaId FROM Lokacije l WHERE l.Tip = 'U'
        ORDER BY (SELECT COUNT(*) FROM Ulazi u WHERE u.RampaId = l.LokacijaId AND u.Status < 3), l.LokacijaId LIMIT 1), 1
WHERE EXISTS (SELECT 1 FROM Partneri WHERE IdPartner = @Komitent);
SELECT CASE WHEN changes() > 0 THEN 0 ELSE 1 END AS Informacija,
       CASE WHEN changes() > 0 THEN 'Kreiran je ulaz ' || last_insert_rowid() || '.' ELSE 'Partner ' || ifnull(@Komitent, '') || ' ne postoji.' END AS Poruka,
       CASE WHEN changes() > 0 THEN CAST(last_insert_rowid() AS TEXT) ELSE '' END AS BrDokNovi,
       (SELECT RampaId FROM Ulazi WHERE IdUlaz = last_insert_rowid() AND changes() > 0) AS RampaId;

CREATE PROCEDURE sp_AND_Get_UlaziUPripremi AS
SELECT u.IdUlaz AS idulaz, u.Datum AS datumulaza, u.PartnerId AS PartnerID, p.NazivPartnera,
       (SELECT COUNT(*) FROM UlazStavke s WHERE s.IdUlaz = u.IdUlaz) AS BrojStavki, u.Napomena, u.Korisnik AS KorisnikID,
       u.Status AS StatusID, u.BrojNarudzbe, ifnull(n.BrDok, u.BrojNarudzbe) AS IDBROJDOKUMENTA, u.RampaId
FROM Ulazi u JOIN Partneri p ON p.IdPartner = u.PartnerId
LEFT JOIN NabavneNarudzbe n ON CAST(n.BrNar AS TEXT) = u.BrojNarudzbe
WHERE u.Status = 2
ORDER BY u.IdUlaz;

-- Tip 1: a paused receipt goes back into entry.
CREATE PROCEDURE sp_AND_CHN_UlaziPriprema AS
UPDATE Ulazi SET Status = 1 WHERE IdUlaz = @BrojDokumenta AND Status = 2 AND @Tip = 1;
SELECT CASE WHEN changes() > 0 THEN 0 ELSE 1 END AS Informacija,
       CASE WHEN changes() > 0 THEN 'Dokument ' || @BrojDokumenta || ' je vraćen u unos.' ELSE 'Dokument nije u pripremi.' END AS Poruka;

-- Tip 1: the receipt's lines (Opcija 2: those whose article, SSCC or barcode holds @SifraArtikla).
CREATE PROCEDURE sp_HHT_StavkeUlaza WHEN @Tip = 1 AS
SELECT s.Rb, s.IdArtikal AS ArtikalId, a.NazivArtikla, a.JedinicaMjereId AS jmj, s.Kolicina AS kolicina, s.KolicinaNar,
       s.SSCCID AS ssccid, a.PrimarniBarKod, s.Napomena
FROM UlazStavke s JOIN Artikli a ON a.IdArtikal = s.IdArtikal
WHERE s.IdUlaz = @BrojDokumenta
  AND (@Opcija = 1 OR instr(s.IdArtikal, @SifraArtikla) OR instr(s.SSCCID, @SifraArtikla) OR instr(a.PrimarniBarKod, @SifraArtikla))
ORDER BY s.Rb;

-- Tip 2: per article, ordered against received, where they differ (Opcija 2: articles holding @SifraArtikla).
CREATE PROCEDURE sp_HHT_StavkeUlaza WHEN @Tip = 2 AS
SELECT x.IdArtikal AS sifart, a.NazivArtikla AS nazart, SUM(x.Nar) AS kolnar, SUM(x.Zap) AS kolzap, SUM(x.Zap) - SUM(x.Nar) AS razl
FROM (SELECT ns.IdArtikal, ns.Kolicina AS Nar, 0 AS Zap FROM Ulazi u JOIN NabavneStavke ns ON CAST(ns.BrNar AS TEXT) = u.BrojNarudzbe
      WHERE u.IdUlaz = @BrojDokumenta
      UNION ALL
      SELECT IdArtikal, 0, Kolicina FROM UlazStavke WHERE IdUlaz = @BrojDokumenta) x
JOIN Artikli a ON a.IdArtikal = x.IdArtikal
WHERE @Opcija = 1 OR instr(x.IdArtikal, @SifraArtikla)
GROUP BY x.IdArtikal, a.NazivArtikla
HAVING SUM(x.Zap) <> SUM(x.Nar)
ORDER BY x.IdArtikal;

CREATE PROCEDURE sp_GetPostojiSSCC AS
SELECT SSCCID AS SSCC FROM UlazStavke WHERE SSCCID = @SSCC
UNION
SELECT SSCC FROM Zalihe WHERE SSCC = @SSCC;

-- An article by its code or its barcode.
CREATE PROCEDURE sp_GetArtikalAtributi AS
SELECT IdArtikal AS idartikal, NazivArtikla, JedinicaMjereId FROM Artikli
WHERE IdArtikal = @SifraArtikla OR PrimarniBarKod = @SifraArtikla;

CREATE PROCEDURE sp_AND_Get_ArtikalNarudzba AS
SELECT Kolicina AS KOLICINA FROM NabavneStavke WHERE CAST(BrNar AS TEXT) = @BrojDokumenta AND IdArtikal = @SifraArtikla;

-- Tip 0: a new line (a pallet not seen before) on a receipt in entry.
CREATE PROCEDURE sp_AND_Add_UlazStavka WHEN @Tip = 0 AS
INSERT INTO UlazStavke (IdUlaz, SSCCID, IdArtikal, Kolicina, KolicinaNar, ArtikalUnos, Napomena)
SELECT @UlazID, @SSCCID, @ArtikalID, @Kolicina, @KolicinaNar, @ARTIKALUNOS, @NAPOMENA
WHERE EXISTS (SELECT 1 FROM Ulazi WHERE IdUlaz = @UlazID AND Status = 1)
  AND EXISTS (SELECT 1 FROM Artikli WHERE IdArtikal = @ArtikalID)
  AND NOT EXISTS (SELECT 1 FROM UlazStavke WHERE SSCCID = @SSCCID UNION SELECT 1 FROM Zalihe WHERE SSCC = @SSCCID);
SELECT CASE WHEN changes() > 0 THEN 0 ELSE 1 END AS Informacija,
       CASE WHEN changes() > 0 THEN 'Stavka je spremljena.'
            WHEN NOT EXISTS (SELECT 1 FROM Ulazi WHERE IdUlaz = @UlazID AND Status = 1) THEN 'Dokument nije u unosu.'
            WHEN NOT EXISTS (SELECT 1 FROM Artikli WHERE IdArtikal = @ArtikalID) THEN 'Artikal ne postoji u bazi.'
            ELSE 'SSCC ' || @SSCCID || ' već postoji.' END AS Poruka;

-- Tip 1: a correction of the quantity and note of the document's line for that pallet and article.
CREATE PROCEDURE sp_AND_Add_UlazStavka WHEN @Tip = 1 AS
UPDATE UlazStavke SET Kolicina = @Kolicina, Napomena = @NAPOMENA
WHERE IdUlaz = @UlazID AND SSCCID = @SSCCID AND IdArtikal = @ArtikalID
  AND EXISTS (SELECT 1 FROM Ulazi WHERE IdUlaz = @UlazID AND Status = 1);
SELECT CASE WHEN changes() > 0 THEN 0 ELSE 1 END AS Informacija,
       CASE WHEN changes() > 0 THEN 'Stavka je ispravljena.' ELSE 'Stavka za ispravku ne postoji.' END AS Poruka;

-- TipTr 1: the receipt is paused (into preparation).
CREATE PROCEDURE sp_AND_Clo_UlazZaglavlje WHEN @TipTr = 1 AS
UPDATE Ulazi SET Status = 2, Napomena = @Napomena WHERE IdUlaz = @BrojDokumenta AND Status = 1;
SELECT CASE WHEN changes() > 0 THEN 0 ELSE 1 END AS Informacija,
       CASE WHEN changes() > 0 THEN 'Dokument ' || @BrojDokumenta || ' je pauziran.' ELSE 'Dokument nije u unosu.' END AS Poruka;

-- TipTr 2: the receipt is closed and its pallets stand on its ramp.
CREATE PROCEDURE sp_AND_Clo_UlazZaglavlje WHEN @TipTr = 2 AS
INSERT INTO Zalihe (LokacijaId, SSCC, IdArtikal, Kolicina)
SELECT u.RampaId, s.SSCCID, s.IdArtikal, s.Kolicina
FROM Ulazi u JOIN UlazStavke s ON s.IdUlaz = u.IdUlaz
WHERE u.IdUlaz = @BrojDokumenta AND u.Status = 1;
UPDATE Ulazi SET Status = 3, Napomena = @Napomena
WHERE IdUlaz = @BrojDokumenta AND Status = 1 AND EXISTS (SELECT 1 FROM UlazStavke WHERE IdUlaz = @BrojDokumenta);
SELECT CASE WHEN changes() > 0 THEN 0 ELSE 1 END AS Informacija,
       CASE WHEN changes() > 0 THEN 'Dokument ' || @BrojDokumenta || ' je zaključen.'
            WHEN EXISTS (SELECT 1 FROM Ulazi WHERE IdUlaz = @BrojDokumenta AND Status = 1) THEN 'Dokument nema stavki.'
            ELSE 'Dokument nije u unosu.' END AS Poruka;

-- Goods out (Izlazi).

CREATE PROCEDURE sp_HHT_PregledNarudzbi AS
SELECT n.BrDok AS BRDOK, n.ErpDokument AS ERPDokUMENT, n.IdPartner AS idpartner, p.NazivPartnera AS nazivpartnera,
       n.IdDostavnoMjesto AS iddostavnomjesto, n.BrPodNar AS brpnar,
       (SELECT COUNT(*) FROM IzlazneStavke s WHERE s.BrDok = n.BrDok AND s.BrPodNar = n.BrPodNar) AS brojstavki,
       n.Status AS status, ifnull(n.Korisnik, '') AS korisnik, n.Napomena AS napomena, n.Vrijeme AS vrijeme
FROM IzlazneNarudzbe n JOIN Partneri p ON p.IdPartner = n.IdPartner
WHERE n.Status = 'A'
ORDER BY n.Vrijeme;

-- The order this user has started and not closed.
CREATE PROCEDURE sp_AND_PregledNarudzbiKorisnik AS
SELECT n.BrDok AS BRDOK, n.ErpDokument AS ERPDokUMENT, n.IdPartner AS idpartner, p.NazivPartnera AS nazivpartnera,
       n.IdDostavnoMjesto AS iddostavnomjesto, n.BrPodNar AS brpnar,
       (SELECT COUNT(*) FROM IzlazneStavke s WHERE s.BrDok = n.BrDok AND s.BrPodNar = n.BrPodNar) AS brojstavki,
       n.Status AS status, n.Korisnik AS korisnik, n.Napomena AS napomena, n.Vrijeme AS vrijeme
FROM IzlazneNarudzbe n JOIN Partneri p ON p.IdPartner = n.IdPartner
WHERE n.Status = 'U' AND n.Korisnik = @Kor;

CREATE PROCEDURE sp_AND_Add_IzlazZaglavlje AS
UPDATE IzlazneNarudzbe SET Status = 'U', Korisnik = @Korisnik
WHERE BrDok = @BROJDOKUMENTA AND BrPodNar = @BROJPODNARUDZBE AND Status = 'A';
SELECT CASE WHEN changes() > 0 THEN 0 ELSE 1 END AS Informacija,
       CASE WHEN changes() > 0 THEN 'Započet je izlaz ' || @BROJDOKUMENTA || '.' ELSE 'Narudžba nije slobodna za izlaz.' END AS Poruka;

CREATE PROCEDURE sp_AND_IzlazStatistika AS
SELECT COUNT(*) AS Ukupno, ifnull(SUM(Status = 'K'), 0) AS Komisionirano, ifnull(SUM(Status = 'O'), 0) AS Otkazano,
       ifnull(SUM(Status = 'N'), 0) AS NijeObradjeno
FROM IzlazneStavke WHERE BrDok = @BrojDokumenta AND BrPodNar = @BrojPodDokumenta;

-- Tip O: the next line to pick, with the pallet to take it from (the earliest expiry on stock).
CREATE PROCEDURE sp_IzlazNarKupacStavkeAuto AS
SELECT a.NazivArtikla AS nazart, s.IdArtikal AS sifart, a.PrimarniBarKod AS primarnibarkod, s.KolNar AS kolnar,
       z.SSCC AS sscc, l.Oznaka AS lokacija_a, z.LokacijaId AS lokacijaid, s.Rbr AS rbr
FROM IzlazneStavke s JOIN Artikli a ON a.IdArtikal = s.IdArtikal
LEFT JOIN Zalihe z ON z.Id = (SELECT Id FROM Zalihe WHERE IdArtikal = s.IdArtikal AND Kolicina > 0 ORDER BY RokTrajanja, Id LIMIT 1)
LEFT JOIN Lokacije l ON l.LokacijaId = z.LokacijaId
WHERE s.BrDok = @BrojDokumenta AND s.BrPodNar = @BrojPodnarudzbe AND s.Status = 'N'
  AND (@Tip = 'O' OR s.Rbr = @RBRStavke)
ORDER BY s.Rbr LIMIT 1;

-- A location (Tip 1: by id, 2: by code or barcode) that has the article on stock.
CREATE PROCEDURE sp_GetLokacijaArtikal AS
SELECT DISTINCT l.LokacijaId, l.Oznaka
FROM Lokacije l JOIN Zalihe z ON z.LokacijaId = l.LokacijaId AND z.IdArtikal = @Artikal AND z.Kolicina > 0
WHERE (@Tip = 1 AND l.LokacijaId = @LokacijaPar) OR (@Tip = 2 AND (l.Oznaka = @LokacijaPar OR l.BarKod = @LokacijaPar));

-- Enough of the article on that location and pallet.
CREATE PROCEDURE sp_NarStvCheckUpdate AS
SELECT Id FROM Zalihe
WHERE LokacijaId = @Lokacija AND SSCC = @SSCC AND IdArtikal = @Artikal AND Kolicina >= CAST(replace(@Kolicina, ',', '.') AS REAL);

-- The picked quantity of line n, from a location and pallet onto the output pallet (Tip I: again, as a correction).
CREATE PROCEDURE sp_AND_IzlazStavkeAdd AS
UPDATE IzlazneStavke SET Status = 'K', KolIsp = @Kolicina, Lokacija1Id = @LokacijaId, Sscc1 = @SSCC, SSCCIzlazni = @SSCCIzlazni, Tip = @Tip
WHERE BrDok = @BrojDokumenta AND BrPodNar = @BrojPodDokumenta AND Rbr = @RedniBrojStavke AND IdArtikal = @Artikal
  AND EXISTS (SELECT 1 FROM IzlazneNarudzbe WHERE BrDok = @BrojDokumenta AND BrPodNar = @BrojPodDokumenta AND Status = 'U');
SELECT CASE WHEN changes() > 0 THEN 0 ELSE 1 END AS Informacija,
       CASE WHEN changes() > 0 THEN '' ELSE 'Stavka ' || @RedniBrojStavke || ' nije na izlazu koji je u obradi.' END AS Poruka;

CREATE PROCEDURE sp_AND_IzlazStavkePreskoci AS
UPDATE IzlazneStavke SET Status = 'O', SSCCIzlazni = @SSCCIzlazni
WHERE BrDok = @BrojDokumenta AND BrPodNar = @BrojPodDokumenta AND Rbr = @RedniBrojStavke AND Status = 'N';
SELECT CASE WHEN changes() > 0 THEN 0 ELSE 1 END AS Informacija,
       CASE WHEN changes() > 0 THEN '' ELSE 'Stavka ' || @RedniBrojStavke || ' je već obrađena.' END AS Poruka;

-- The picked line of an article, for a correction.
CREATE PROCEDURE sp_AND_IzlazStavkaIspravka AS
SELECT l.Oznaka AS Lokacija, s.Lokacija1Id AS LokacijaId, s.Sscc1 AS Sscc, s.IdArtikal AS SifraArtikla, a.PrimarniBarKod AS Barkod,
       a.NazivArtikla, l.Oznaka AS Lokacija1, s.Lokacija1Id, s.Sscc1, s.KolIsp AS KolicinaIsporuceno, s.KolNar AS KolicinaNaruceno,
       s.Rbr AS RBRSTAVKE
FROM IzlazneStavke s JOIN Artikli a ON a.IdArtikal = s.IdArtikal LEFT JOIN Lokacije l ON l.LokacijaId = s.Lokacija1Id
WHERE s.BrDok = @BrojDokumenta AND s.BrPodNar = @BrojPodDokumenta AND s.IdArtikal = @SifraArtikla AND s.Status = 'K';

CREATE PROCEDURE sp_FrmIzlazNarKupStavke AS
SELECT s.Rbr AS RBR, s.IdArtikal AS SIFART, a.NazivArtikla AS NAZART, s.KolNar AS KOLNAR, s.KolIsp AS KOLISP,
       ifnull(s.Sscc1, '') AS SSCC, ifnull(l.Oznaka, '') AS LOKACIJA, s.Lokacija1Id AS LokacijaId, s.Status AS TIP,
       CASE WHEN s.Status = 'N' THEN '0' ELSE '1' END AS OBRADJENO, a.PrimarniBarKod, s.KolIsp - s.KolNar AS Razlika
FROM IzlazneStavke s JOIN Artikli a ON a.IdArtikal = s.IdArtikal LEFT JOIN Lokacije l ON l.LokacijaId = s.Lokacija1Id
WHERE s.BrDok = @BrojDokumenta AND s.BrPodNar = @BrojPodnarudzbe
ORDER BY s.Rbr;

CREATE PROCEDURE sp_IzlRazlike AS
SELECT s.IdArtikal AS SIFRAARTIKLA, a.NazivArtikla AS NAZIVARTIKLA, s.KolNar AS KOLNARUCENO, s.KolIsp AS KOLISPORUCENO,
       s.KolIsp - s.KolNar AS RAZLIKA, a.PrimarniBarKod
FROM IzlazneStavke s JOIN Artikli a ON a.IdArtikal = s.IdArtikal
WHERE s.BrDok = @BrDok AND s.BrPodNar = @BrPodnar AND s.KolIsp <> s.KolNar
ORDER BY s.Rbr;

-- The order is closed: what was picked leaves the pallets it was taken from.
CREATE PROCEDURE sp_AND_Clo_IzlazZaglavlje AS
UPDATE Zalihe SET Kolicina = Kolicina - (SELECT SUM(s.KolIsp) FROM IzlazneStavke s
        WHERE s.BrDok = @BrojDokumenta AND s.BrPodNar = @BrojPodDokumenta AND s.Status = 'K'
          AND s.Lokacija1Id = Zalihe.LokacijaId AND s.Sscc1 = Zalihe.SSCC AND s.IdArtikal = Zalihe.IdArtikal)
WHERE EXISTS (SELECT 1 FROM IzlazneNarudzbe WHERE BrDok = @BrojDokumenta AND BrPodNar = @BrojPodDokumenta AND Status = 'U')
  AND EXISTS (SELECT 1 FROM IzlazneStavke s WHERE s.BrDok = @BrojDokumenta AND s.BrPodNar = @BrojPodDokumenta AND s.Status = 'K'
          AND s.Lokacija1Id = Zalihe.LokacijaId AND s.Sscc1 = Zalihe.SSCC AND s.IdArtikal = Zalihe.IdArtikal);
UPDATE IzlazneNarudzbe SET Status = 'Z', BrojPaketa = @BrojPaketa
WHERE BrDok = @BrojDokumenta AND BrPodNar = @BrojPodDokumenta AND Status = 'U';
SELECT CASE WHEN changes() > 0 THEN 0 ELSE 1 END AS Informacija,
       CASE WHEN changes() > 0 THEN 'Dokument ' || @BrojDokumenta || ' je zaključen.' ELSE 'Dokument nije u obradi.' END AS Poruka;

-- An outbound (Smjer 1) or inbound location, by id (Tip 1) or by code or barcode (Tip 2).
CREATE PROCEDURE sp_AND_GetUlaznoIzlaznaLokacija AS
SELECT LokacijaId, Oznaka FROM Lokacije
WHERE Tip = CASE WHEN @Smjer = 1 THEN 'I' ELSE 'U' END
  AND ((@Tip = 1 AND LokacijaId = @LokacijaPar) OR (@Tip = 2 AND (Oznaka = @LokacijaPar OR BarKod = @LokacijaPar)));

-- The orders whose picks went onto the output pallet.
CREATE PROCEDURE sp_AND_IzlazKontrola AS
SELECT n.BrDok AS BrojDokumenta, n.BrPodNar AS BrojPodDokumenta, @SSCC AS SSCC, n.Status,
       (SELECT COUNT(*) FROM IzlazneStavke s WHERE s.BrDok = n.BrDok AND s.BrPodNar = n.BrPodNar) AS Ukupno,
       (SELECT COUNT(*) FROM IzlazneStavke s WHERE s.BrDok = n.BrDok AND s.BrPodNar = n.BrPodNar AND s.Status = 'K') AS Komisionirano,
       (SELECT COUNT(*) FROM IzlazneStavke s WHERE s.BrDok = n.BrDok AND s.BrPodNar = n.BrPodNar AND s.Status = 'O') AS Otkazano,
       (SELECT COUNT(*) FROM IzlazneStavke s WHERE s.BrDok = n.BrDok AND s.BrPodNar = n.BrPodNar AND s.Status = 'N') AS NijeObradjeno,
       p.NazivPartnera AS Partner, n.IdDostavnoMjesto AS DostavnoMjesto, n.Korisnik
FROM IzlazneNarudzbe n JOIN Partneri p ON p.IdPartner = n.IdPartner
WHERE EXISTS (SELECT 1 FROM IzlazneStavke s WHERE s.BrDok = n.BrDok AND s.BrPodNar = n.BrPodNar AND s.SSCCIzlazni = @SSCC);

CREATE PROCEDURE sp_AND_IzlazKontrolaStavke AS
SELECT s.Rbr AS RBR, s.IdArtikal AS SIFART, a.NazivArtikla AS NAZART, s.KolNar AS KOLNAR, s.KolIsp AS KOLISP, s.SSCCIzlazni AS SSCC,
       ifnull(l.Oznaka, '') AS LOKACIJA, s.Lokacija1Id AS LOKACIJAID, a.PrimarniBarKod, s.Status AS TIP,
       CASE WHEN s.Status = 'N' THEN '0' ELSE '1' END AS Obradjeno
FROM IzlazneStavke s JOIN Artikli a ON a.IdArtikal = s.IdArtikal LEFT JOIN Lokacije l ON l.LokacijaId = s.Lokacija1Id
WHERE s.BrDok = @BrojDokumenta AND s.BrPodNar = @BrojPodDokumenta AND s.SSCCIzlazni = @SSCC
  AND (ifnull(@Artikal, '') = '' OR s.IdArtikal = @Artikal)
ORDER BY s.Rbr;

-- Everything picked onto output pallet Sa goes onto pallet Na.
CREATE PROCEDURE sp_AND_IzlazKonsolidacija AS
UPDATE IzlazneStavke SET SSCCIzlazni = @SSCCNa
WHERE SSCCIzlazni = @SSCCSa AND @SSCCNa <> '' AND @SSCCNa <> @SSCCSa;
SELECT CASE WHEN changes() > 0 THEN 0 ELSE 1 END AS Informacija,
       CASE WHEN changes() > 0 THEN 'Paleta ' || @SSCCSa || ' je prebačena na paletu ' || @SSCCNa || '.'
            WHEN @SSCCNa = '' OR @SSCCNa = @SSCCSa THEN 'Unesite drugu ciljnu paletu.'
            ELSE 'Paleta ' || @SSCCSa || ' nema stavki.' END AS Poruka;

-- Stock by location (Tip 1: its id), pallet (Tip 2) or article (Tip 3: its code or barcode).
CREATE PROCEDURE sp_ProvjeraLokacijeSSCCArrtikal AS
SELECT z.LokacijaId AS SifraLokacije, l.Oznaka AS Lokacija, z.SSCC AS Sscc, z.IdArtikal AS SifraArtikla, a.NazivArtikla,
       z.Kolicina, z.Jci, z.Lot, z.RokTrajanja
FROM Zalihe z JOIN Lokacije l ON l.LokacijaId = z.LokacijaId JOIN Artikli a ON a.IdArtikal = z.IdArtikal
WHERE z.Kolicina > 0
  AND ((@Tip = 1 AND z.LokacijaId = @Uslov) OR (@Tip = 2 AND z.SSCC = @Uslov)
       OR (@Tip = 3 AND (z.IdArtikal = @Uslov OR a.PrimarniBarKod = @Uslov)))
ORDER BY l.Oznaka, z.SSCC;

-- Assignment (Zaduzenje).

CREATE PROCEDURE sp_AND_GetIj AS
SELECT KodIj, Naziv FROM IzborneJedinice ORDER BY KodIj;

CREATE PROCEDURE sp_AND_GetMatSn AS
SELECT a.NazivArtikla, CAST(s.IdArtikal AS INTEGER) AS ArtilaId, s.Kolicina, s.KolicinaR
FROM SerijskiBrojevi s JOIN Artikli a ON a.IdArtikal = s.IdArtikal
WHERE s.SN = @SN;

CREATE PROCEDURE sp_AND_ZaduzenjeAdd AS
UPDATE SerijskiBrojevi SET KolicinaR = 1, KodIj = @IJ, Korisnik = @Korisnik
WHERE SN = @Sn AND Kolicina = 1 AND KolicinaR = 0 AND EXISTS (SELECT 1 FROM IzborneJedinice WHERE KodIj = @IJ AND Zavrseno = 0);
SELECT CASE WHEN changes() > 0 THEN 0 ELSE 1 END AS Informacija,
       CASE WHEN changes() > 0 THEN 'SN ' || @Sn || ' je zadužen.'
            WHEN NOT EXISTS (SELECT 1 FROM IzborneJedinice WHERE KodIj = @IJ AND Zavrseno = 0) THEN 'Izborna jedinica je zatvorena.'
            ELSE 'SN ' || @Sn || ' nije slobodan.' END AS Poruka;

CREATE PROCEDURE sp_AND_GetStavkeIj AS
SELECT s.SN, a.NazivArtikla AS Nazivartikla
FROM SerijskiBrojevi s JOIN Artikli a ON a.IdArtikal = s.IdArtikal
WHERE replace(s.KodIj, ' ', '') = @Ij AND s.KolicinaR = 1
ORDER BY s.SN;

CREATE PROCEDURE sp_AND_DelSTavkeZaduzenje AS
UPDATE SerijskiBrojevi SET KolicinaR = 0, KodIj = NULL, Korisnik = NULL
WHERE SN = @Sn AND KolicinaR = 1 AND NOT EXISTS (SELECT 1 FROM IzborneJedinice WHERE KodIj = SerijskiBrojevi.KodIj AND Zavrseno = 1);
SELECT CASE WHEN changes() > 0 THEN 0 ELSE 1 END AS Informacija,
       CASE WHEN changes() > 0 THEN 'SN ' || @Sn || ' je obrisan iz zaduženja.' ELSE 'SN ' || @Sn || ' se ne može obrisati.' END AS Poruka;

CREATE PROCEDURE sp_AND_CloStavkeZaduzenja AS
UPDATE IzborneJedinice SET Zavrseno = 1, Korisnik = @Korisnik
WHERE KodIj = @KodIj AND Zavrseno = 0 AND EXISTS (SELECT 1 FROM SerijskiBrojevi WHERE KodIj = @KodIj AND KolicinaR = 1);
SELECT CASE WHEN changes() > 0 THEN 0 ELSE 1 END AS Informacija,
       CASE WHEN changes() > 0 THEN 'Zaduženje izborne jedinice ' || @KodIj || ' je kompletirano.'
            ELSE 'Izborna jedinica nema zaduženih stavki ili je već kompletirana.' END AS Poruka;

-- Stock-taking (Inventura).

CREATE PROCEDURE sp_GetAktivneInventure AS
SELECT i.BrInv AS BRDOK, i.TipDok AS TIPDOK, i.NazDok AS NAZDOK,
       (SELECT COUNT(*) FROM InventuraStavke s WHERE s.BrInv = i.BrInv) AS BRSTV, i.SifSkl AS SIFSKL, i.NazSkl AS NAZSKL
FROM Inventure i
WHERE i.Status = 'A' AND (i.Korisnik IS NULL OR i.Korisnik = @Korisnik)
ORDER BY i.BrInv;

-- A location by its id (Tip 1) or its code or barcode (Tip 2).
CREATE PROCEDURE sp_GetLokacija AS
SELECT LokacijaId AS ID, Oznaka AS pozicija FROM Lokacije
WHERE (@Tip = 1 AND LokacijaId = @LokacijaPar) OR (@Tip = 2 AND (Oznaka = @LokacijaPar OR BarKod = @LokacijaPar));

-- Is the location¤SSCC¤article¤lot¤expiry on stock (an empty lot or expiry: any)? 0: yes, 1: no, 2: error.
CREATE PROCEDURE sp_GetArtikalInventura AS
SELECT CASE WHEN NOT EXISTS (SELECT 1 FROM Inventure WHERE BrInv = @BrojInventure AND Status = 'A') THEN 2
            WHEN EXISTS (SELECT 1 FROM Zalihe WHERE LokacijaId = dio(@Str, 1) AND SSCC = dio(@Str, 2) AND IdArtikal = dio(@Str, 3)
                         AND (dio(@Str, 4) = '' OR Lot = dio(@Str, 4))) THEN 0
            ELSE 1 END AS Informacija,
       CASE WHEN NOT EXISTS (SELECT 1 FROM Inventure WHERE BrInv = @BrojInventure AND Status = 'A') THEN 'Inventura nije otvorena.' ELSE '' END AS Poruka,
       (SELECT CAST(SUM(Kolicina) AS TEXT) FROM Zalihe WHERE LokacijaId = dio(@Str, 1) AND SSCC = dio(@Str, 2) AND IdArtikal = dio(@Str, 3)) AS Zaliha;

-- Tip 1: a counted line (location¤SSCC¤article¤lot¤expiry¤quantity¤user¤type¤warehouse¤-);
-- an empty lot and expiry are those on stock.
CREATE PROCEDURE sp_SetArtikalInventura WHEN @Tip = 1 AS
INSERT INTO InventuraStavke (BrInv, LokacijaId, SSCC, IdArtikal, Lot, RokTrajanja, Kolicina, Korisnik, TipDok, Skladiste)
SELECT @BrojInventure, dio(@Str, 1), dio(@Str, 2), dio(@Str, 3),
       coalesce(nullif(dio(@Str, 4), ''), (SELECT Lot FROM Zalihe WHERE LokacijaId = dio(@Str, 1) AND SSCC = dio(@Str, 2) AND IdArtikal = dio(@Str, 3)), ''),
       coalesce(nullif(dio(@Str, 5), ''), (SELECT RokTrajanja FROM Zalihe WHERE LokacijaId = dio(@Str, 1) AND SSCC = dio(@Str, 2) AND IdArtikal = dio(@Str, 3)), '2050-01-01'),
       CAST(dio(@Str, 6) AS REAL), dio(@Str, 7), dio(@Str, 8), dio(@Str, 9)
WHERE EXISTS (SELECT 1 FROM Inventure WHERE BrInv = @BrojInventure AND Status = 'A')
  AND EXISTS (SELECT 1 FROM Artikli WHERE IdArtikal = dio(@Str, 3));
SELECT CASE WHEN changes() > 0 THEN 0 ELSE 1 END AS Informacija,
       CASE WHEN changes() > 0 THEN 'Stavka ' || last_insert_rowid() || ' je unesena na inventuru.' ELSE 'Stavka nije unesena.' END AS Poruka;

-- Tip 2: the counted line rbr (the tenth field) corrected.
CREATE PROCEDURE sp_SetArtikalInventura WHEN @Tip = 2 AS
UPDATE InventuraStavke SET LokacijaId = dio(@Str, 1), SSCC = dio(@Str, 2), IdArtikal = dio(@Str, 3), Kolicina = CAST(dio(@Str, 6) AS REAL), Korisnik = dio(@Str, 7)
WHERE Rbr = dio(@Str, 10) AND BrInv = @BrojInventure;
SELECT CASE WHEN changes() > 0 THEN 0 ELSE 1 END AS Informacija,
       CASE WHEN changes() > 0 THEN 'Stavka ' || dio(@Str, 10) || ' je ispravljena.' ELSE 'Stavka ' || dio(@Str, 10) || ' ne postoji.' END AS Poruka;

-- The count's lines on a location (Tip 1: its id), pallet (Tip 2) or article (Tip 3: code or barcode).
CREATE PROCEDURE sp_InventuraStavkeProvjera AS
SELECT s.Rbr, s.LokacijaId AS LokacijaID, l.Oznaka AS SifraLokacije, s.SSCC, s.IdArtikal AS ArtikalId, a.NazivArtikla, s.Kolicina, s.Lot, s.RokTrajanja
FROM InventuraStavke s JOIN Lokacije l ON l.LokacijaId = s.LokacijaId JOIN Artikli a ON a.IdArtikal = s.IdArtikal
WHERE s.BrInv = @BrInv
  AND ((@Tip = 1 AND s.LokacijaId = @Uslov) OR (@Tip = 2 AND s.SSCC = @Uslov) OR (@Tip = 3 AND (s.IdArtikal = @Uslov OR a.PrimarniBarKod = @Uslov)))
ORDER BY s.Rbr;

-- Storage (Skladistenje).

CREATE PROCEDURE sp_GetAdresiranjeLokacija AS
SELECT w.LOKACIJAID AS lokacijaid, w.IDARTIKAL AS idartikal, w.minkomadi, w.maxkomadi, l.Oznaka AS pozicija, a.NazivArtikla AS nazivartikla
FROM WMS_LOKACIJE_ARTIKLI w JOIN Lokacije l ON l.LokacijaId = w.LOKACIJAID JOIN Artikli a ON a.IdArtikal = w.IDARTIKAL
WHERE instr(w.IDARTIKAL, @SifArt) OR instr(a.NazivArtikla, upper(@SifArt)) OR a.PrimarniBarKod = @SifArt
ORDER BY w.IDARTIKAL, l.Oznaka;

-- May the article be placed on the location: a storage location, not there already.
CREATE PROCEDURE sp_AdresiranjeProvjera AS
SELECT CASE WHEN NOT EXISTS (SELECT 1 FROM Lokacije WHERE LokacijaId = @LokacijaId AND Tip = 'S') THEN 1
            WHEN EXISTS (SELECT 1 FROM WMS_LOKACIJE_ARTIKLI WHERE LOKACIJAID = @LokacijaId AND IDARTIKAL = @SifraArtikla) THEN 1
            ELSE 0 END AS Informacija,
       CASE WHEN NOT EXISTS (SELECT 1 FROM Lokacije WHERE LokacijaId = @LokacijaId AND Tip = 'S') THEN 'Lokacija nije skladišna.'
            WHEN EXISTS (SELECT 1 FROM WMS_LOKACIJE_ARTIKLI WHERE LOKACIJAID = @LokacijaId AND IDARTIKAL = @SifraArtikla) THEN 'Artikal je već adresiran na ovu lokaciju.'
            ELSE '' END AS Poruka;

CREATE PROCEDURE sp_GetSSCCZaLokaciju AS
SELECT DISTINCT SSCC FROM Zalihe WHERE LokacijaId = @LokacijaId AND Kolicina > 0 ORDER BY SSCC;

CREATE PROCEDURE sp_GetArtikalZaLokacijuZaSSCC AS
SELECT DISTINCT z.IdArtikal AS artilaid, a.NazivArtikla AS nazivartikla
FROM Zalihe z JOIN Artikli a ON a.IdArtikal = z.IdArtikal
WHERE z.LokacijaId = @LokacijaId AND z.SSCC = @SSCC AND z.Kolicina > 0;

CREATE PROCEDURE sp_GetLotZaLokacijuZaSSCCZaArtikal AS
SELECT DISTINCT Lot AS lot FROM Zalihe WHERE LokacijaId = @LokacijaId AND SSCC = @SSCC AND IdArtikal = @Artikal AND Kolicina > 0;

CREATE PROCEDURE sp_GetRokZaLokacijuZaSSCCZaArtikalZaLot AS
SELECT DISTINCT RokTrajanja AS roktrajanja FROM Zalihe
WHERE LokacijaId = @LokacijaId AND SSCC = @SSCC AND IdArtikal = @Artikal AND Lot = @Lot AND Kolicina > 0;

-- The picking locations the article is addressed to.
CREATE PROCEDURE sp_GetKLokacija AS
SELECT l.Oznaka AS klok FROM WMS_LOKACIJE_ARTIKLI w JOIN Lokacije l ON l.LokacijaId = w.LOKACIJAID WHERE w.IDARTIKAL = @SifArt;

CREATE PROCEDURE sp_GetSSCCPostojiNaLokaciji AS
SELECT SSCC FROM Zalihe WHERE LokacijaId = @LokacijaId AND SSCC = @SSCC AND Kolicina > 0;

CREATE PROCEDURE sp_GetLokacijaZaSSCC AS
SELECT DISTINCT LokacijaId AS LOKACIJAID FROM Zalihe WHERE SSCC = @SSCC AND Kolicina > 0;

-- A whole pallet (source location¤SSCC¤target location¤note) to another location: status, message.
CREATE PROCEDURE sp_PrenosSaNa_SSCC AS
UPDATE Zalihe SET LokacijaId = dio(@Str, 3)
WHERE LokacijaId = dio(@Str, 1) AND SSCC = dio(@Str, 2) AND Kolicina > 0
  AND dio(@Str, 3) <> dio(@Str, 1) AND EXISTS (SELECT 1 FROM Lokacije WHERE LokacijaId = dio(@Str, 3));
SELECT CASE WHEN changes() > 0 THEN '0' ELSE '1' END AS Status,
       CASE WHEN changes() > 0 THEN 'SSCC ' || dio(@Str, 2) || ' je prebačen na lokaciju ' || (SELECT Oznaka FROM Lokacije WHERE LokacijaId = dio(@Str, 3)) || '.'
            WHEN dio(@Str, 3) = dio(@Str, 1) THEN 'Ciljna lokacija je ista kao izvorna.'
            ELSE 'SSCC ' || dio(@Str, 2) || ' nije na izvornoj lokaciji.' END AS Poruka;

-- A quantity of an article (source location¤SSCC¤article¤lot¤expiry¤target location¤SSCC¤quantity¤note)
-- onto another pallet, with the lot and expiry it has at the source.
CREATE PROCEDURE sp_PrenosSaNa_Artikal AS
UPDATE Zalihe SET Kolicina = Kolicina + CAST(dio(@Str, 8) AS REAL)
WHERE LokacijaId = dio(@Str, 6) AND SSCC = dio(@Str, 7) AND IdArtikal = dio(@Str, 3) AND Lot = dio(@Str, 4)
  AND (dio(@Str, 6) <> dio(@Str, 1) OR dio(@Str, 7) <> dio(@Str, 2)) AND CAST(dio(@Str, 8) AS REAL) > 0
  AND EXISTS (SELECT 1 FROM Zalihe WHERE LokacijaId = dio(@Str, 1) AND SSCC = dio(@Str, 2) AND IdArtikal = dio(@Str, 3) AND Lot = dio(@Str, 4)
              AND Kolicina >= CAST(dio(@Str, 8) AS REAL));
INSERT INTO Zalihe (LokacijaId, SSCC, IdArtikal, Kolicina, Lot, RokTrajanja, Jci)
SELECT dio(@Str, 6), dio(@Str, 7), IdArtikal, CAST(dio(@Str, 8) AS REAL), Lot, RokTrajanja, Jci FROM Zalihe
WHERE LokacijaId = dio(@Str, 1) AND SSCC = dio(@Str, 2) AND IdArtikal = dio(@Str, 3) AND Lot = dio(@Str, 4)
  AND Kolicina >= CAST(dio(@Str, 8) AS REAL) AND CAST(dio(@Str, 8) AS REAL) > 0
  AND (dio(@Str, 6) <> dio(@Str, 1) OR dio(@Str, 7) <> dio(@Str, 2))
  AND EXISTS (SELECT 1 FROM Lokacije WHERE LokacijaId = dio(@Str, 6))
  AND NOT EXISTS (SELECT 1 FROM Zalihe WHERE LokacijaId = dio(@Str, 6) AND SSCC = dio(@Str, 7) AND IdArtikal = dio(@Str, 3) AND Lot = dio(@Str, 4));
UPDATE Zalihe SET Kolicina = Kolicina - CAST(dio(@Str, 8) AS REAL)
WHERE LokacijaId = dio(@Str, 1) AND SSCC = dio(@Str, 2) AND IdArtikal = dio(@Str, 3) AND Lot = dio(@Str, 4)
  AND Kolicina >= CAST(dio(@Str, 8) AS REAL) AND CAST(dio(@Str, 8) AS REAL) > 0
  AND (dio(@Str, 6) <> dio(@Str, 1) OR dio(@Str, 7) <> dio(@Str, 2))
  AND EXISTS (SELECT 1 FROM Zalihe WHERE LokacijaId = dio(@Str, 6) AND SSCC = dio(@Str, 7) AND IdArtikal = dio(@Str, 3) AND Lot = dio(@Str, 4));
SELECT CASE WHEN changes() > 0 THEN '0' ELSE '1' END AS Status,
       CASE WHEN changes() > 0 THEN 'Prebačeno je ' || dio(@Str, 8) || ' artikla ' || dio(@Str, 3) || ' na SSCC ' || dio(@Str, 7) || '.'
            ELSE 'Na izvornom SSCC-u nema dovoljno artikla ' || dio(@Str, 3) || ' za prebacivanje.' END AS Poruka;

-- The source pallet (SSCC¤location¤target SSCC¤location¤note) merged into the target pallet.
CREATE PROCEDURE sp_Spajanje_SSCC AS
UPDATE Zalihe SET SSCC = dio(@Str, 3), LokacijaId = dio(@Str, 4)
WHERE SSCC = dio(@Str, 1) AND LokacijaId = dio(@Str, 2) AND dio(@Str, 1) <> dio(@Str, 3)
  AND EXISTS (SELECT 1 FROM Zalihe WHERE SSCC = dio(@Str, 3) AND LokacijaId = dio(@Str, 4));
SELECT CASE WHEN changes() > 0 THEN '0' ELSE '1' END AS Status,
       CASE WHEN changes() > 0 THEN 'SSCC ' || dio(@Str, 1) || ' je spojen sa SSCC-om ' || dio(@Str, 3) || '.'
            ELSE 'SSCC-ovi se ne mogu spojiti.' END AS Poruka;

-- Transfers (Prenos).

CREATE PROCEDURE sp_AND_Get_BirackaMjesta AS
SELECT Id, Lokacija, LokacijaCyr, MunicipalityCode, MunicipalityName, PsCode, PsName, PsNameCyr FROM BirackaMjesta ORDER BY PsCode;

CREATE PROCEDURE sp_AND_GetStavke_Prenos_gcb AS
SELECT s.Id, b.PsCode AS SaLokacije, s.Na AS NaLokaciju, s.Sn FROM PrenosStavke s JOIN BirackaMjesta b ON b.Id = s.IdPS
WHERE s.IdPS = @IdPS AND s.Na = 'GCB' ORDER BY s.Id;

CREATE PROCEDURE sp_AND_GetStavke_Prenos_skl AS
SELECT s.Id, b.PsCode AS SaLokacije, s.Na AS NaLokaciju, s.Sn FROM PrenosStavke s JOIN BirackaMjesta b ON b.Id = s.IdPS
WHERE s.IdPS = @IdPS AND s.Na = 'SKL' ORDER BY s.Id;

-- A serial number of the station's municipality, of that material, not transferred yet, goes to GCB.
CREATE PROCEDURE sp_AND_Add_Prenos_gcb AS
INSERT INTO PrenosStavke (IdPS, Sn, IdMat, Na, Korisnik, Datum)
SELECT @IdPS, @Sn, @IdMat, 'GCB', @Korisnik, getdate()
WHERE EXISTS (SELECT 1 FROM SerijskiBrojevi s JOIN BirackaMjesta b ON b.Id = @IdPS
              WHERE s.SN = @Sn AND CAST(s.IdArtikal AS INTEGER) = @IdMat AND s.KodIj = b.MunicipalityCode)
  AND NOT EXISTS (SELECT 1 FROM PrenosStavke WHERE Sn = @Sn);
SELECT CASE WHEN changes() > 0 THEN 0 ELSE 1 END AS Informacija,
       CASE WHEN changes() > 0 THEN ''
            WHEN EXISTS (SELECT 1 FROM PrenosStavke WHERE Sn = @Sn) THEN 'SN ' || @Sn || ' je već prenesen.'
            ELSE 'SN ' || @Sn || ' nije zadužen na opštini biračkog mjesta.' END AS Poruka;

-- The same, to the warehouse (SKL).
CREATE PROCEDURE sp_AND_Add_Prenos_skl AS
INSERT INTO PrenosStavke (IdPS, Sn, IdMat, Na, Korisnik, Datum)
SELECT @IdPS, @Sn, @IdMat, 'SKL', @Korisnik, getdate()
WHERE EXISTS (SELECT 1 FROM SerijskiBrojevi s JOIN BirackaMjesta b ON b.Id = @IdPS
              WHERE s.SN = @Sn AND CAST(s.IdArtikal AS INTEGER) = @IdMat AND s.KodIj = b.MunicipalityCode)
  AND NOT EXISTS (SELECT 1 FROM PrenosStavke WHERE Sn = @Sn);
SELECT CASE WHEN changes() > 0 THEN 0 ELSE 1 END AS Informacija,
       CASE WHEN changes() > 0 THEN ''
            WHEN EXISTS (SELECT 1 FROM PrenosStavke WHERE Sn = @Sn) THEN 'SN ' || @Sn || ' je već prenesen.'
            ELSE 'SN ' || @Sn || ' nije zadužen na opštini biračkog mjesta.' END AS Poruka;

-- A transfer line, whichever way it went, by its serial number.
CREATE PROCEDURE sp_AND_DelStavke_Prenos_gcb AS
DELETE FROM PrenosStavke WHERE Sn = @Sn;
SELECT CASE WHEN changes() > 0 THEN 0 ELSE 1 END AS Informacija,
       CASE WHEN changes() > 0 THEN 'Stavka sa SN ' || @Sn || ' je obrisana.' ELSE 'Stavka sa SN ' || @Sn || ' ne postoji.' END AS Poruka;

-- Replenishment orders (Narudzbe).

CREATE PROCEDURE sp_AND_GetNarudzbeAktivne AS
SELECT n.Broj AS IDBROJDOKUMENTA, n.Organizacija AS IDORGANIZACIJA, s.Naziv AS NAZIVSKLADISTA, n.Datum AS datum,
       (SELECT COUNT(*) FROM NaloziDopuneStavke x WHERE x.Broj = n.Broj) AS brojstavki, n.Korisnik AS IDKORISNIK
FROM NaloziDopune n JOIN Skladista s ON s.Id = n.Organizacija
WHERE n.Status <> 'Z'
ORDER BY n.Broj;

CREATE PROCEDURE sp_AND_Add_NarudzbaZaglavlje AS
INSERT INTO NaloziDopune (Organizacija, Datum, Korisnik, Napomena, Status) VALUES ('1', getdate(), @KORISNIK, '', 'A');
SELECT 0 AS Informacija, 'Kreiran je nalog za dopunu ' || last_insert_rowid() || '.' AS Poruka, last_insert_rowid() AS NOVIBROJDOKUMENTA;

-- Tip 0: a line of the article on an open order (more of it, if it is there already).
CREATE PROCEDURE sp_AND_Add_NarudzbeStavka WHEN @Tip = 0 AS
UPDATE NaloziDopuneStavke SET Kolicina = Kolicina + @Kolicina
WHERE Broj = @BrojDokumenta AND IdArtikal = @ArtikalID AND @Kolicina > 0
  AND EXISTS (SELECT 1 FROM NaloziDopune WHERE Broj = @BrojDokumenta AND Status <> 'Z');
INSERT INTO NaloziDopuneStavke (Broj, IdArtikal, Kolicina)
SELECT @BrojDokumenta, @ArtikalID, @Kolicina
WHERE changes() = 0 AND @Kolicina > 0
  AND EXISTS (SELECT 1 FROM NaloziDopune WHERE Broj = @BrojDokumenta AND Status <> 'Z')
  AND EXISTS (SELECT 1 FROM Artikli WHERE IdArtikal = @ArtikalID)
  AND NOT EXISTS (SELECT 1 FROM NaloziDopuneStavke WHERE Broj = @BrojDokumenta AND IdArtikal = @ArtikalID);
SELECT CASE WHEN EXISTS (SELECT 1 FROM NaloziDopuneStavke WHERE Broj = @BrojDokumenta AND IdArtikal = @ArtikalID)
             AND EXISTS (SELECT 1 FROM NaloziDopune WHERE Broj = @BrojDokumenta AND Status <> 'Z') AND @Kolicina > 0 THEN 0 ELSE 1 END AS Informacija,
       CASE WHEN NOT EXISTS (SELECT 1 FROM NaloziDopune WHERE Broj = @BrojDokumenta AND Status <> 'Z') THEN 'Nalog nije otvoren.'
            WHEN NOT (@Kolicina > 0) THEN 'Količina mora biti veća od nule.'
            WHEN NOT EXISTS (SELECT 1 FROM NaloziDopuneStavke WHERE Broj = @BrojDokumenta AND IdArtikal = @ArtikalID) THEN 'Artikal ne postoji u bazi.'
            ELSE 'Stavka je spremljena.' END AS Poruka;

-- Tip 1: the quantity of the article's line corrected.
CREATE PROCEDURE sp_AND_Add_NarudzbeStavka WHEN @Tip = 1 AS
UPDATE NaloziDopuneStavke SET Kolicina = @Kolicina
WHERE Broj = @BrojDokumenta AND IdArtikal = @ArtikalID AND @Kolicina > 0
  AND EXISTS (SELECT 1 FROM NaloziDopune WHERE Broj = @BrojDokumenta AND Status <> 'Z');
SELECT CASE WHEN changes() > 0 THEN 0 ELSE 1 END AS Informacija,
       CASE WHEN changes() > 0 THEN 'Stavka je ispravljena.' ELSE 'Stavka za ispravku ne postoji.' END AS Poruka;

CREATE PROCEDURE sp_AND_Get_NarudzeStavke AS
SELECT s.Rbr AS IDREDNIBROJ, s.IdArtikal AS IDSIFRAARTIKLA, a.NazivArtikla, a.JedinicaMjereId AS JedinicaMjereID, s.Kolicina AS kolicina, a.PrimarniBarKod
FROM NaloziDopuneStavke s JOIN Artikli a ON a.IdArtikal = s.IdArtikal
WHERE s.Broj = @BrojDokumenta ORDER BY s.Rbr;

-- TipTr 1: paused; 2: closed (only with lines).
CREATE PROCEDURE sp_AND_Clo_NarudzbeZaglavlje AS
UPDATE NaloziDopune SET Status = CASE WHEN @TipTr = '2' THEN 'Z' ELSE 'P' END, Napomena = @Napomena
WHERE Broj = @BrojDokumenta AND Status <> 'Z'
  AND (@TipTr = '1' OR EXISTS (SELECT 1 FROM NaloziDopuneStavke WHERE Broj = @BrojDokumenta));
SELECT CASE WHEN changes() > 0 THEN 0 ELSE 1 END AS Informacija,
       CASE WHEN changes() > 0 THEN 'Nalog ' || @BrojDokumenta || CASE WHEN @TipTr = '2' THEN ' je zaključen.' ELSE ' je pauziran.' END
            WHEN EXISTS (SELECT 1 FROM NaloziDopune WHERE Broj = @BrojDokumenta AND Status <> 'Z') THEN 'Nalog nema stavki.'
            ELSE 'Nalog nije otvoren.' END AS Poruka;
