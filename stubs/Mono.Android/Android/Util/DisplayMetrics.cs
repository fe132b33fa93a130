// Stand-in for Mono.Android's Android.Util.DisplayMetrics: the size of the device's screen in pixels and its
// density (pixels per density-independent pixel). The device sets them for the screen it has.
namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; }

        public int HeightPixels { get; set; }

        public float Density { get; set; }
    }
}
