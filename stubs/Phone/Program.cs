// The stand-in phone's start: the app on this phone, driven by commands typed one a line.
using System;
using System.IO;

namespace Phone
{
    static class Program
    {
        static void Main(string[] args)
        {
            var folder = Path.GetFullPath(args.Length > 0 ? args[0] : "phone-data");
            var telefon = Telefon.Pokreni(folder);
            Console.Write(telefon.Ekran());
            string naredba;
            while ((naredba = Console.ReadLine()) != null && naredba.Trim() != "quit")
            {
                Console.WriteLine("> " + naredba);
                Console.Write(telefon.Izvrsi(naredba));
            }
        }
    }
}
