// The Xamarin.Forms platform's part, without a renderer: the main thread's queue, timers, the
// animation ticker, named font sizes, a rough native size for each view, and where
// Application.Properties are kept.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("GarvaNia.Tests")]

namespace PhoneHost
{
    /// <summary>The main thread: what is posted to it runs when the host settles.</summary>
    sealed class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        public readonly int Id = Environment.CurrentManagedThreadId;
        public long BusySince; // Stopwatch ms when the running item began, 0 when idle

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Environment.CurrentManagedThreadId == Id) { d(state); return; }
            using var done = new ManualResetEventSlim();
            Post(_ => { try { d(state); } finally { done.Set(); } }, null);
            done.Wait();
        }

        public override SynchronizationContext CreateCopy() => this;

        public bool RunOne(int timeoutMs)
        {
            if (!queue.TryTake(out var action, timeoutMs))
                return false;
            BusySince = Phone.Clock.ElapsedMilliseconds + 1;
            try { action(); }
            catch (Exception e) { Phone.Exception(e); }
            finally { BusySince = 0; }
            return true;
        }
    }

    /// <summary>Animations step when the host settles, one frame each 16 ms.</summary>
    sealed class PhoneTicker : Ticker
    {
        public bool On;
        protected override void EnableTimer() => On = true;
        protected override void DisableTimer() => On = false;
        public void Tick() => SendSignals();
    }

    /// <summary>Counts the HttpClient requests under way.</summary>
    sealed class HttpWatch : EventListener
    {
        public static int Pending;

        protected override void OnEventSourceCreated(EventSource source)
        {
            if (source.Name == "System.Net.Http")
                EnableEvents(source, EventLevel.Informational);
        }

        protected override void OnEventWritten(EventWrittenEventArgs e)
        {
            if (e.EventName == "RequestStart") Interlocked.Increment(ref Pending);
            else if (e.EventName == "RequestStop") Interlocked.Decrement(ref Pending);
        }
    }

    /// <summary>
    /// Counts the Task.Delay timers under way, so that awaited delays count as pending work. No
    /// public API lists timers: this reads the runtime's timer queues.
    /// </summary>
    static class Delays
    {
        static readonly Type queueType = typeof(Timer).Assembly.GetType("System.Threading.TimerQueue");
        static readonly Type timerType = typeof(Timer).Assembly.GetType("System.Threading.TimerQueueTimer");
        static readonly BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

        static object Get(Type type, string name, object target) => type?.GetField(name, all)?.GetValue(target);

        public static int Pending()
        {
            int count = 0;
            try
            {
                foreach (var queue in (Get(queueType, "<Instances>k__BackingField", null) as Array) ?? Array.Empty<object>())
                    foreach (var list in new[] { "_shortTimers", "_longTimers" })
                        for (object timer = Get(queueType, list, queue); timer != null; timer = Get(timerType, "_next", timer))
                            if (Get(timerType, "_state", timer)?.GetType().Name.Contains("Delay") == true && !(bool)Get(timerType, "_canceled", timer))
                                count++;
            }
            catch (Exception) { } // a list changing under the walk: counted again on the next look
            return count;
        }
    }

    sealed class PhoneScreen : Xamarin.Forms.Internals.DeviceInfo
    {
        /// <summary>
        /// A fixed 1080 by 1920 pixel screen at scale 3, whatever machine the host runs on, where a
        /// platform reports the device's own display.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(Phone.Screen.Width, Phone.Screen.Height);
        public override double ScalingFactor => 3;
    }

    sealed class PhonePlatform : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();

        public bool IsInvokeRequired => Environment.CurrentManagedThreadId != Phone.MainQueue.Id;
        public string RuntimePlatform => Phone.IsIOS ? Device.iOS : Device.Android;
        /// <summary>
        /// Always Light, where a platform reports the theme the device is set to.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => Phone.MainQueue.Post(_ => action(), null);
        public Ticker CreateTicker() => Phone.Ticker;
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        /// <summary>
        /// Every name gives Color.Default, where the platforms look the name up among the system's
        /// colors.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;
        public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStore(Path.Combine(Xamarin.Essentials.DeviceStandIn.DataFolder, "isolated"));
        /// <summary>
        /// The URI is only reported on the screen and nothing is opened, unlike a platform, which
        /// hands it to the device to open.
        /// </summary>
        public void OpenUriAction(Uri uri) => Phone.Say("device: open " + uri.AbsoluteUri);
        public void StartTimer(TimeSpan interval, Func<bool> callback) => Phone.AddTimer(interval, callback);
        public void QuitApplication() { Phone.Say("app: quit"); Environment.Exit(0); }
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            => Phone.Measure(view, widthConstraint, heightConstraint);

        /// <summary>
        /// Fixed sizes that ignore the element type and useOldSizes, where a platform derives them
        /// from the system's font settings.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Medium => 17, NamedSize.Large => 22,
            NamedSize.Body => 16, NamedSize.Caption => 12, NamedSize.Title => 24, NamedSize.Subtitle => 16,
            _ => 14,
        };

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>The app's isolated storage (UriImageSource's cache): a folder of the data folder.</summary>
    sealed class IsolatedStore : IIsolatedStorageFile
    {
        readonly string root;
        public IsolatedStore(string root) => this.root = Directory.CreateDirectory(root).FullName;
        string At(string path) => Path.Combine(root, path);
        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(At(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(At(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(At(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(At(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(At(path), mode, access, share));
    }

    sealed class SystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// An empty dictionary, where a platform fills it with the system styles that Device.Styles
        /// names.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Application.Properties, kept in properties.xml of the phone's data folder.</summary>
    sealed class PropertiesFile : IDeserializer
    {
        readonly string path;
        readonly DataContractSerializer serializer = new DataContractSerializer(typeof(Dictionary<string, object>));

        public PropertiesFile(string path) => this.path = path;

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            if (!File.Exists(path))
                return Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>());
            using var stream = File.OpenRead(path);
            return Task.FromResult<IDictionary<string, object>>((Dictionary<string, object>)serializer.ReadObject(stream));
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            string temp = path + ".tmp";
            using (var stream = File.Create(temp))
                serializer.WriteObject(stream, new Dictionary<string, object>(properties));
            File.Move(temp, path, true);
            return Task.CompletedTask;
        }
    }
}
