// Stand-in for the Android phone itself (no Mono.Android type): the device side of the Mono.Android stand-in that
// the phone's commands use. It moves the device's clock on (alarms due go off), and shows what the app posted to
// the notification shade, toasted, opened in other apps, stored, and whether the keyboard is up. It also holds
// the device's system services and reads the installed app's package name from its AndroidManifest.xml.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android
{
    public static class AndroidDevice
    {
        internal static readonly Android.App.AlarmManager AlarmManager = new Android.App.AlarmManager();
        internal static readonly Android.App.NotificationManager NotificationManager = new Android.App.NotificationManager();
        internal static readonly Android.Views.InputMethods.InputMethodManager InputMethodManager = new Android.Views.InputMethods.InputMethodManager();
        internal static readonly Android.Content.ContentResolver ContentResolver = new Android.Content.ContentResolver();

        static string packageName;

        // "title: text" of each notification posted and not cancelled, in the order posted.
        public static IReadOnlyList<string> Notifications
        {
            get { return NotificationManager.Posted.Select(n => n.Title + ": " + n.Text).ToList(); }
        }

        // What the app handed to other apps (the data address of each activity started), in order.
        public static List<string> Opened { get; } = new List<string>();

        // The text of the toast shown; null when none is shown or it was cancelled.
        public static string Toast { get; internal set; }

        // Whether the on-screen keyboard is up; the keyboard stand-in hides it.
        public static bool KeyboardShown { get; set; }

        // The folder behind Environment.ExternalStorageDirectory (under this machine's temp folder).
        public static string StorageFolder
        {
            get { return Android.OS.Environment.StorageFolder; }
        }

        // Moves SystemClock.ElapsedRealtime on by the given time, delivering each alarm that falls due on the way.
        public static void AdvanceClock(long milliseconds)
        {
            AlarmManager.RunUntil(Android.OS.SystemClock.ElapsedRealtime() + milliseconds);
        }

        // The package attribute of the manifest installed with the app, else the name of the app's assembly.
        internal static string PackageName
        {
            get
            {
                if (packageName == null)
                {
                    var manifest = Path.Combine(System.AppContext.BaseDirectory, "AndroidManifest.xml");
                    packageName = File.Exists(manifest)
                        ? (string)XDocument.Load(manifest).Root.Attribute("package")
                        : Assembly.GetEntryAssembly()?.GetName().Name.ToLowerInvariant();
                }
                return packageName;
            }
        }
    }
}
