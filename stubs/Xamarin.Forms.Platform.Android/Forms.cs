// Stand-in for Xamarin.Forms.Platform.Android's Xamarin.Forms.Forms: Init registers the Android platform with
// Xamarin.Forms (Device.PlatformServices on the device's main thread, Device.Info from the activity's display
// metrics, a phone's idiom, the system styles, and the renderers, effects and dependency services that the
// loaded assemblies export); Context is the activity it was given.
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static Context Context { get; private set; }

        internal static AndroidPlatformServices PlatformServices { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Device.SetIdiom(TargetIdiom.Phone);
            PlatformServices = new AndroidPlatformServices(MainLooper.Main);
            Device.PlatformServices = PlatformServices;
            Device.Info = new AndroidDeviceInfo(activity);
            if (!IsInitialized)
            {
                DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
                Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            }
            IsInitialized = true;
        }
    }
}
