// Stand-in for Mono.Android's Android.OS.Build and BuildVersionCodes: the device runs Android 9 (API 28), where an
// app without the phone-state permission reads the serial number as "unknown".
namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Kitkat = 19,
        Lollipop = 21,
        M = 23,
        O = 26,
        P = 28
    }

    public class Build : Java.Lang.Object
    {
        public static string Serial
        {
            get { return "unknown"; }
        }

        public class VERSION : Java.Lang.Object
        {
            public static BuildVersionCodes SdkInt
            {
                get { return BuildVersionCodes.P; }
            }
        }
    }
}
