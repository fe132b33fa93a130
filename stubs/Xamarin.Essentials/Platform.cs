// Stand-in for the Xamarin.Essentials package (its netstandard build only throws): Platform, which the
// Android activity initialises, and which records in Opened what Launcher and Browser hand to other
// apps on the phone.
using System;
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        // URI schemes that apps on the phone open: the browser, maps, mail and the dialer.
        static readonly HashSet<string> schemes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "http", "https", "geo", "mailto", "tel"
        };

        static object activity;

        // Device side: the URIs handed to other apps, in order.
        public static List<string> Opened { get; } = new List<string>();

        // The activity and its saved state (Android types, which this assembly cannot see).
        public static void Init(object activity, object bundle)
        {
            Platform.activity = activity;
        }

        internal static bool CanOpen(string scheme)
        {
            return schemes.Contains(scheme);
        }

        internal static void Open(string uri)
        {
            lock (Opened)
            {
                Opened.Add(uri);
            }
        }
    }
}
