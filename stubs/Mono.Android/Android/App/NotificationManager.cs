// Stand-in for Mono.Android's Android.App.NotificationManager: the device's notification shade. It keeps the
// channels the app creates and each notification posted (one per id, a repost replaces it) until cancelled.
using System.Collections.Generic;
using System.Linq;

namespace Android.App
{
    public class NotificationManager : Java.Lang.Object
    {
        readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();
        readonly List<KeyValuePair<int, Notification>> posted = new List<KeyValuePair<int, Notification>>();

        internal NotificationManager()
        {
        }

        // What the shade shows, in the order posted.
        internal IReadOnlyList<Notification> Posted
        {
            get
            {
                lock (posted)
                {
                    return posted.Select(p => p.Value).ToList();
                }
            }
        }

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (channels)
            {
                channels[channel.Id] = channel;
            }
        }

        public void Notify(int id, Notification notification)
        {
            lock (posted)
            {
                posted.RemoveAll(p => p.Key == id);
                posted.Add(new KeyValuePair<int, Notification>(id, notification));
            }
        }

        public void Cancel(int id)
        {
            lock (posted)
            {
                posted.RemoveAll(p => p.Key == id);
            }
        }

        public void CancelAll()
        {
            lock (posted)
            {
                posted.Clear();
            }
        }
    }
}
