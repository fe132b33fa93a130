// Stand-in for Mono.Android's Android.Views.Window: an activity's window, with its decor view (the root of
// everything the activity shows), the view that has the input focus, and the token that names the window to
// the device (what the keyboard is asked about).
using Android.Content;
using Android.OS;

namespace Android.Views
{
    public class Window : Java.Lang.Object
    {
        View focused;

        internal Window(Context context)
        {
            DecorView = new Decor(context);
        }

        public View DecorView { get; }

        public View CurrentFocus
        {
            get { return focused; }
        }

        internal IBinder Token { get; } = new WindowToken();

        // Moves the input focus to a view of this window (null: none has it), telling the view that loses it
        // and the one that gets it.
        internal void SetFocus(View view)
        {
            if (focused == view)
            {
                return;
            }
            var lost = focused;
            focused = view;
            lost?.OnFocusChanged(false);
            view?.OnFocusChanged(true);
        }

        // The decor view holds every view of the window, so clearing its focus clears the focus of the window.
        sealed class Decor : ViewGroup
        {
            public Decor(Context context) : base(context)
            {
            }

            public override void ClearFocus()
            {
                Window?.SetFocus(null);
            }
        }

        sealed class WindowToken : Java.Lang.Object, IBinder
        {
        }
    }
}
