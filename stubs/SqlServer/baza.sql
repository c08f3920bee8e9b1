-- Stand-in SQL Server: tables and seed data (SQLite). Passwords are kept as the app sends them,
-- encrypted by Funkcije.Encrypt.

CREATE TABLE TEST_TABELA (Id INTEGER PRIMARY KEY, Naziv TEXT);
INSERT INTO TEST_TABELA (Naziv) VALUES ('prvi'), ('drugi'), ('treći');

-- Members (Tip 1: loyalty member; other: warehouse user), StatusId 1: active.
CREATE TABLE Korisnici (
    Id INTEGER PRIMARY KEY,
    ImePrezime TEXT NOT NULL,
    Adresa TEXT, Grad TEXT, Telefon TEXT, Email TEXT, Jmbg TEXT,
    Lozinka TEXT NOT NULL,
    PitanjeId INTEGER, Odgovor TEXT,
    BrojKartice TEXT NOT NULL,
    Tip TEXT NOT NULL, StatusId TEXT NOT NULL,
    Token TEXT);
INSERT INTO Korisnici (ImePrezime, Adresa, Grad, Telefon, Email, Jmbg, Lozinka, PitanjeId, Odgovor, BrojKartice, Tip, StatusId) VALUES
    ('Ana Anić', 'Titova 1', 'Sarajevo', '061111111', 'ana@example.com', NULL, 'Z75GbTuwaD4EItc+pe+J/w==', 1, 'Rex', '1000000001', '1', '1'),
    ('Marko Marković', 'Zmaja od Bosne 5', 'Sarajevo', '062222222', 'marko@example.com', NULL, 'DctOABwN3+dSqbvnl24g5g==', 2, 'Hasan', '1000000002', '2', '1'),
    ('Ivan Ivić', 'Obala 3', 'Mostar', '063333333', 'ivan@example.com', NULL, 'OPRuyxAkeFUQFeQwwuU9jw==', 3, 'Medo', '1000000003', '1', '2');

-- Points and amounts per purchase (Tip K: collected, P: spent).
CREATE TABLE Promet (
    Id INTEGER PRIMARY KEY,
    BrojKartice TEXT NOT NULL,
    Datum DATETIME NOT NULL,
    Prodavnica TEXT NOT NULL,
    BrojBodova INTEGER NOT NULL,
    KM DECIMAL(18,2) NOT NULL,
    Tip TEXT NOT NULL);
INSERT INTO Promet (BrojKartice, Datum, Prodavnica, BrojBodova, KM, Tip) VALUES
    ('1000000001', '2026-11-02 10:15:00', 'Prodavnica Centar', 120, 12.00, '1'),
    ('1000000001', '2026-11-20 17:40:00', 'Prodavnica Ilidža', 80, 8.50, '1'),
    ('1000000001', '2026-12-01 09:05:00', 'Prodavnica Centar', -50, -5.00, '2'),
    ('1000000002', '2026-10-11 12:00:00', 'Prodavnica Grbavica', 30, 3.00, '1'),
    ('1000000003', '2026-09-30 18:30:00', 'Prodavnica Mostar', 45, 4.50, '1');

-- Warehouse: partners (Tip 1: customer, 2: supplier), articles, locations (Tip S: storage,
-- U: inbound ramp, I: outbound zone) and the stock on them, by pallet (SSCC), lot and expiry.
CREATE TABLE Partneri (IdPartner TEXT PRIMARY KEY, NazivPartnera TEXT NOT NULL, Tip TEXT NOT NULL);
INSERT INTO Partneri VALUES
    ('D001', 'ZLATNO ZRNO D.O.O.', '2'),
    ('D002', 'MLIJEKOPRODUKT D.D.', '2'),
    ('D003', 'HEMIKAL D.O.O.', '2'),
    ('K001', 'MARKET CENTAR', '1'),
    ('K002', 'PRODAVNICA ILIDŽA', '1');

CREATE TABLE Artikli (IdArtikal TEXT PRIMARY KEY, NazivArtikla TEXT NOT NULL, JedinicaMjereId TEXT NOT NULL, PrimarniBarKod TEXT);
INSERT INTO Artikli VALUES
    ('1001', 'KAFA ZLATNA 500 G', 'KOM', '3870000010012'),
    ('1002', 'MLIJEKO 2,8% 1 L', 'KOM', '3870000010029'),
    ('1003', 'DETERDŽENT BIJELO 3 KG', 'KOM', '3870000010036'),
    ('1004', 'ŠEĆER 1 KG', 'KG', '3870000010043'),
    ('1005', 'BRAŠNO T-500 5 KG', 'KOM', '3870000010050');

CREATE TABLE Lokacije (LokacijaId INTEGER PRIMARY KEY, Oznaka TEXT NOT NULL, BarKod TEXT NOT NULL, Tip TEXT NOT NULL);
INSERT INTO Lokacije VALUES
    (1, 'RAMPA 1', 'R01', 'U'),
    (2, 'RAMPA 2', 'R02', 'U'),
    (11, 'A-01-01', 'A0101', 'S'),
    (12, 'A-01-02', 'A0102', 'S'),
    (13, 'A-02-01', 'A0201', 'S'),
    (21, 'OTPREMA 1', 'O01', 'I');

CREATE TABLE Zalihe (
    Id INTEGER PRIMARY KEY,
    LokacijaId INTEGER NOT NULL,
    SSCC TEXT NOT NULL,
    IdArtikal TEXT NOT NULL,
    Kolicina DECIMAL(18,3) NOT NULL,
    Lot TEXT NOT NULL DEFAULT '',
    RokTrajanja DATETIME NOT NULL DEFAULT '2050-01-01',
    Jci TEXT NOT NULL DEFAULT '');
INSERT INTO Zalihe (LokacijaId, SSCC, IdArtikal, Kolicina, Lot, RokTrajanja, Jci) VALUES
    (11, '00387000000000000011', '1001', 60, 'L2611', '2027-11-30', 'JCI-100'),
    (11, '00387000000000000028', '1002', 120, 'L2612', '2027-01-15', 'JCI-101'),
    (12, '00387000000000000035', '1003', 40, 'L2610', '2029-10-01', 'JCI-102'),
    (13, '00387000000000000042', '1004', 75, 'L2609', '2028-09-01', 'JCI-103'),
    (13, '00387000000000000042', '1005', 30, 'L2608', '2027-08-01', 'JCI-103');

-- Goods in: the suppliers' orders and their lines, and the receipts (Status 1: in entry,
-- 2: paused, in preparation, 3: closed) with their lines, one pallet (SSCC) each.
CREATE TABLE NabavneNarudzbe (BrNar INTEGER PRIMARY KEY, BrDok TEXT NOT NULL, SifPart TEXT NOT NULL, TipDok TEXT NOT NULL, Status TEXT NOT NULL);
INSERT INTO NabavneNarudzbe VALUES
    (5001, 'NAR-5001', 'D001', 'NAB', 'A'),
    (5002, 'NAR-5002', 'D002', 'NAB', 'A'),
    (5003, 'NAR-5003', 'D003', 'NAB', 'Z');
CREATE TABLE NabavneStavke (BrNar INTEGER NOT NULL, IdArtikal TEXT NOT NULL, Kolicina DECIMAL(18,3) NOT NULL);
INSERT INTO NabavneStavke VALUES (5001, '1001', 100), (5001, '1004', 80), (5002, '1002', 240), (5003, '1003', 50);

CREATE TABLE Ulazi (
    IdUlaz INTEGER PRIMARY KEY,
    Datum DATETIME NOT NULL,
    BrojNarudzbe TEXT, PoDokumentu TEXT, CarinskiBroj TEXT,
    PartnerId TEXT NOT NULL,
    Korisnik TEXT, Napomena TEXT, Skladiste TEXT,
    RampaId INTEGER NOT NULL,
    Status INTEGER NOT NULL);
INSERT INTO Ulazi VALUES (1001, '2026-12-10 08:30:00', '5002', 'OTP-77', '', 'D002', 'marko@example.com', 'Djelimična isporuka', '1', 2, 2);
CREATE TABLE UlazStavke (
    Rb INTEGER PRIMARY KEY,
    IdUlaz INTEGER NOT NULL,
    SSCCID TEXT NOT NULL,
    IdArtikal TEXT NOT NULL,
    Kolicina DECIMAL(18,3) NOT NULL,
    KolicinaNar DECIMAL(18,3) NOT NULL,
    ArtikalUnos TEXT, Napomena TEXT);
INSERT INTO UlazStavke (IdUlaz, SSCCID, IdArtikal, Kolicina, KolicinaNar, ArtikalUnos, Napomena)
    VALUES (1001, '00387000000000010015', '1002', 120, 240, '3870000010029', '');

-- Goods out: the customers' orders (by document and sub-order; Status A: to pick, U: being
-- picked by Korisnik, Z: closed) and their lines (Status N: not done, K: picked, O: skipped),
-- with where each was picked from and the output pallet it went onto.
CREATE TABLE IzlazneNarudzbe (
    BrDok TEXT NOT NULL, BrPodNar TEXT NOT NULL, ErpDokument TEXT NOT NULL,
    IdPartner TEXT NOT NULL, IdDostavnoMjesto TEXT, Napomena TEXT,
    Vrijeme DATETIME NOT NULL, Status TEXT NOT NULL, Korisnik TEXT, BrojPaketa INTEGER,
    PRIMARY KEY (BrDok, BrPodNar));
INSERT INTO IzlazneNarudzbe VALUES
    ('IZ-7001', '1', 'ERP-7001', 'K001', 'DM-1', 'Hitno', '2026-12-12 09:00:00', 'A', NULL, 0),
    ('IZ-7002', '1', 'ERP-7002', 'K002', 'DM-2', '', '2026-12-13 10:00:00', 'A', NULL, 0);
CREATE TABLE IzlazneStavke (
    BrDok TEXT NOT NULL, BrPodNar TEXT NOT NULL, Rbr INTEGER NOT NULL,
    IdArtikal TEXT NOT NULL, KolNar DECIMAL(18,3) NOT NULL, KolIsp DECIMAL(18,3) NOT NULL DEFAULT 0,
    Status TEXT NOT NULL DEFAULT 'N', Lokacija1Id INTEGER, Sscc1 TEXT, SSCCIzlazni TEXT, Tip TEXT,
    PRIMARY KEY (BrDok, BrPodNar, Rbr));
INSERT INTO IzlazneStavke (BrDok, BrPodNar, Rbr, IdArtikal, KolNar) VALUES
    ('IZ-7001', '1', 1, '1001', 10), ('IZ-7001', '1', 2, '1003', 5), ('IZ-7001', '1', 3, '1004', 20),
    ('IZ-7002', '1', 1, '1002', 24);

-- Assignment of serial-numbered equipment to electoral units (municipalities): Kolicina 1 is on
-- stock, KolicinaR 1 is assigned to KodIj.
INSERT INTO Artikli VALUES ('2001', 'GLASAČKA KUTIJA', 'KOM', '3870000020011'), ('2002', 'SKENER LISTIĆA', 'KOM', '3870000020028');
CREATE TABLE IzborneJedinice (KodIj TEXT PRIMARY KEY, Naziv TEXT NOT NULL, Zavrseno INTEGER NOT NULL DEFAULT 0, Korisnik TEXT);
INSERT INTO IzborneJedinice (KodIj, Naziv) VALUES ('001', 'CENTAR SARAJEVO'), ('002', 'NOVI GRAD SARAJEVO'), ('003', 'GRAD MOSTAR');
CREATE TABLE SerijskiBrojevi (
    SN TEXT PRIMARY KEY, IdArtikal TEXT NOT NULL,
    Kolicina DECIMAL(18,3) NOT NULL, KolicinaR DECIMAL(18,3) NOT NULL,
    KodIj TEXT, Korisnik TEXT);
INSERT INTO SerijskiBrojevi VALUES
    ('SN10001', '2001', 1, 0, NULL, NULL), ('SN10002', '2001', 1, 0, NULL, NULL), ('SN10003', '2001', 1, 0, NULL, NULL),
    ('SN20001', '2002', 1, 0, NULL, NULL), ('SN20002', '2002', 1, 0, NULL, NULL),
    ('SN10009', '2001', 1, 1, '001', 'marko@example.com'), ('SN10010', '2001', 0, 0, NULL, NULL);

-- Stock-taking: the open counts and the counted lines.
CREATE TABLE Inventure (BrInv TEXT PRIMARY KEY, TipDok TEXT NOT NULL, NazDok TEXT NOT NULL, SifSkl TEXT NOT NULL, NazSkl TEXT NOT NULL, Status TEXT NOT NULL, Korisnik TEXT);
INSERT INTO Inventure VALUES
    ('INV-2026-01', 'INV', 'REDOVNA INVENTURA', '1', 'CENTRALNO SKLADIŠTE', 'A', NULL),
    ('INV-2025-09', 'INV', 'VANREDNA INVENTURA', '1', 'CENTRALNO SKLADIŠTE', 'Z', NULL);
CREATE TABLE InventuraStavke (
    Rbr INTEGER PRIMARY KEY, BrInv TEXT NOT NULL, LokacijaId INTEGER NOT NULL, SSCC TEXT NOT NULL, IdArtikal TEXT NOT NULL,
    Lot TEXT NOT NULL, RokTrajanja DATETIME NOT NULL, Kolicina DECIMAL(18,3) NOT NULL, Korisnik TEXT, TipDok TEXT, Skladiste TEXT);

-- Which articles are picked from which location, with the least and most pieces kept there (the
-- table the app's own SQL names).
CREATE TABLE WMS_LOKACIJE_ARTIKLI (LOKACIJAID INTEGER NOT NULL, IDARTIKAL TEXT NOT NULL, DATUMIZMJENE DATETIME, minkomadi DECIMAL(18,3), maxkomadi DECIMAL(18,3));
INSERT INTO WMS_LOKACIJE_ARTIKLI VALUES (11, '1001', '2026-11-01 08:00:00', 10, 100), (12, '1003', '2026-11-01 08:00:00', 5, 50);

-- Transfers: polling stations, and the serial numbers moved from a station to the warehouse
-- (SKL) or to the central command (GCB).
CREATE TABLE BirackaMjesta (Id INTEGER PRIMARY KEY, Lokacija TEXT, LokacijaCyr TEXT, MunicipalityCode TEXT, MunicipalityName TEXT, PsCode TEXT NOT NULL, PsName TEXT NOT NULL, PsNameCyr TEXT);
INSERT INTO BirackaMjesta VALUES
    (1, 'ŠKOLA MEŠA SELIMOVIĆ', 'ШКОЛА МЕША СЕЛИМОВИЋ', '001', 'CENTAR SARAJEVO', '001A001', 'OŠ MEŠA SELIMOVIĆ', 'ОШ МЕША СЕЛИМОВИЋ'),
    (2, 'DOM KULTURE', 'ДОМ КУЛТУРЕ', '002', 'NOVI GRAD SARAJEVO', '002A014', 'DOM KULTURE BUĆA POTOK', 'ДОМ КУЛТУРЕ БУЋА ПОТОК'),
    (3, 'GIMNAZIJA', 'ГИМНАЗИЈА', '003', 'GRAD MOSTAR', '003B007', 'GIMNAZIJA MOSTAR', 'ГИМНАЗИЈА МОСТАР');
CREATE TABLE PrenosStavke (Id INTEGER PRIMARY KEY, IdPS INTEGER NOT NULL, Sn TEXT NOT NULL UNIQUE, IdMat INTEGER NOT NULL, Na TEXT NOT NULL, Korisnik TEXT, Datum DATETIME);
INSERT INTO SerijskiBrojevi VALUES
    ('SN30001', '2002', 1, 1, '001', 'marko@example.com'), ('SN30002', '2002', 1, 1, '001', 'marko@example.com'),
    ('SN30003', '2001', 1, 1, '003', 'marko@example.com');

-- Replenishment orders (Status A: open, P: paused, Z: closed) and their lines.
CREATE TABLE Skladista (Id TEXT PRIMARY KEY, Naziv TEXT NOT NULL);
INSERT INTO Skladista VALUES ('1', 'CENTRALNO SKLADIŠTE');
CREATE TABLE NaloziDopune (Broj INTEGER PRIMARY KEY, Organizacija TEXT NOT NULL, Datum DATETIME NOT NULL, Korisnik TEXT, Napomena TEXT, Status TEXT NOT NULL);
INSERT INTO NaloziDopune VALUES (301, '1', '2026-12-11 14:00:00', 'marko@example.com', '', 'P');
CREATE TABLE NaloziDopuneStavke (Rbr INTEGER PRIMARY KEY, Broj INTEGER NOT NULL, IdArtikal TEXT NOT NULL, Kolicina DECIMAL(18,3) NOT NULL);
INSERT INTO NaloziDopuneStavke (Broj, IdArtikal, Kolicina) VALUES (301, '1002', 48);
