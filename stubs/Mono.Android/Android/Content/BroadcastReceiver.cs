// Stand-in for Mono.Android's Android.Content.BroadcastReceiver: the app's receiver that the device creates and
// calls when a broadcast (an alarm going off) names its class.
namespace Android.Content
{
    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }
}
