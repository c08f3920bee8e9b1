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
