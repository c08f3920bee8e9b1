using System;
using System.IO;
using Phone;
using Xunit;

// Forms keeps static state: one app at a time in this process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LoyaltyCard.Tests
{
    /// <summary>
    /// Starts the app on a new stand-in phone, with storage of its own.
    /// </summary>
    static class Telefoni
    {
        public static string NoviFolder() => Directory.CreateTempSubdirectory("loyaltycard-").FullName;

        public static Telefon Pokreni(string folder = null) => Telefon.Pokreni(folder ?? NoviFolder());

        /// <summary>
        /// Runs the commands one after another and returns the last screen.
        /// </summary>
        public static string Izvrsi(this Telefon telefon, params string[] naredbe)
        {
            var ekran = telefon.Ekran();
            foreach (var naredba in naredbe) ekran = telefon.Izvrsi(naredba);
            Assert.DoesNotContain("CRASH", ekran);
            return ekran;
        }
    }
}
