// What the Android head and the Forms platform renderer hand Xamarin.Forms on a phone, played
// here by the stand-in phone.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    class Platforma : IPlatformServices
    {
        readonly Petlja petlja;
        readonly string folder;

        public Platforma(Petlja petlja, string folder)
        {
            this.petlja = petlja;
            this.folder = folder;
        }

        public bool IsInvokeRequired => !petlja.NaNiti;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light in this stub, whatever the user has chosen, unlike Android, which reports
        /// the system's light or dark setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => petlja.Post(_ => action(), null);

        public Ticker CreateTicker() => new Otkucaji(petlja);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        /// <summary>
        /// This stub uses string.GetHashCode, which .NET randomizes per process, so the value
        /// changes between runs. GetMD5Hash returns the same, unlike Android, which returns an MD5
        /// digest.
        /// </summary>
        public string GetHash(string input) => input.GetHashCode().ToString("x");

        public string GetMD5Hash(string input) => GetHash(input);

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Large: return 20;
                case NamedSize.Header: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 18;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// The cancellation token is ignored here, unlike Android, which passes it on to the
        /// request.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new System.Net.Http.HttpClient().GetStreamAsync(uri);

        public IIsolatedStorageFile GetUserStoreForApplication() => new Spremiste(folder);

        public void OpenUriAction(Uri uri) => Console.WriteLine("[phone] opens " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => petlja.Post(__ => { if (!callback()) timer.Dispose(); }, null), null, interval, interval);
        }

        public void QuitApplication() => Console.WriteLine("[phone] the app quits");

        /// <summary>
        /// Every view measures 100 by 40 in this stub, unlike the Android renderer, which measures
        /// the native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));
    }

    // The app's private storage, where Forms caches downloaded images.
    class Spremiste : IIsolatedStorageFile
    {
        readonly string folder;

        public Spremiste(string folder) => this.folder = folder;

        string Put(string put) => Path.Combine(folder, put);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Put(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Put(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Put(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult((DateTimeOffset)File.GetLastWriteTime(Put(path)));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Put(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Put(path), mode, access, share));
    }

    // Animations run to their end in one step: nobody watches them.
    class Otkucaji : Ticker
    {
        readonly Petlja petlja;
        bool radi;

        public Otkucaji(Petlja petlja) => this.petlja = petlja;

        protected override void EnableTimer()
        {
            radi = true;
            petlja.Post(Otkucaj, null);
        }

        protected override void DisableTimer() => radi = false;

        void Otkucaj(object _)
        {
            if (!radi) return;
            SendSignals(10000);
            petlja.Post(Otkucaj, null);
        }
    }

    class Ekran : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    class SistemskiStilovi : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var stilovi = new ResourceDictionary();
            foreach (var kljuc in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey, Device.Styles.CaptionStyleKey })
            {
                stilovi[kljuc] = new Style(typeof(Label));
            }
            return stilovi;
        }
    }
}
