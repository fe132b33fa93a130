/*
 * Schedules local notifications with the Android alarm service and shows each one when its alarm
 * fires. ScheduleNotification makes sure the channel exists, numbers the request, and sets a
 * broadcast alarm whose intent carries the title, message and number as extras. AlarmReceiver
 * later reads those extras, builds a high-priority notification on the same channel id, posts it
 * under that number and lets a tap open MainActivity. StopNotification walks every number issued
 * so far to cancel pending alarms, then clears shown notifications. ReceiveNotification just
 * raises NotificationReceived with the title and message passed to it.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using AldaLin.Interfaces;
using AldaLin.Utility;
using System;

[assembly: Xamarin.Forms.Dependency(typeof(AldaLin.Droid.DependencyServices.AndroidNotificationManager))]

namespace AldaLin.Droid.DependencyServices
{
    public class AndroidNotificationManager : INotificationManager
    {
        /// <summary>
        /// Shared by the channel created here and the builder in AlarmReceiver, so on Android O and
        /// later the notifications go to the channel this class registers.
        /// </summary>
        const string channelId = "default";
        const string channelName = "Default";
        const string channelDescription = "The default channel for notifications.";
        const int pendingIntentId = 0;
        
        /// <summary>
        /// Extra keys written by ScheduleNotification and read back in AlarmReceiver; the request
        /// number travels as a string.
        /// </summary>
        public const string TitleKey = "title";
        public const string MessageKey = "message";
        public const string RequestKey = "Requestcode";
        bool channelInitialized = false;
        NotificationManager manager;
        PendingIntent pendingIntent;
        AlarmManager alarmManager = null;
        Intent alarmIntent = null;

        /// <summary>
        /// Last request number handed out; starting at -1 makes the first one 0, then 1, 2 and so
        /// on, which is the range StopNotification loops over.
        /// </summary>
        int messageId=-1;
        public event EventHandler NotificationReceived;

        public void Initialize()
        {
            CreateNotificationChannel();
        }

        public int ScheduleNotification(string title, string message, double time)
        {
            if (!channelInitialized)
            {
                CreateNotificationChannel();
            }
            // The number is also the PendingIntent request code, so each alarm gets its own
            // PendingIntent instead of UpdateCurrent replacing the extras of an earlier one.
            messageId++;
            
             alarmIntent = new Intent(Android.App.Application.Context, typeof(AlarmReceiver));
        alarmIntent.PutExtra(TitleKey, title);
        alarmIntent.PutExtra(MessageKey, message);
        alarmIntent.PutExtra(RequestKey, messageId.ToString());

        pendingIntent = PendingIntent.GetBroadcast(Android.App.Application.Context, messageId, alarmIntent, PendingIntentFlags.UpdateCurrent);
            alarmManager = Android.App.Application.Context.GetSystemService(Context.AlarmService).JavaCast<AlarmManager>();
            // On M and later SetExactAndAllowWhileIdle lets the alarm fire during Doze; from
            // KitKat until M SetExact is needed because Set is inexact there; older versions use
            // Set, which is still exact.
            if (Android.OS.Build.VERSION.SdkInt < Android.OS.BuildVersionCodes.M)
            {
                if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Kitkat)
                {
                    alarmManager.SetExact(AlarmType.ElapsedRealtime, Android.OS.SystemClock.ElapsedRealtime() + (long)time * 1000, pendingIntent);
                }
                else
                {
                    alarmManager.Set(AlarmType.ElapsedRealtime, Android.OS.SystemClock.ElapsedRealtime() + (long)time * 1000, pendingIntent);
                }
            }
            else
            {
                // Elapsed time since boot ignores wall-clock changes. The cast applies before the
                // multiply: a time of 90 adds 90000 ms, and a time of 2.7 adds 2000 ms.
                alarmManager.SetExactAndAllowWhileIdle(AlarmType.ElapsedRealtime, Android.OS.SystemClock.ElapsedRealtime() + (long)time * 1000, pendingIntent);
            }
            return messageId;
        }

        public void ReceiveNotification(string title, string message)
        {
            var args = new NotificationEventArgs()
            {
                Title = title,
                Message = message,
            };
            // Handlers receive a null sender.
            NotificationReceived?.Invoke(null, args);
        }

        /// <summary>
        /// The manager is fetched and the high-importance channel registered only on the first
        /// call; later calls just set the flag, which is also set below O, where no channel is
        /// created.
        /// </summary>
        void CreateNotificationChannel()
        {
            if (manager == null)
            {
                manager = (NotificationManager)Android.App.Application.Context.GetSystemService(Android.App.Application.NotificationService);
                if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.O)
                {
                    var channelNameJava = new Java.Lang.String(channelName);
                    var channel = new NotificationChannel(channelId, channelNameJava, Android.App.NotificationImportance.High)
                    {
                        Description = channelDescription
                    };
                    manager.CreateNotificationChannel(channel);
                }
            }

            channelInitialized = true;
        }

        public void StopNotification()
        {
            // With messageId at -1 the loop body never runs. Each code gets a PendingIntent built
            // from the last alarmIntent; extras play no part in matching, so it stands for the
            // alarm set with that code.
            for (int i = 0; i <= messageId; i++)
            {
                var intent = PendingIntent.GetBroadcast(Android.App.Application.Context, i, alarmIntent, PendingIntentFlags.CancelCurrent);
                if (intent != null)
                {
                    alarmManager.Cancel(intent);
                }
            }
            if (manager != null)
            {
                manager.CancelAll();
            }
        }

        [BroadcastReceiver()]
        public class AlarmReceiver : BroadcastReceiver
        {
            public override void OnReceive(Context context, Intent intent)
            {
                string message = intent.GetStringExtra(MessageKey);
                string title = intent.GetStringExtra(TitleKey);
                // A missing extra reads as null, which Convert.ToInt32 turns into 0.
                int customId = Convert.ToInt32(intent.GetStringExtra(RequestKey));
                Intent resultIntent = new Intent(context, typeof(MainActivity));
                resultIntent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
                resultIntent.PutExtra(TitleKey, title);
                resultIntent.PutExtra(MessageKey, message);

                // Using the request number as the request code keeps each notification's tap
                // intent apart from the others.
                PendingIntent resultPendingIntent = PendingIntent.GetActivity(context, customId, resultIntent, PendingIntentFlags.CancelCurrent);

                Android.Net.Uri alarmSound = Android.Media.RingtoneManager.GetActualDefaultRingtoneUri(Android.App.Application.Context, Android.Media.RingtoneType.Notification);
                Android.Support.V4.App.NotificationCompat.Builder builder = new Android.Support.V4.App.NotificationCompat.Builder(Android.App.Application.Context, channelId)
                                    .SetContentIntent(resultPendingIntent)
                                    .SetContentTitle(title)
                                    .SetContentText(message)
                                    .SetSmallIcon(Resource.Drawable.notificationicon)
                                    .SetDefaults((int)NotificationDefaults.Sound|(int)NotificationDefaults.Vibrate)
                                    .SetSound(alarmSound)
                                    .SetStyle(new Android.Support.V4.App.NotificationCompat.BigTextStyle().BigText(message))
                                    .SetPriority(Android.Support.V4.App.NotificationCompat.PriorityHigh)
                                   .SetCategory(Notification.CategoryAlarm);

                builder.SetContentIntent(resultPendingIntent);

                Notification notification = builder.Build();
                notification.Flags = NotificationFlags.AutoCancel;
                NotificationManager notificationManager = Android.App.Application.Context.GetSystemService(Android.Content.Context.NotificationService) as NotificationManager;
                // Posting under the request number keeps notifications separate; a reused number
                // replaces the notification shown under it.
                notificationManager.Notify(customId, notification);
            }
        }
    }
}
