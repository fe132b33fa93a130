// Stand-in for Mono.Android's Android.Content.Res.Resources: the device's resources as an app sees them; here
// the display metrics of its screen (Resources.System is the device's own, which every context reads).
using Android.Util;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        Resources()
        {
        }

        public static Resources System { get; } = new Resources();

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
    }
}
