// Stand-in SQL Server: listens on 127.0.0.1, takes logins without checking them, and answers
// stored procedures, sp_executesql and plain batches from the SQLite data. A connection that
// sends nothing (the app's TCP probe) is simply closed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServer
{
    public class Server
    {
        readonly TcpListener slusalac;
        readonly Baza baza;
        int otvorene;

        public Baza Baza => baza;

        /// <summary>The connections a client holds open now, logged in or not.</summary>
        public int OtvoreneVeze => Volatile.Read(ref otvorene);

        public int Port => ((IPEndPoint)slusalac.LocalEndpoint).Port;

        /// <summary>Starts on the given port (0: a free one) with the data from <paramref name="folder"/>.</summary>
        public Server(int port, string folder)
        {
            baza = new Baza(folder);
            slusalac = new TcpListener(IPAddress.Loopback, port);
            slusalac.Start();
            new Thread(Prihvataj) { IsBackground = true }.Start();
        }

        void Prihvataj()
        {
            while (true)
            {
                var klijent = slusalac.AcceptTcpClient();
                new Thread(() => Sluzi(klijent)) { IsBackground = true }.Start();
            }
        }

        void Sluzi(TcpClient klijent)
        {
            Interlocked.Increment(ref otvorene);
            using (klijent)
            {
                var veza = new TdsVeza(klijent.GetStream());
                try
                {
                    for (var poruka = veza.Citaj(); poruka != null; poruka = veza.Citaj())
                    {
                        var (tip, bajti) = poruka.Value;
                        var odgovor = new TdsVeza.Odgovor();
                        switch (tip)
                        {
                            case 0x12:
                                veza.Posalji(0x04, TdsVeza.PredPrijava());
                                continue;
                            case 0x10:
                            {
                                var (paket, baza) = TdsVeza.Prijava(bajti);
                                odgovor.Promjena(1, baza);
                                odgovor.PromjenaKolacije();
                                odgovor.PrijavaPrihvacena();
                                odgovor.Promjena(4, paket.ToString());
                                odgovor.Kraj(0xFD, 0, -1);
                                veza.Posalji(0x04, odgovor.Bajti);
                                veza.VelicinaPaketa = paket;
                                continue;
                            }
                            case 0x01:
                            case 0x03:
                                try
                                {
                                    if (tip == 0x03) Poziv(odgovor, bajti);
                                    else Paket(odgovor, () => baza.Tekst(Encoding.Unicode.GetString(bajti, TdsVeza.PreskociZaglavlja(bajti), bajti.Length - TdsVeza.PreskociZaglavlja(bajti)), new List<Vrijednost>()), null, 0xFD);
                                }
                                catch (Exception e) when (!(e is System.IO.IOException))
                                {
                                    // What the stand-in cannot answer goes back as an error, as a server's would.
                                    odgovor = new TdsVeza.Odgovor();
                                    // All such failures share error number 50000, where SQL Server
                                    // reports a specific number for each kind of error.
                                    odgovor.Greska(50000, e.Message, null);
                                    odgovor.Kraj(0xFD, 0x02, -1);
                                }
                                break;
                            case 0x06:
                                odgovor.Kraj(0xFD, 0x20, -1);
                                break;
                            case 0x0E:
                            {
                                int vrsta = BitConverter.ToUInt16(bajti, TdsVeza.PreskociZaglavlja(bajti));
                                // Begin (5) answers with a begin-transaction change holding
                                // descriptor 1, commit (7) with a commit change, and any other
                                // request with a rollback change. The data is never told, so
                                // unlike SQL Server a rollback undoes no writes.
                                odgovor.PromjenaTransakcije((byte)(vrsta == 5 ? 8 : vrsta == 7 ? 9 : 10), vrsta == 5);
                                odgovor.Kraj(0xFD, 0, -1);
                                break;
                            }
                            default:
                                return;
                        }
                        veza.Posalji(0x04, odgovor.Bajti);
                    }
                }
                catch (System.IO.IOException)
                {
                }
                finally
                {
                    Interlocked.Decrement(ref otvorene);
                }
            }
        }

        void Poziv(TdsVeza.Odgovor odgovor, byte[] bajti)
        {
            var (ime, broj, parametri) = TdsVeza.Poziv(bajti);
            if (ime == null && broj == 10)
            {
                // sp_executesql: the statement, the declarations, then the named parameters.
                var sql = (string)parametri[0].Podatak;
                var imenovani = parametri.Skip(2).ToList();
                Paket(odgovor, () => baza.Tekst(sql, imenovani), imenovani, 0xFE);
            }
            else if (ime == null)
            {
                // System procedures other than sp_executesql (number 10), such as sp_prepare or
                // sp_cursor, get error 2812 here, while SQL Server runs them.
                odgovor.Greska(2812, "Procedure " + broj + " is not supported.", null);
                odgovor.Kraj(0xFE, 0x02, -1);
            }
            else
            {
                Paket(odgovor, () => baza.Procedura(ime, parametri), parametri, 0xFE);
            }
        }

        // The result sets, then the output parameters and the return status, then the end token.
        static void Paket(TdsVeza.Odgovor odgovor, Func<Baza.Ishod> posao, List<Vrijednost> parametri, byte kraj)
        {
            Baza.Ishod ishod;
            try
            {
                ishod = posao();
            }
            catch (PogresnaNaredba e)
            {
                odgovor.Greska(e.Broj, e.Message, null);
                odgovor.Kraj(kraj, 0x02, -1);
                return;
            }
            foreach (var t in ishod.Tabele)
            {
                odgovor.Rezultat(t);
                odgovor.Kraj(kraj == 0xFD ? (byte)0xFD : (byte)0xFF, 0x01, t.Redovi.Count);
            }
            if (kraj == 0xFE)
            {
                int redni = 0;
                foreach (var p in parametri)
                {
                    if (p.Izlazni) odgovor.Izlaz(redni, p);
                    redni++;
                }
                // The return status is always 0, whatever the procedure did; SQL Server sends the
                // value the procedure returns.
                odgovor.Status(0);
            }
            odgovor.Kraj(kraj, 0, ishod.Tabele.Count == 0 ? ishod.Promjene : -1);
        }
    }
}
