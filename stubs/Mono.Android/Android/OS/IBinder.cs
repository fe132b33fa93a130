// Stand-in for Mono.Android's Android.OS.IBinder: a token for something the device's system holds, such as the
// window a view is attached to (View.WindowToken).
namespace Android.OS
{
    public interface IBinder : Android.Runtime.IJavaObject
    {
    }
}
