// Stand-in for Xamarin.Forms.Platform.Android's platform services (Device.PlatformServices on Android): the
// main thread (BeginInvokeOnMainThread, IsInvokeRequired), timers (Device.StartTimer, which run on the
// device's clock, SystemClock.ElapsedRealtime, and go off when the device's clock passes them), named font
// sizes, the app's assemblies, opening an address in another app, downloads, the app's private storage and the
// size a native view asks for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using SystemClock = Android.OS.SystemClock;

namespace Xamarin.Forms.Platform.Android
{
    internal sealed class AndroidPlatformServices : IPlatformServices
    {
        static readonly HttpClient httpClient = new HttpClient();

        readonly MainLooper looper;
        readonly List<DeviceTimer> timers = new List<DeviceTimer>();

        public AndroidPlatformServices(MainLooper looper)
        {
            this.looper = looper;
        }

        // Told when the app asks to quit.
        public Action Quit { get; set; }

        public AndroidTicker Ticker { get; } = new AndroidTicker();

        public bool IsInvokeRequired
        {
            get { return !looper.IsMainThread; }
        }

        public OSAppTheme RequestedTheme
        {
            // Always Light in this stub, whereas Xamarin.Forms on Android reads the device's
            // night-mode setting and can answer Dark.
            get { return OSAppTheme.Light; }
        }

        public string RuntimePlatform
        {
            get { return Device.Android; }
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            looper.Post(_ => action(), null);
        }

        public Ticker CreateTicker()
        {
            return Ticker;
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            var bytes = MD5.HashData(Encoding.UTF8.GetBytes(input));
            return string.Concat(bytes.Select(b => b.ToString("x2")));
        }

        // The text sizes (in sp) Android gives the named sizes.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                    return 14;
                case NamedSize.Medium:
                    return 17;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Body:
                    return 16;
                case NamedSize.Caption:
                    return 12;
                case NamedSize.Header:
                    return 96;
                case NamedSize.Subtitle:
                    return 16;
                case NamedSize.Title:
                    return 24;
                default:
                    return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            // Every name gives Color.Default here, whereas Xamarin.Forms on Android maps its named
            // platform colours to Android colour resources.
            return Color.Default;
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await httpClient.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync().ConfigureAwait(false) : null;
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new AppStorage();
        }

        // Android hands the address to the app that views it.
        public void OpenUriAction(Uri uri)
        {
            // Nothing is launched in this stub: the address is only added to AndroidDevice.Opened,
            // whereas Xamarin.Forms on Android starts a view intent for it.
            global::Android.AndroidDevice.Opened.Add(uri.OriginalString);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            // Nothing is posted to a looper here, unlike Xamarin.Forms on Android: the timer waits
            // in the list until RunDueTimers is called after the device clock has passed its due
            // time.
            lock (timers)
            {
                timers.Add(new DeviceTimer((long)interval.TotalMilliseconds, SystemClock.ElapsedRealtime() + (long)interval.TotalMilliseconds, callback));
            }
        }

        // The time the next timer goes off, or null when none is set.
        public long? NextTimer
        {
            get
            {
                lock (timers)
                {
                    return timers.Count == 0 ? (long?)null : timers.Min(t => t.Due);
                }
            }
        }

        // Runs each timer due by now on the main thread; one whose callback answers true goes off again after its
        // interval.
        public void RunDueTimers()
        {
            var now = SystemClock.ElapsedRealtime();
            List<DeviceTimer> due;
            lock (timers)
            {
                due = timers.Where(t => t.Due <= now).OrderBy(t => t.Due).ToList();
                timers.RemoveAll(due.Contains);
            }
            foreach (var timer in due)
            {
                if (timer.Callback())
                {
                    lock (timers)
                    {
                        // The next due time counts from the old due time, not from when the
                        // callback ran as with Xamarin.Forms on Android's delayed post; interval
                        // 100, due 1000 and a run at 1250 give due 1100, already past, so the next
                        // RunDueTimers call runs it again.
                        timers.Add(new DeviceTimer(timer.Interval, timer.Due + Math.Max(1, timer.Interval), timer.Callback));
                    }
                }
            }
        }

        public void QuitApplication()
        {
            Quit?.Invoke();
        }

        // A native view's size: text measured at its font size (about half an em a character, wrapped to the
        // width it may take), fields and buttons at Android's touch height, other views at what they request.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            double width;
            double height;
            switch (view)
            {
                case Label label:
                    MeasureText(label.FormattedText?.ToString() ?? label.Text, label.FontSize, widthConstraint, out width, out height);
                    break;
                case Button button:
                    MeasureText(button.Text, button.FontSize, widthConstraint - 32, out width, out height);
                    width += 32;
                    height = Math.Max(height + 16, 48);
                    break;
                case Entry entry:
                    MeasureText(string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.Text, entry.FontSize, widthConstraint, out width, out height);
                    height = Math.Max(height, 48);
                    break;
                case Editor editor:
                    MeasureText(editor.Text, editor.FontSize, widthConstraint, out width, out height);
                    height = Math.Max(height, 48);
                    break;
                case SearchBar searchBar:
                    width = widthConstraint;
                    height = 48;
                    break;
                case Switch _:
                    width = 52;
                    height = 32;
                    break;
                default:
                    width = view.WidthRequest >= 0 ? view.WidthRequest : 40;
                    height = view.HeightRequest >= 0 ? view.HeightRequest : 40;
                    break;
            }
            if (!double.IsInfinity(widthConstraint) && width > widthConstraint)
            {
                width = widthConstraint;
            }
            return new SizeRequest(new Size(Math.Max(0, width), Math.Max(0, height)));
        }

        static void MeasureText(string text, double fontSize, double widthConstraint, out double width, out double height)
        {
            if (fontSize <= 0)
            {
                fontSize = 14;
            }
            var lineHeight = Math.Ceiling(fontSize * 1.3);
            if (string.IsNullOrEmpty(text))
            {
                width = 0;
                height = lineHeight;
                return;
            }
            var lines = text.Split('\n');
            var widest = lines.Max(l => l.Length) * fontSize * 0.5;
            var count = lines.Length;
            if (!double.IsInfinity(widthConstraint) && widthConstraint > 0 && widest > widthConstraint)
            {
                count = lines.Sum(l => Math.Max(1, (int)Math.Ceiling(l.Length * fontSize * 0.5 / widthConstraint)));
                widest = widthConstraint;
            }
            width = Math.Ceiling(widest);
            height = count * lineHeight;
        }

        sealed class DeviceTimer
        {
            public DeviceTimer(long interval, long due, Func<bool> callback)
            {
                Interval = interval;
                Due = due;
                Callback = callback;
            }

            public long Interval { get; }

            public long Due { get; }

            public Func<bool> Callback { get; }
        }

        // The app's private storage (what Android gives an app as its files folder), a folder on this machine.
        sealed class AppStorage : IIsolatedStorageFile
        {
            static readonly string root = Directory.CreateTempSubdirectory("android-app-files-").FullName;

            static string Full(string path)
            {
                return Path.Combine(root, path);
            }

            public Task CreateDirectoryAsync(string path)
            {
                Directory.CreateDirectory(Full(path));
                return Task.CompletedTask;
            }

            public Task<bool> GetDirectoryExistsAsync(string path)
            {
                return Task.FromResult(Directory.Exists(Full(path)));
            }

            public Task<bool> GetFileExistsAsync(string path)
            {
                return Task.FromResult(File.Exists(Full(path)));
            }

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
            {
                return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            }

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
            {
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access));
            }

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
            }
        }
    }
}
