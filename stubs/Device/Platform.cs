// Part of the device stand-in (stands in for the Android device and the Xamarin.Forms Android
// platform; no renderer is rebuilt): the services Xamarin.Forms asks of its platform, one main
// thread with a clock that moves only when the user waits, and the navigation of modal pages.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Travel.Stubs.Device
{
    /// <summary>The phone's main thread: a queue of work, and timers on a clock of its own.</summary>
    public class MainLoop : SynchronizationContext
    {
        class Timer
        {
            public TimeSpan Due, Interval;
            public Func<bool> Callback;
        }

        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly List<Timer> timers = new List<Timer>();
        readonly Thread thread;
        int busy;

        public MainLoop(Action<Exception> crashed, Action afterEach)
        {
            thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var work in queue.GetConsumingEnumerable())
                {
                    Interlocked.Increment(ref busy);
                    try { work(); afterEach(); }
                    catch (Exception e) { crashed(e); }
                    finally { Interlocked.Decrement(ref busy); }
                }
            }) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public TimeSpan Now { get; private set; }
        public bool IsMainThread => Thread.CurrentThread == thread;
        public bool Idle => queue.Count == 0 && Volatile.Read(ref busy) == 0;

        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));
        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

        public void Enqueue(Action work)
        {
            if (!queue.IsAddingCompleted)
                queue.Add(work);
        }

        public void Invoke(Action work)
        {
            if (IsMainThread) { work(); return; }
            var done = new TaskCompletionSource<bool>();
            Enqueue(() => { try { work(); done.SetResult(true); } catch (Exception e) { done.SetException(e); } });
            done.Task.GetAwaiter().GetResult();
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (timers)
                timers.Add(new Timer { Due = Now + interval, Interval = interval, Callback = callback });
        }

        /// <summary>Moves the clock on, running each timer on the main thread as its time comes.</summary>
        public void Advance(TimeSpan span, Action settle)
        {
            var end = Now + span;
            while (true)
            {
                Timer next;
                lock (timers)
                    next = timers.Where(t => t.Due <= end).OrderBy(t => t.Due).FirstOrDefault();
                if (next == null)
                    break;
                Now = next.Due;
                lock (timers)
                    timers.Remove(next);
                Enqueue(() =>
                {
                    if (next.Callback())
                        lock (timers)
                        {
                            next.Due = Now + next.Interval;
                            timers.Add(next);
                        }
                });
                settle();
            }
            Now = end;
        }

        public void Stop() => queue.CompleteAdding();
    }

    /// <summary>Counts the HTTP requests of this process that have not been answered yet.</summary>
    class HttpWatch : EventListener
    {
        public static readonly HttpWatch Instance = new HttpWatch();
        int inFlight;

        public bool Quiet => Volatile.Read(ref inFlight) == 0;

        protected override void OnEventSourceCreated(EventSource source)
        {
            if (source.Name == "System.Net.Http")
                EnableEvents(source, EventLevel.Informational);
        }

        protected override void OnEventWritten(EventWrittenEventArgs e)
        {
            if (e.EventName == "RequestStart") Interlocked.Increment(ref inFlight);
            if (e.EventName == "RequestStop") Interlocked.Decrement(ref inFlight);
        }
    }

    class PlatformServices : IPlatformServices
    {
        readonly MainLoop loop;

        public PlatformServices(MainLoop loop)
        {
            this.loop = loop;
        }

        public bool IsInvokeRequired => !loop.IsMainThread;
        public string RuntimePlatform => Xamarin.Forms.Device.Android;
        /// <summary>
        /// The theme is always Light here, whereas the Android platform reports the phone's own
        /// light or dark setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => loop.Enqueue(action);
        /// <summary>
        /// The ticker made here never fires, since its timer methods are empty, so Forms animations
        /// get no frames; on Android the ticker is driven by the device's animation frames.
        /// </summary>
        public Ticker CreateTicker() => new StillTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        public Color GetNamedColor(string name) => Color.Default;
        /// <summary>
        /// Timers here run only when MainLoop.Advance moves its own clock, not on the wall clock as
        /// the Android platform's timers do.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback) => loop.StartTimer(interval, callback);
        /// <summary>
        /// Unlike Android, no browser or other app is opened; the URI only goes out as a device
        /// event.
        /// </summary>
        public void OpenUriAction(Uri uri) => Stubs.DeviceState.Raise("open " + uri);
        public void QuitApplication() => loop.Stop();
        /// <summary>
        /// Every view measures zero by zero here, while Android measures the native view against
        /// the given constraints.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Large: return 22;
                default: return 18;
            }
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            return await new HttpClient().GetStreamAsync(uri, cancellationToken);
        }

        /// <summary>Nothing is drawn, so animations have no frames to tick.</summary>
        class StillTicker : Ticker
        {
            protected override void EnableTimer() { }
            protected override void DisableTimer() { }
        }
    }

    class ScreenInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(Phone.ScreenWidth * 2, Phone.ScreenHeight * 2);
        public override Size ScaledScreenSize => new Size(Phone.ScreenWidth, Phone.ScreenHeight);
        /// <summary>
        /// The density is fixed at 2 here; on a phone it comes from the display's metrics.
        /// </summary>
        public override double ScalingFactor => 2;
    }

    /// <summary>The app's own storage: a folder in the device folder.</summary>
    class AppStorage : IIsolatedStorageFile
    {
        static string Full(string path) => Path.Combine(Stubs.DeviceState.Folder, "storage", path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    public class SystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// The dictionary is empty here, so the device text styles that Android supplies, such as
        /// the title and body styles, are not defined.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>
    /// The platform's own navigation, under the app's: it holds the modal pages (dropped when the
    /// app sets a new main page) and, as on Android, refuses push and pop outside a NavigationPage.
    /// </summary>
    class ModalNavigation : INavigation
    {
        readonly List<Page> modals = new List<Page>();
        static readonly string Refused = " is not supported globally on Android, please use a NavigationPage.";

        public IReadOnlyList<Page> ModalStack => modals;
        public IReadOnlyList<Page> NavigationStack => new List<Page>();
        public void Clear() => modals.Clear();

        public Task PushModalAsync(Page page) => PushModalAsync(page, true);
        public Task PushModalAsync(Page page, bool animated)
        {
            modals.Add(page);
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => PopModalAsync(true);
        public Task<Page> PopModalAsync(bool animated)
        {
            var top = modals.Last();
            modals.Remove(top);
            return Task.FromResult(top);
        }

        public void InsertPageBefore(Page page, Page before) => throw new InvalidOperationException("InsertPageBefore" + Refused);
        public Task<Page> PopAsync() => PopAsync(true);
        public Task<Page> PopAsync(bool animated) => throw new InvalidOperationException("PopAsync" + Refused);
        public Task PopToRootAsync() => PopToRootAsync(true);
        public Task PopToRootAsync(bool animated) => throw new InvalidOperationException("PopToRootAsync" + Refused);
        public Task PushAsync(Page page) => PushAsync(page, true);
        public Task PushAsync(Page page, bool animated) => throw new InvalidOperationException("PushAsync" + Refused);
        public void RemovePage(Page page) => throw new InvalidOperationException("RemovePage" + Refused);
    }
}
