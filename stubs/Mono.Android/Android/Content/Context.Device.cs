// Stand-in for Mono.Android's Android.Content.Context, the part that reaches the device: its system services
// (alarm clock, notification shade, keyboard), its content, the app's package name and starting other apps'
// activities, which the device records in AndroidDevice.Opened.
namespace Android.Content
{
    public partial class Context
    {
        public const string AlarmService = "alarm";
        public const string NotificationService = "notification";
        public const string InputMethodService = "input_method";

        public string PackageName
        {
            get { return AndroidDevice.PackageName; }
        }

        public ContentResolver ContentResolver
        {
            get { return AndroidDevice.ContentResolver; }
        }

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case AlarmService:
                    return AndroidDevice.AlarmManager;
                case NotificationService:
                    return AndroidDevice.NotificationManager;
                case InputMethodService:
                    return AndroidDevice.InputMethodManager;
                default:
                    return null;
            }
        }

        public void StartActivity(Intent intent)
        {
            AndroidDevice.Opened.Add(intent.Data != null ? intent.Data.ToString() : intent.Action);
        }
    }
}
