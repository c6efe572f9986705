// Stand-in for Xamarin.Forms' Android platform: Forms.Init, which hands Xamarin.Forms core the platform
// services (main thread, timers, named sizes, assemblies, runtime platform "Android"), the device
// info, the system resources and the idiom, so the real core runs bindings, navigation and XAML.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static Context Context { get; private set; }

        static PlatformServices services;

        /// <summary>The idiom Init gives Xamarin.Forms: Phone unless set before Init (stand-in only).</summary>
        public static TargetIdiom Idiom { get; set; } = TargetIdiom.Phone;

        /// <summary>Call on the main thread (as OnCreate is): its SynchronizationContext becomes the one
        /// BeginInvokeOnMainThread and timers post to.</summary>
        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            services?.Dispose();
            services = new PlatformServices(activity.GetType().Assembly);
            Device.PlatformServices = services;
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(Idiom);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Platform.Android.Platform.Register(services.GetAssemblies());
            IsInitialized = true;
        }
    }

    sealed class PlatformServices : IPlatformServices, IDisposable
    {
        readonly SynchronizationContext main;
        readonly Thread mainThread = Thread.CurrentThread;
        readonly Assembly[] assemblies;
        readonly List<Timer> timers = new List<Timer>();
        bool disposed;

        public PlatformServices(Assembly app)
        {
            main = SynchronizationContext.Current ?? new SynchronizationContext();
            // Load what the app references, so DependencyService and XAML find their attributes.
            var found = new Dictionary<string, Assembly>();
            void Add(Assembly a)
            {
                if (!found.TryAdd(a.FullName, a))
                    return;
                foreach (var name in a.GetReferencedAssemblies().Where(n => !n.Name.StartsWith("System") && !n.Name.StartsWith("Microsoft")))
                {
                    try { Add(Assembly.Load(name)); } catch (IOException) { }
                }
            }
            Add(app);
            assemblies = found.Values.ToArray();
        }

        public bool IsInvokeRequired => Thread.CurrentThread != mainThread;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Always Light here. Xamarin.Forms on Android reads the theme from the device's UI mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => main.Post(_ => action(), null);

        public Ticker CreateTicker() => new MainThreadTicker(this);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies().Union(assemblies).ToArray();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 14,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Body => 16,
            NamedSize.Caption => 12,
            NamedSize.Header => 14,
            NamedSize.Subtitle => 16,
            NamedSize.Title => 24,
            _ => 14,
        };

        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// This stub throws. Xamarin.Forms on Android downloads the stream over HTTP, so remote
        /// image sources fail here.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException("no network images on the stand-in");

        public IIsolatedStorageFile GetUserStoreForApplication() => new Xamarin.Forms.Platform.Android.AppStorage();

        /// <summary>
        /// Does nothing here. Xamarin.Forms on Android opens the URI through an Android intent.
        /// </summary>
        public void OpenUriAction(Uri uri) { }

        public void QuitApplication() { }

        /// <summary>
        /// This stub does no measuring: every native view reports at most 100 by 40, whereas Forms
        /// on Android measures the real native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            => new SizeRequest(new Size(Math.Min(widthConstraint, 100), Math.Min(heightConstraint, 40)));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Post(() =>
            {
                if (!callback())
                    Stop(timer);
            }), null, interval, interval);
            lock (timers)
                timers.Add(timer);
        }

        internal void Post(Action action) => main.Post(_ =>
        {
            if (!disposed)
                action();
        }, null);

        internal void Stop(Timer timer)
        {
            timer.Dispose();
            lock (timers)
                timers.Remove(timer);
        }

        /// <summary>Stops the timers when a new Init replaces these services (the previous app is gone).</summary>
        public void Dispose()
        {
            disposed = true;
            lock (timers)
            {
                timers.ForEach(t => t.Dispose());
                timers.Clear();
            }
        }
    }

    sealed class MainThreadTicker : Ticker
    {
        readonly PlatformServices services;
        Timer timer;

        public MainThreadTicker(PlatformServices services) => this.services = services;

        protected override void EnableTimer() => timer = new Timer(_ => services.Post(() => SendSignals()), null, 16, 16);

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    sealed class PhoneDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// These screen metrics are fixed values. Forms on Android reads them from the display.
        /// </summary>
        public override Size PixelScreenSize => new Size(720, 1280);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 2;
    }

    public sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// Empty here. Forms on Android fills this dictionary with its built-in styles, so style
        /// keys resolve to nothing.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}

namespace Xamarin.Forms.Platform.Android
{
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using Xamarin.Forms.Internals;

    /// <summary>The app's own storage (Forms keeps its image cache there): a folder of the machine's temp directory.</summary>
    sealed class AppStorage : IIsolatedStorageFile
    {
        static readonly string root = Path.Combine(Path.GetTempPath(), "dalvodex-app-storage");

        static string Full(string path) => Path.Combine(root, path.TrimStart('/', '\\'));

        public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
    }
}
