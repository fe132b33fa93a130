// Stand-in for Mono.Android's Android.Widget.Toast and ToastLength: a short message over the screen. The device
// shows the text of the toast last shown (AndroidDevice.Toast) until that toast is cancelled.
namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0
    }

    public class Toast : Java.Lang.Object
    {
        static Toast shown;

        readonly string text;

        Toast(string text, ToastLength duration)
        {
            this.text = text;
            Duration = duration;
        }

        internal ToastLength Duration { get; }

        internal Android.Views.GravityFlags Gravity { get; private set; }

        internal int XOffset { get; private set; }

        internal int YOffset { get; private set; }

        public static Toast MakeText(Android.Content.Context context, string text, ToastLength duration)
        {
            return new Toast(text, duration);
        }

        public void SetGravity(Android.Views.GravityFlags gravity, int xOffset, int yOffset)
        {
            Gravity = gravity;
            XOffset = xOffset;
            YOffset = yOffset;
        }

        public void Show()
        {
            shown = this;
            AndroidDevice.Toast = text;
        }

        public void Cancel()
        {
            if (shown == this)
            {
                shown = null;
                AndroidDevice.Toast = null;
            }
        }
    }
}
