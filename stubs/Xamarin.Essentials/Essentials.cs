// Stand-in for the device part of Xamarin.Essentials (served here only as a reference assembly
// that throws): what the app calls, answered as a phone with this app installed would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        // The installed package is the app's own assembly: its version and its build number.
        static readonly Assembly paket = Assembly.Load("LoyaltyCard");

        public static string VersionString =>
            paket.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;

        public static Version Version => Version.Parse(VersionString);

        public static string BuildString =>
            Version.Parse(paket.GetCustomAttribute<AssemblyFileVersionAttribute>().Version).Revision.ToString();
    }

    public static class VersionTracking
    {
        public static string CurrentVersion => AppInfo.VersionString;
    }

    public static class Launcher
    {
        // The phone has no browser: it says what it would open.
        public static Task OpenAsync(Uri uri)
        {
            Console.WriteLine("[launcher] " + uri);
            return Task.CompletedTask;
        }
    }

    public enum SensorSpeed { Default, UI, Game, Fastest }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    // The stand-in phone is never shaken: monitoring starts and stops, and no shake is reported.
    public static class Accelerometer
    {
        public static event EventHandler ShakeDetected;

        public static bool IsMonitoring { get; private set; }

        public static void Start(SensorSpeed sensorSpeed) => IsMonitoring = true;

        public static void Stop() => IsMonitoring = false;
    }

    public static class Permissions
    {
    }

    public static class Preferences
    {
        // Kept in a file of the app's data folder, so values last across starts.
        static string Datoteka => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "preferences");

        static Dictionary<string, string> Ucitaj() => File.Exists(Datoteka)
            ? File.ReadAllLines(Datoteka).Select(l => l.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static bool Get(string key, bool defaultValue) => Ucitaj().TryGetValue(key, out var v) ? bool.Parse(v) : defaultValue;

        public static int Get(string key, int defaultValue) => Ucitaj().TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;

        public static void Set(string key, bool value) => Spremi(key, value.ToString());

        public static void Set(string key, int value) => Spremi(key, value.ToString());

        static void Spremi(string key, string value)
        {
            var sve = Ucitaj();
            sve[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Datoteka));
            File.WriteAllLines(Datoteka, sve.Select(p => p.Key + "=" + p.Value));
        }
    }
}
