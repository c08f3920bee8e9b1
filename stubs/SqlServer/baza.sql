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
