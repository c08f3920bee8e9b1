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
