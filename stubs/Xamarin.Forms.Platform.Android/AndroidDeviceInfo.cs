// Stand-in for Xamarin.Forms.Platform.Android's device info (Device.Info on Android): the screen's size in
// pixels and in density-independent units, and its density, read from the display metrics of the context.
using Android.Content;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal sealed class AndroidDeviceInfo : DeviceInfo
    {
        readonly Context context;

        public AndroidDeviceInfo(Context context)
        {
            this.context = context;
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize
        {
            get
            {
                var metrics = context.Resources.DisplayMetrics;
                return new Size(metrics.WidthPixels, metrics.HeightPixels);
            }
        }

        public override Size ScaledScreenSize
        {
            get
            {
                var metrics = context.Resources.DisplayMetrics;
                return new Size(metrics.WidthPixels / metrics.Density, metrics.HeightPixels / metrics.Density);
            }
        }

        public override double ScalingFactor
        {
            get { return context.Resources.DisplayMetrics.Density; }
        }
    }
}
