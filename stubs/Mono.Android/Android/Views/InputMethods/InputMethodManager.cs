// Stand-in for Mono.Android's Android.Views.InputMethods.InputMethodManager and HideSoftInputFlags: the device's
// on-screen keyboard, which hides when asked for a window (AndroidDevice.KeyboardShown turns false).
using System;

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0
    }

    public class InputMethodManager : Java.Lang.Object
    {
        internal InputMethodManager()
        {
        }

        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags)
        {
            if (windowToken == null)
            {
                return false;
            }
            AndroidDevice.KeyboardShown = false;
            return true;
        }
    }
}
