// Stand-in for the Android support library's Android.Support.V4.App.NotificationCompat: the builder that puts a
// notification together (title, text, icon, sound, style, priority) and the big-text style.
namespace Android.Support.V4.App
{
    public class NotificationCompat : Java.Lang.Object
    {
        public const int PriorityHigh = 1;

        public class Builder : Java.Lang.Object
        {
            readonly Android.App.Notification notification = new Android.App.Notification();

            public Builder(Android.Content.Context context, string channelId)
            {
                notification.ChannelId = channelId;
            }

            public Builder SetContentIntent(Android.App.PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            public Builder SetSmallIcon(int icon)
            {
                notification.SmallIcon = icon;
                return this;
            }

            public Builder SetDefaults(int defaults)
            {
                notification.Defaults = defaults;
                return this;
            }

            public Builder SetSound(Android.Net.Uri sound)
            {
                notification.Sound = sound;
                return this;
            }

            public Builder SetStyle(Style style)
            {
                // Keeps only the text of a big-text style; any other style, or null, leaves no big
                // text, whereas the support library keeps whatever style it is given.
                var bigTextStyle = style as BigTextStyle;
                notification.BigText = bigTextStyle?.Text;
                return this;
            }

            public Builder SetPriority(int priority)
            {
                notification.Priority = priority;
                return this;
            }

            public Builder SetCategory(string category)
            {
                notification.Category = category;
                return this;
            }

            /// <summary>
            /// Returns the one notification this builder fills, so setters called after Build still
            /// change it; the support library builds a new notification on each call.
            /// </summary>
            public Android.App.Notification Build()
            {
                return notification;
            }
        }

        public abstract class Style : Java.Lang.Object
        {
        }

        public class BigTextStyle : Style
        {
            internal string Text { get; private set; }

            public BigTextStyle BigText(string text)
            {
                Text = text;
                return this;
            }
        }
    }
}
