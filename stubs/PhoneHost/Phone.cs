// The phone's head project and the part of the phone's Xamarin.Forms platform that a renderer
// plays: it sets Forms up, creates App, shows its pages, delivers alerts, and lets the app's
// pending work run on the main thread until it is idle.
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    static partial class Phone
    {
        public static readonly Stopwatch Clock = Stopwatch.StartNew();
        /// <summary>
        /// A fixed 360 by 640 screen in scaled units, whatever machine the host runs on, where a
        /// Xamarin.Forms platform takes the size from the device's display.
        /// </summary>
        public static readonly Rectangle Screen = new Rectangle(0, 0, 360, 640);
        public static MainThread MainQueue;
        public static readonly PhoneTicker Ticker = new PhoneTicker();
        public static bool IsIOS;
        static readonly object outputLock = new object();
        static readonly TextWriter screen = new StreamWriter(Console.OpenStandardOutput(), new System.Text.UTF8Encoding(false)) { AutoFlush = true };
        static readonly List<(long due, TimeSpan interval, Func<bool> callback)> timers = new List<(long, TimeSpan, Func<bool>)>();
        static readonly List<object> alerts = new List<object>();
        static readonly List<Task> watched = new List<Task>();
        static Application app;
        static Page shownRoot, shownLeaf;

        static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrWhiteSpace(value) ? fallback : value;
        }

        public static void Say(string line)
        {
            lock (outputLock)
                screen.WriteLine(line);
        }

        public static void Exception(Exception e)
        {
            while ((e is AggregateException || e is TargetInvocationException) && e.InnerException != null)
                e = e.InnerException;
            Say($"! exception: {e.GetType().Name}: {OneLine(e.Message)}");
            Console.Error.WriteLine(e); // the stack, for the log
        }

        public static string OneLine(string s) => s?.Replace("\r", "").Replace("\n", "\\n");

        public static void AddTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (timers)
                timers.Add((Clock.ElapsedMilliseconds + (long)interval.TotalMilliseconds, interval, callback));
        }

        static void RunDueTimers()
        {
            List<(long due, TimeSpan interval, Func<bool> callback)> due;
            lock (timers)
            {
                due = timers.Where(t => t.due <= Clock.ElapsedMilliseconds).ToList();
                timers.RemoveAll(due.Contains);
            }
            foreach (var timer in due)
            {
                bool again = false;
                try { again = timer.callback(); }
                catch (Exception e) { Exception(e); }
                if (again)
                    AddTimer(timer.interval, timer.callback);
            }
        }

        static void Main(string[] args)
        {
            Console.SetOut(Console.Error); // what the app itself writes to the console is its log, not the screen
            string data = Path.GetFullPath(Setting("PHONE_DATA", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".garvania-phone")));
            Directory.CreateDirectory(data);
            // The app's files folder (LocalApplicationData on the phone) lies in the data folder too.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(data, "files")).FullName);
            string www = Directory.CreateDirectory(Path.Combine(data, "www")).FullName;
            string guestServices = Setting("GUESTSERVICES_URL", "http://127.0.0.1:7071/api/GetCustomerInfo?");
            string position = Setting("PHONE_POSITION", null);

            MainQueue = new MainThread();
            SynchronizationContext.SetSynchronizationContext(MainQueue);
            using var http = new HttpWatch();
            new Thread(Watchdog) { IsBackground = true }.Start();

            // The device stand-in.
            DeviceStandIn.DataFolder = data;
            DeviceStandIn.PackageName = Setting("PHONE_PACKAGE", "com.calverix.garvania");
            DeviceStandIn.Platform = DevicePlatform.Create(Setting("PHONE_PLATFORM", "Android"));
            IsIOS = DeviceStandIn.Platform == DevicePlatform.iOS;
            if (position != null)
            {
                var parts = position.Split(',');
                DeviceStandIn.Position = new Location(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
            }
            DeviceStandIn.Request += line => Say("device: " + OneLine(line));

            // Xamarin.Forms without a platform.
            Device.PlatformServices = new PhonePlatform();
            Device.Info = new PhoneScreen();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            DependencyService.RegisterSingleton<IDeserializer>(new PropertiesFile(Path.Combine(data, "properties.xml")));
            // Alerts, action sheets and prompts are only added to a list, where the Xamarin.Forms
            // platforms show a native dialog for each.
            MessagingCenter.Subscribe<Page, AlertArguments>(alerts, "Xamarin.SendAlert", (page, a) => alerts.Add(a));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(alerts, "Xamarin.ShowActionSheet", (page, a) => alerts.Add(a));
            MessagingCenter.Subscribe<Page, PromptArguments>(alerts, "Xamarin.SendPrompt", (page, a) => alerts.Add(a));

            // The head project's part.
            DependencyService.RegisterSingleton<GarvaNia.IBaseUrl>(new BaseUrl("file://" + www + "/"));
            DependencyService.RegisterSingleton<GarvaNia.IWhatsApp>(new WhatsApp());
            DependencyService.RegisterSingleton<GarvaNia.IUpdateNotifications>(new UpdateNotifications());
            GarvaNia.AzureFunction.AZURE_FUNCTION_URL = guestServices;
            GarvaNia.AzureFunction.GARVANIA_FUNCTION_URL = guestServices;
            GarvaNia.AzureStorage.BASICSTORAGECONECTION = Setting("STORAGE_CONNECTION",
                "DefaultEndpointsProtocol=http;AccountName=devstoreaccount1;AccountKey=Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==;BlobEndpoint=http://127.0.0.1:10000/devstoreaccount1;");
            GarvaNia.Storage.UrlBase = Setting("STORAGE_URL", "http://127.0.0.1:10000/devstoreaccount1/");

            try
            {
                app = new GarvaNia.App();
                app.SendStart();
            }
            catch (Exception e)
            {
                Exception(e);
                Say("---");
                Environment.Exit(1);
            }
            Settle(0);
            PrintScreen();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                    continue;
                Say("> " + line);
                if (line == "quit")
                    break;
                try { Command(line); }
                catch (CommandException e) { Say("! " + e.Message); }
                catch (Exception e) { Exception(e); }
                Settle(0);
                PrintScreen();
            }
            app.SendSleep();
            Settle(0);
            Environment.Exit(0);
        }

        /// <summary>A main thread stuck in one piece of work for 60 s is a hang: say so and stop.</summary>
        static void Watchdog()
        {
            while (true)
            {
                Thread.Sleep(1000);
                long since = MainQueue.BusySince;
                if (since != 0 && Clock.ElapsedMilliseconds - since > 60000)
                {
                    Say("! main thread blocked for 60 s");
                    Say("---");
                    Environment.Exit(2);
                }
            }
        }

        /// <summary>
        /// Runs the main thread until the app is idle: nothing queued, no HTTP request or
        /// Task.Delay under way, for a quiet while; timers run only as they fall due meanwhile, animations to their end.
        /// </summary>
        static void Settle(int atLeastMs)
        {
            const int quiet = 200, cap = 20000;
            long start = Clock.ElapsedMilliseconds, lastBusy = start, lastFrame = 0;
            while (Clock.ElapsedMilliseconds - start < cap)
            {
                if (MainQueue.RunOne(10))
                {
                    lastBusy = Clock.ElapsedMilliseconds;
                    continue;
                }
                if (Ticker.On && Clock.ElapsedMilliseconds - lastFrame >= 16)
                {
                    lastFrame = Clock.ElapsedMilliseconds;
                    try { Ticker.Tick(); } catch (Exception e) { Exception(e); }
                }
                RunDueTimers();
                if (Render() || Ticker.On || HttpWatch.Pending > 0 || Delays.Pending() > 0)
                    lastBusy = Clock.ElapsedMilliseconds;
                long now = Clock.ElapsedMilliseconds;
                if (now - lastBusy >= quiet && now - start >= atLeastMs)
                    break;
            }
            foreach (var task in watched.Where(t => t.IsCompleted).ToList())
            {
                watched.Remove(task);
                if (task.IsFaulted)
                    Exception(task.Exception);
            }
        }

        static void Watch(Task task)
        {
            if (task != null)
                watched.Add(task);
        }

        static Page TopRoot()
        {
            var modals = app.NavigationProxy.ModalStack;
            return modals.Count > 0 ? modals[modals.Count - 1] : app.MainPage;
        }

        static Page Leaf(Page page) => page is IPageContainer<Page> container && container.CurrentPage != null ? Leaf(container.CurrentPage) : page;

        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<WebView, WebViewSource> loaded = new System.Runtime.CompilerServices.ConditionalWeakTable<WebView, WebViewSource>();

        /// <summary>
        /// What a renderer does: marks the pages' elements as rendered, lays the top page out on
        /// the screen, sends appearing and disappearing, and loads a WebView's new source. True
        /// when it changed anything.
        /// </summary>
        static bool Render()
        {
            if (app?.MainPage == null)
                return false;
            bool changed = false;
            foreach (var page in new[] { app.MainPage }.Concat(app.NavigationProxy.ModalStack))
                changed |= Enable(page);
            Page root = TopRoot(), leaf = Leaf(root);
            if (root.Bounds != Screen)
                root.Layout(Screen);
            else if (changed)
                root.ForceLayout();
            if (leaf != shownLeaf)
            {
                changed = true;
                if (shownLeaf != null)
                    (shownRoot != root ? shownRoot : shownLeaf).SendDisappearing();
                shownRoot = root;
                shownLeaf = leaf;
                root.SendAppearing();
                leaf.SendAppearing();
            }
            foreach (var web in Visible(root).OfType<WebView>())
            {
                var source = web.Source;
                if (source == null || (loaded.TryGetValue(web, out var seen) && seen == source))
                    continue;
                loaded.AddOrUpdate(web, source);
                changed = true;
                string url = source is UrlWebViewSource u ? u.Url : (source as HtmlWebViewSource)?.BaseUrl ?? "about:blank";
                var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
                // Navigating and then a successful navigation are reported at once and no page is
                // loaded, unlike a native WebView, which sends the navigated event when its load
                // ends and with the load's actual result.
                web.SendNavigating(navigating);
                if (!navigating.Cancel)
                    web.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, WebNavigationResult.Success));
            }
            return changed;
        }

        static bool Enable(Element element)
        {
            bool changed = false;
            if (element is VisualElement visual && !visual.IsPlatformEnabled)
            {
                visual.IsPlatformEnabled = true;
                changed = true;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                changed |= Enable(child);
            return changed;
        }

        /// <summary>A rough native size: text length × font size, a phone's sizes for the rest.</summary>
        public static SizeRequest Measure(VisualElement view, double widthConstraint, double heightConstraint)
        {
            double Fit(double constraint, double fallback) => double.IsInfinity(constraint) || double.IsNaN(constraint) ? fallback : constraint;
            (string text, double fontSize, double padding) = view switch
            {
                Label l => (l.Text ?? l.FormattedText?.ToString() ?? "", l.FontSize, 0.0),
                Button b => (b.Text ?? "", b.FontSize, 16.0),
                Entry e => (string.IsNullOrEmpty(e.Text) ? e.Placeholder ?? " " : e.Text, e.FontSize, 24.0),
                Editor e => (e.Text ?? " ", e.FontSize, 24.0),
                Picker p => (p.SelectedItem?.ToString() ?? p.Title ?? " ", p.FontSize, 24.0),
                DatePicker d => ("00/00/0000", d.FontSize, 24.0),
                TimePicker t => ("00:00", t.FontSize, 24.0),
                _ => (null, 0.0, 0.0),
            };
            if (text == null)
            {
                Size size = view switch
                {
                    Switch _ => new Size(52, 32),
                    ActivityIndicator _ => new Size(48, 48),
                    Image _ or ImageButton _ => new Size(48, 48),
                    _ => new Size(Fit(widthConstraint, Screen.Width), Fit(heightConstraint, 300)),
                };
                return new SizeRequest(size);
            }
            // Width is guessed as 0.55 of the font size per character, where a platform measures
            // text with its native fonts; e.g. 10 characters at size 14 on a Button give 77 + 16 =
            // 93 wide, and in a width of 60 that wraps to ceil(77 / 44) = 2 lines, 2 × 14 × 1.3 +
            // 16 = 52.4 high.
            double width = text.Length * fontSize * 0.55 + padding, lines = 1;
            double maxWidth = Fit(widthConstraint, double.PositiveInfinity);
            if (width > maxWidth && maxWidth > padding)
            {
                lines = Math.Ceiling((width - padding) / (maxWidth - padding));
                width = maxWidth;
            }
            return new SizeRequest(new Size(width, lines * fontSize * 1.3 + padding), new Size(Math.Min(width, fontSize * 2), fontSize * 1.3 + padding));
        }
    }

    sealed class CommandException : Exception
    {
        public CommandException(string message) : base(message) { }
    }

    sealed class BaseUrl : GarvaNia.IBaseUrl
    {
        readonly string url;
        public BaseUrl(string url) => this.url = url;
        public string Get() => url;
    }

    sealed class WhatsApp : GarvaNia.IWhatsApp
    {
        public void SendText(string phoneNumber, string text) => Phone.Say($"whatsapp: {phoneNumber} {Phone.OneLine(text)}");
    }

    sealed class UpdateNotifications : GarvaNia.IUpdateNotifications
    {
        public bool Update(string[] tags)
        {
            Phone.Say("notifications: " + string.Join(",", tags ?? new string[0]));
            return true;
        }
    }
}
