// Stand-in for Mono.Android's Android.App.PendingIntent and PendingIntentFlags: an intent the app hands to the
// device (its alarm clock, a notification) to be sent later on the app's behalf.
using System;

namespace Android.App
{
    [Flags]
    public enum PendingIntentFlags
    {
        CancelCurrent = 0x10000000,
        UpdateCurrent = 0x8000000
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
        readonly bool broadcast;

        PendingIntent(Android.Content.Context context, int requestCode, Android.Content.Intent intent, bool broadcast)
        {
            Context = context;
            RequestCode = requestCode;
            Intent = intent;
            this.broadcast = broadcast;
        }

        internal Android.Content.Context Context { get; }

        internal int RequestCode { get; }

        internal Android.Content.Intent Intent { get; }

        public static PendingIntent GetBroadcast(Android.Content.Context context, int requestCode, Android.Content.Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent(context, requestCode, intent, true);
        }

        public static PendingIntent GetActivity(Android.Content.Context context, int requestCode, Android.Content.Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent(context, requestCode, intent, false);
        }

        // Two pending intents are the same when they are of one kind, with one request code and equal intents.
        internal bool SameAs(PendingIntent other)
        {
            return other != null && other.broadcast == broadcast && other.RequestCode == RequestCode && other.Intent.FilterEquals(Intent);
        }

        internal void Send()
        {
            if (broadcast)
            {
                var receiver = (Android.Content.BroadcastReceiver)Activator.CreateInstance(Intent.Component);
                receiver.OnReceive(Context, Intent);
            }
            else
            {
                Context.StartActivity(Intent);
            }
        }
    }
}
