// Stand-in for Mono.Android's Android.App.Notification, NotificationFlags and NotificationDefaults: a notification
// as built (title, text, icon, sound, what tapping it opens) with the flags the app sets on it.
using System;

namespace Android.App
{
    [Flags]
    public enum NotificationFlags
    {
        AutoCancel = 0x10
    }

    [Flags]
    public enum NotificationDefaults
    {
        Sound = 0x1,
        Vibrate = 0x2
    }

    public class Notification : Java.Lang.Object
    {
        public const string CategoryAlarm = "alarm";

        internal Notification()
        {
        }

        public NotificationFlags Flags { get; set; }

        internal string ChannelId { get; set; }

        internal string Title { get; set; }

        internal string Text { get; set; }

        internal string BigText { get; set; }

        internal int SmallIcon { get; set; }

        internal int Defaults { get; set; }

        internal Android.Net.Uri Sound { get; set; }

        internal int Priority { get; set; }

        internal string Category { get; set; }

        internal PendingIntent ContentIntent { get; set; }
    }
}
