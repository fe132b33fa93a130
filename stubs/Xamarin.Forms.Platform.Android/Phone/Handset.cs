// Stand-in for the Android phone (no Xamarin.Forms.Platform.Android type): its launcher, touch screen, keyboard,
// back key, camera, gallery, permission prompts, network and clock. Launch starts the app's process and activity
// as the launcher does; Run takes one of the device's commands (screen, tap, type, enter, back, menu, restart,
// toggle, scroll, scan, pick, permission, navigate, offline, online, clock, notifications, opened) and answers
// what it prints once the app has finished reacting: the main thread has nothing left to run, no async void
// handler is still running (unless it waits for the user's answer to a dialog) and no HTTP request is on its way.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content.Res;
using Android.Widget;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ZXing;
using ZXing.Net.Mobile.Forms;
using AListView = Xamarin.Forms.ListView;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace Phone
{
    public sealed class Handset : IDisposable
    {
        static readonly TimeSpan ReactionTimeout = TimeSpan.FromSeconds(60);

        readonly MainLooper looper = MainLooper.Main;
        Type activityType;
        string crash;

        // A phone with a 1080 x 1920 screen at 420 dpi (2.625 pixels a density-independent pixel).
        public Handset() : this(1080, 1920, 2.625f)
        {
        }

        public Handset(int widthPixels, int heightPixels, float density)
        {
            var metrics = Resources.System.DisplayMetrics;
            metrics.WidthPixels = widthPixels;
            metrics.HeightPixels = heightPixels;
            metrics.Density = density;
            NetworkActivity.Watch();
            looper.Crashed = OnCrash;
        }

        // The activity on screen; null when the app is not running.
        public Activity Activity { get; private set; }

        PlatformRenderer Renderer
        {
            get { return (Activity as FormsAppCompatActivity)?.Renderer; }
        }

        // Starts the app as the launcher does: its process (the Application), then the activity, which gets
        // OnCreate and OnStart on the main thread.
        public TActivity Launch<TActivity>() where TActivity : Activity, new()
        {
            activityType = typeof(TActivity);
            looper.ForgetOperations();
            return (TActivity)Start();
        }

        Activity Start()
        {
            crash = null;
            Activity activity = null;
            Invoke(() =>
            {
                new Android.App.Application().OnCreate();
                activity = (Activity)Activator.CreateInstance(activityType);
                Activity = activity;
                activity.PerformCreate(null);
                activity.PerformStart();
            });
            WaitUntilIdle();
            return activity;
        }

        public string Run(string command)
        {
            command = (command ?? "").Trim();
            var space = command.IndexOf(' ');
            var verb = space < 0 ? command : command.Substring(0, space);
            var rest = space < 0 ? "" : command.Substring(space + 1).Trim();
            if (verb == "restart")
            {
                return Restart();
            }
            if (Activity == null)
            {
                return crash ?? "The app is not running (restart starts it).";
            }
            string output;
            switch (verb)
            {
                case "screen":
                    output = Invoke(() => new Screen(Renderer).Print());
                    break;
                case "tap":
                    output = Act(() => Tap(rest));
                    break;
                case "type":
                    output = Act(() => Type(rest));
                    break;
                case "enter":
                    output = Act(Enter);
                    break;
                case "back":
                    output = Act(Back);
                    break;
                case "menu":
                    output = Act(Menu);
                    break;
                case "toggle":
                    output = Act(() => Toggle(rest));
                    break;
                case "scroll":
                    output = Act(() => Scroll(rest));
                    break;
                case "scan":
                    output = Scan(rest);
                    break;
                case "pick":
                    Plugin.Media.CrossMedia.Picture = rest.Length == 0 ? null : Path.GetFullPath(rest);
                    output = "";
                    break;
                case "permission":
                    output = Permission(rest);
                    break;
                case "navigate":
                    output = Act(() => Navigate(rest));
                    break;
                case "offline":
                    output = Act(() => SetNetworkAccess(NetworkAccess.None));
                    break;
                case "online":
                    output = Act(() => SetNetworkAccess(NetworkAccess.Internet));
                    break;
                case "clock":
                    output = Clock(rest);
                    break;
                case "notifications":
                    output = List(Android.AndroidDevice.Notifications);
                    break;
                case "opened":
                    output = List(Android.AndroidDevice.Opened.Concat(Xamarin.Essentials.Platform.Opened).ToList());
                    break;
                default:
                    output = "Unknown command: " + command;
                    break;
            }
            if (crash != null)
            {
                output = (output.Length > 0 ? output + Environment.NewLine : "") + crash;
            }
            else if (Activity != null && Activity.IsFinishing)
            {
                Activity = null;
                output = (output.Length > 0 ? output + Environment.NewLine : "") + "The app closed.";
            }
            return output;
        }

        // The app is closed and started again from the launcher.
        string Restart()
        {
            if (activityType == null)
            {
                return "No app was launched.";
            }
            if (Activity != null)
            {
                Invoke(() => Activity.Finish());
                Activity = null;
            }
            Android.AndroidDevice.KeyboardShown = false;
            Start();
            return crash ?? "";
        }

        string Act(Func<string> action)
        {
            var output = Invoke(action);
            WaitUntilIdle();
            return output ?? "";
        }

        string Tap(string target)
        {
            var renderer = Renderer;
            var dialog = renderer.Dialogs.LastOrDefault();
            if (dialog != null)
            {
                var button = dialog.Buttons.FirstOrDefault(b => b == target) ?? dialog.Buttons.FirstOrDefault(b => string.Equals(b, target, StringComparison.OrdinalIgnoreCase));
                if (button == null)
                {
                    return "\"" + target + "\" is not a button of the " + dialog.Kind.ToLowerInvariant() + " shown.";
                }
                renderer.Dismiss(dialog, button);
                return "";
            }
            var screen = new Screen(renderer);
            if (renderer.PresentedFlyoutPage == null)
            {
                var toolbarItem = Screen.ToolbarItems(renderer.CurrentPage).FirstOrDefault(t => t.Text == target || Screen.NameOf(t) == target || IsIcon(Screen.ToolbarName(t), target));
                if (toolbarItem != null)
                {
                    ((IMenuItemController)toolbarItem).Activate();
                    return "";
                }
                // The navigation bar's up arrow ("Navigate up" to Android) pops the page, as AppCompat's toolbar does.
                if (target == "Navigate up" && renderer.CurrentPage?.Parent is NavigationPage navigationPage && navigationPage.StackDepth > 1)
                {
                    navigationPage.PopAsync();
                    return "";
                }
            }
            var element = screen.Find(target, e => !(e is Page));
            if (element == null)
            {
                return "Nothing named \"" + target + "\" on screen.";
            }
            if (element is Button button2)
            {
                if (!button2.IsEnabled)
                {
                    return "[" + target + "] is disabled.";
                }
                var controller = (IButtonController)button2;
                controller.SendPressed();
                controller.SendReleased();
                controller.SendClicked();
                return "";
            }
            // The touch goes to the innermost view with a tap gesture, else to the row of a list it is in.
            Element child = null;
            for (var current = element; current != null && !(current is Page); child = current, current = current.Parent)
            {
                if (current is View view && view.IsEnabled)
                {
                    var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().Where(t => t.NumberOfTapsRequired <= 1).ToList();
                    if (taps.Count > 0)
                    {
                        foreach (var tap in taps)
                        {
                            tap.SendTapped(view);
                        }
                        return "";
                    }
                }
                if (current is Label label && label.FormattedText != null)
                {
                    var span = label.FormattedText.Spans.FirstOrDefault(s => s.Text == target && s.GestureRecognizers.OfType<TapGestureRecognizer>().Any());
                    if (span != null)
                    {
                        foreach (var tap in span.GestureRecognizers.OfType<TapGestureRecognizer>())
                        {
                            tap.SendTapped(label);
                        }
                        return "";
                    }
                }
                if (current is AListView || current is ItemsView)
                {
                    var root = current is AListView ? element.AncestorOrSelf<Cell>() : child;
                    var row = renderer.Rows(current).FirstOrDefault(r => r.Root == root && r.Index >= 0);
                    if (row != null)
                    {
                        TapRow(row);
                        return "";
                    }
                }
            }
            // Nothing at the element takes the tap itself: the finger touches what lies on top at its place.
            var hit = screen.HitTest(element);
            if (hit != null)
            {
                foreach (var tap in hit.GestureRecognizers.OfType<TapGestureRecognizer>().Where(t => t.NumberOfTapsRequired <= 1))
                {
                    tap.SendTapped(hit);
                }
                return "";
            }
            return "Nothing happens on tapping \"" + target + "\".";
        }

        // A toolbar icon is named by its file, with or without the extension, in any case.
        static bool IsIcon(string icon, string target)
        {
            return string.Equals(icon, target, StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileNameWithoutExtension(icon), target, StringComparison.OrdinalIgnoreCase);
        }

        static void TapRow(ListRow row)
        {
            switch (row.List)
            {
                case AListView listView:
                    if (listView.IsGroupingEnabled)
                    {
                        listView.NotifyRowTapped(row.Group, row.Index, (Cell)row.Root);
                    }
                    else
                    {
                        listView.NotifyRowTapped(row.Index, (Cell)row.Root);
                    }
                    break;
                case SelectableItemsView selectable:
                    if (selectable.SelectionMode == SelectionMode.Single)
                    {
                        selectable.SelectedItem = row.Item;
                    }
                    else if (selectable.SelectionMode == SelectionMode.Multiple)
                    {
                        var selection = selectable.SelectedItems.ToList();
                        if (!selection.Remove(row.Item))
                        {
                            selection.Add(row.Item);
                        }
                        selectable.UpdateSelectedItems(selection);
                    }
                    break;
            }
        }

        // type <entry> <text>: the entry named by x:Name or placeholder gets the focus (the keyboard comes up)
        // and the text.
        string Type(string arguments)
        {
            var words = arguments.Split(' ');
            var screen = new Screen(Renderer);
            for (var count = words.Length; count >= 1; count--)
            {
                var name = string.Join(" ", words.Take(count));
                var field = screen.Find(name, e => e is Entry || e is Editor || e is SearchBar) as InputView;
                if (field == null)
                {
                    continue;
                }
                var text = string.Join(" ", words.Skip(count));
                if (!field.IsEnabled || field.IsReadOnly)
                {
                    return "\"" + name + "\" cannot be typed into.";
                }
                field.Focus();
                Android.AndroidDevice.KeyboardShown = true;
                var renderer = field is Entry entry ? Renderer.GetRenderer(entry) : null;
                if (renderer != null)
                {
                    // The whole text arrives in one assignment, so the entry sees a single text
                    // change with the full string, whereas the Android keyboard changes the text
                    // piece by piece as keys are pressed.
                    renderer.Control.Text = text;
                }
                else
                {
                    field.SetValueFromRenderer(InputView.TextProperty, text);
                }
                return "";
            }
            return "No field named \"" + arguments + "\" on screen.";
        }

        // The keyboard's action key, on the text field that has the focus.
        string Enter()
        {
            if (!(Activity.CurrentFocus is TextView field))
            {
                return "No field has the focus.";
            }
            field.OnEditorAction(field.ImeOptions);
            return "";
        }

        // The back key: with the keyboard up it only hides the keyboard, as on Android.
        string Back()
        {
            if (Android.AndroidDevice.KeyboardShown)
            {
                Android.AndroidDevice.KeyboardShown = false;
                return "";
            }
            Activity.OnBackPressed();
            return "";
        }

        // Opens the flyout (the menu) of the flyout page shown.
        string Menu()
        {
            var flyoutPage = Renderer.ShownPages.OfType<FlyoutPage>().LastOrDefault();
            if (flyoutPage == null)
            {
                return "No menu on this page.";
            }
            flyoutPage.IsPresented = true;
            return "";
        }

        string Toggle(string name)
        {
            var element = new Screen(Renderer).Find(name, e => e is Switch || e is CheckBox);
            switch (element)
            {
                case Switch toggle when toggle.IsEnabled:
                    toggle.SetValueFromRenderer(Switch.IsToggledProperty, !toggle.IsToggled);
                    return "";
                case CheckBox checkBox when checkBox.IsEnabled:
                    checkBox.SetValueFromRenderer(CheckBox.IsCheckedProperty, !checkBox.IsChecked);
                    return "";
                case null:
                    return "No switch named \"" + name + "\" on screen.";
                default:
                    return "\"" + name + "\" is disabled.";
            }
        }

        // scroll <x:Name> <offset>: the scroll view or list is scrolled to the vertical offset; a collection view
        // that comes within its RemainingItemsThreshold of its last item asks for more.
        string Scroll(string arguments)
        {
            var space = arguments.LastIndexOf(' ');
            double offset;
            if (space < 0 || !double.TryParse(arguments.Substring(space + 1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out offset))
            {
                return "Usage: scroll <x:Name> <offset>";
            }
            var name = arguments.Substring(0, space).Trim();
            var element = new Screen(Renderer).Find(name, e => e is ScrollView || e is AListView || e is ItemsView);
            switch (element)
            {
                case ScrollView scrollView:
                    ((IScrollViewController)scrollView).SetScrolledPosition(scrollView.ScrollX, offset);
                    return "";
                case AListView listView:
                    // Only the list's Scrolled event is raised, with a horizontal offset of 0 and
                    // the given vertical offset.
                    listView.SendScrolled(new ScrolledEventArgs(0, offset));
                    return "";
                case ItemsView itemsView:
                    ScrollItems(itemsView, offset);
                    return "";
                default:
                    return "Nothing to scroll named \"" + name + "\" on screen.";
            }
        }

        void ScrollItems(ItemsView itemsView, double offset)
        {
            var rows = Renderer.Rows(itemsView).Where(r => r.Index >= 0).ToList();
            var width = itemsView.Width > 0 ? itemsView.Width : Device.Info.ScaledScreenSize.Width;
            var height = itemsView.Height > 0 ? itemsView.Height : Device.Info.ScaledScreenSize.Height;
            int first = -1, last = -1;
            double top = 0;
            // Rows are stacked one under another at the view's full width. A collection view with
            // a grid layout, which on Android puts several items side by side, therefore gets
            // other visible indexes here. For example, with rows 100 high, an offset of 250 and a
            // view 400 high, first is 2 (its bottom at 300 passes 250) and last is 6 (its top at
            // 600 is under 650). The center item is then (2 + 6) / 2 = 4.
            for (var i = 0; i < rows.Count; i++)
            {
                var rowHeight = Math.Max(1, ((View)rows[i].Root).Measure(width, double.PositiveInfinity).Request.Height);
                if (top + rowHeight > offset && first < 0)
                {
                    first = i;
                }
                if (top < offset + height)
                {
                    last = i;
                }
                top += rowHeight;
            }
            first = Math.Max(first, 0);
            itemsView.SendScrolled(new ItemsViewScrolledEventArgs
            {
                VerticalOffset = offset,
                VerticalDelta = offset,
                FirstVisibleItemIndex = first,
                CenterItemIndex = (first + last) / 2,
                LastVisibleItemIndex = last
            });
            if (itemsView.RemainingItemsThreshold >= 0 && rows.Count > 0 && last >= rows.Count - 1 - itemsView.RemainingItemsThreshold)
            {
                itemsView.SendRemainingItemsThresholdReached();
            }
        }

        // scan <FORMAT> <text>: the camera reads the barcode; the scanner view on screen gets it on the camera's
        // thread, as ZXing reports it.
        string Scan(string arguments)
        {
            var space = arguments.IndexOf(' ');
            BarcodeFormat format;
            if (space < 0 || !Enum.TryParse(arguments.Substring(0, space), true, out format))
            {
                return "Usage: scan <FORMAT> <text>, FORMAT one of " + string.Join(", ", Enum.GetNames(typeof(BarcodeFormat)));
            }
            var text = arguments.Substring(space + 1);
            var scanner = Invoke(() => new Screen(Renderer).Touchable().OfType<ZXingScannerView>().FirstOrDefault());
            if (scanner == null)
            {
                return "No camera view on screen.";
            }
            var result = new Result(text, Encoding.UTF8.GetBytes(text), new ResultPoint[0], format);
            Task.Run(() => scanner.RaiseScanResult(result)).Wait();
            WaitUntilIdle();
            return "";
        }

        // permission <name> granted|denied: what the user answers (and the settings say) for the permission.
        string Permission(string arguments)
        {
            var words = arguments.Split(' ');
            PermissionStatus status;
            if (words.Length != 2 || (words[1] != "granted" && words[1] != "denied") || !Enum.TryParse(words[1], true, out status))
            {
                return "Usage: permission <name> granted|denied";
            }
            Xamarin.Essentials.Permissions.SetStatus(words[0].ToLowerInvariant(), status);
            return "";
        }

        // navigate <url>: the web view on screen is sent to the address (a link or a redirect): it asks the app
        // first (Navigating, which may cancel), then loads it (Navigated).
        string Navigate(string url)
        {
            var webView = new Screen(Renderer).Touchable().OfType<WebView>().FirstOrDefault();
            if (webView == null)
            {
                return "No web view on screen.";
            }
            var controller = (IWebViewController)webView;
            var source = new UrlWebViewSource { Url = url };
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
            controller.SendNavigating(navigating);
            if (navigating.Cancel)
            {
                return "";
            }
            webView.SetValueFromRenderer(WebView.SourceProperty, source);
            // Navigated always reports Success here, even offline or for an address that cannot be
            // reached, where an Android web view reports a failure.
            controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, WebNavigationResult.Success));
            return "";
        }

        static string SetNetworkAccess(NetworkAccess access)
        {
            Connectivity.SetNetworkAccess(access);
            return "";
        }

        // clock <+seconds>: the device's clock moves on; each timer and alarm due on the way goes off in time
        // order, and the app reacts to it before the clock moves further.
        string Clock(string arguments)
        {
            double seconds;
            if (!double.TryParse(arguments.TrimStart('+'), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0)
            {
                return "Usage: clock +<seconds>";
            }
            var end = Android.OS.SystemClock.ElapsedRealtime() + (long)(seconds * 1000);
            while (Activity != null)
            {
                var next = Forms.PlatformServices.NextTimer;
                var now = Android.OS.SystemClock.ElapsedRealtime();
                var to = next.HasValue && next.Value <= end ? Math.Max(next.Value, now) : end;
                Invoke(() =>
                {
                    Android.AndroidDevice.AdvanceClock(to - now);
                    Forms.PlatformServices.RunDueTimers();
                });
                // A timer that only changed what is shown leaves nothing to wait for.
                if (!looper.IsEmpty || looper.Operations > 0 || NetworkActivity.InFlight > 0 || Forms.PlatformServices.Ticker.Running)
                {
                    WaitUntilIdle();
                }
                if (to >= end)
                {
                    break;
                }
            }
            return crash ?? "";
        }

        static string List(IReadOnlyList<string> lines)
        {
            return lines.Count == 0 ? "(none)" : string.Join(Environment.NewLine, lines);
        }

        // Runs the function on the main thread and waits for it.
        T Invoke<T>(Func<T> function)
        {
            var result = default(T);
            Invoke(() => { result = function(); });
            return result;
        }

        void Invoke(Action action)
        {
            using (var done = new ManualResetEventSlim())
            {
                looper.Post(_ =>
                {
                    try
                    {
                        action();
                    }
                    finally
                    {
                        done.Set();
                    }
                }, null);
                done.Wait();
            }
        }

        // Waits until the app has finished reacting. Animations get frames meanwhile (ten seconds' worth at most,
        // so one that repeats for ever does not hold the device).
        void WaitUntilIdle()
        {
            var clock = Stopwatch.StartNew();
            var quiet = Stopwatch.StartNew();
            long seen = -1;
            var frames = 0;
            var looked = false;
            while (clock.Elapsed < ReactionTimeout)
            {
                var activity = looper.Processed + NetworkActivity.Changes;
                if (activity != seen || !looper.IsEmpty || NetworkActivity.InFlight > 0)
                {
                    seen = activity;
                    quiet.Restart();
                    Thread.Sleep(1);
                    continue;
                }
                var ticker = Forms.PlatformServices?.Ticker;
                if (ticker != null && ticker.Running && frames < 200)
                {
                    frames++;
                    looper.Post(_ => ticker.Tick(50), null);
                    continue;
                }
                var renderer = Renderer;
                var settled = looper.Operations <= 0 || (renderer != null && renderer.Dialogs.Count > 0);
                if (quiet.ElapsedMilliseconds >= (settled ? 50 : 2000))
                {
                    if (looked)
                    {
                        return;
                    }
                    // One more look at the screen, for what changed off the main thread.
                    looked = true;
                    looper.Post(_ => { }, null);
                    continue;
                }
                Thread.Sleep(1);
            }
        }

        void OnCrash(Exception exception)
        {
            if (exception is System.Reflection.TargetInvocationException && exception.InnerException != null)
            {
                exception = exception.InnerException;
            }
            crash = "The app crashed: " + exception.GetType().FullName + ": " + exception.Message + Environment.NewLine + exception.StackTrace;
            Renderer?.Stop();
            looper.AfterEach = null;
            Activity = null;
        }

        public void Dispose()
        {
            if (Activity != null)
            {
                Invoke(() => Activity?.Finish());
                Activity = null;
            }
        }
    }

    internal static class ElementExtensions
    {
        public static T AncestorOrSelf<T>(this Element element) where T : Element
        {
            for (var current = element; current != null; current = current.Parent)
            {
                if (current is T found)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
