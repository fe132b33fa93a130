// Stand-in for Mono.Android's Android.App.NotificationChannel and NotificationImportance: a channel the app
// registers with the notification manager before posting to it.
namespace Android.App
{
    public enum NotificationImportance
    {
        High = 4
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, Java.Lang.ICharSequence name, NotificationImportance importance)
        {
            Id = id;
            Name = name.ToString();
            Importance = importance;
        }

        internal string Id { get; }

        internal string Name { get; }

        internal NotificationImportance Importance { get; }

        public string Description { get; set; }
    }
}
