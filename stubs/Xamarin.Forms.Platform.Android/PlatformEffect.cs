// Stand-in for Xamarin.Forms.Platform.Android's PlatformEffect: an effect on Android, given the native view of
// the element it is attached to (Control) and the view that holds it (Container).
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;

namespace Xamarin.Forms.Platform.Android
{
    public abstract class PlatformEffect : PlatformEffect<AViewGroup, AView>
    {
    }
}
