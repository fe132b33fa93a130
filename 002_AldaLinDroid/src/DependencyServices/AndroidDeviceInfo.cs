/*
 * Returns a device identifier: the build serial when it looks usable, otherwise the Android ID
 * from secure settings. If that settings lookup throws, a warning is logged and the unusable
 * serial is returned as it was.
 */
using System.Text;
using Android.Content;
using Android.Provider;
using Android.Util;
using AldaLin.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(AldaLin.Droid.DependencyServices.AndroidDeviceInfo))]

namespace AldaLin.Droid.DependencyServices
{
    public class AndroidDeviceInfo : IDeviceInfo
    {
        public string GetDeviceIdentifier()
        {
            string id = Android.OS.Build.Serial;

            // try to grab a hardware identifier
            if (string.IsNullOrWhiteSpace(id) || id == "unknown" || id == "0")
            {
                try
                {
                    var context = Android.App.Application.Context;
                    id = Android.Provider.Settings.Secure.GetString(context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                }
                catch(Settings.SettingNotFoundException ex)
                {
                    Log.Warn("DeviceInfo", "Unable to get id: " + ex.ToString());
                }
            }


            return id;
        }

    }
}
