// Stand-in for Mono.Android's Android.Provider.Settings: the device's secure settings table (its Android id, a
// 64-bit number in hex drawn from this machine's name) and the app-details settings screen's action.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Android.Provider
{
    public class Settings : Java.Lang.Object
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";

        public class Secure : Java.Lang.Object
        {
            public const string AndroidId = "android_id";

            static readonly Dictionary<string, string> table = new Dictionary<string, string>
            {
                { AndroidId, Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(System.Environment.MachineName)), 0, 8).ToLowerInvariant() }
            };

            public static string GetString(Android.Content.ContentResolver resolver, string name)
            {
                string value;
                return table.TryGetValue(name, out value) ? value : null;
            }
        }

        public class SettingNotFoundException : Exception
        {
            public SettingNotFoundException(string msg) : base(msg)
            {
            }
        }
    }
}
