// Stand-in for Mono.Android's Android.Views.View, its basics: a native view made for a context (an activity),
// its background, the window it is attached to (WindowToken) and the input focus, which lives in that window.
using System;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public Drawable Background { get; set; }

        // The window of the activity the view was made for.
        internal Window Window
        {
            get { return (Context as Activity)?.Window; }
        }

        public IBinder WindowToken
        {
            get { return Window?.Token; }
        }

        public bool IsFocused
        {
            get { return Window != null && Window.CurrentFocus == this; }
        }

        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public bool RequestFocus()
        {
            if (Window == null)
            {
                return false;
            }
            Window.SetFocus(this);
            return true;
        }

        public virtual void ClearFocus()
        {
            if (IsFocused)
            {
                Window.SetFocus(null);
            }
        }

        internal void OnFocusChanged(bool hasFocus)
        {
            FocusChange?.Invoke(this, new FocusChangeEventArgs(hasFocus));
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus)
            {
                HasFocus = hasFocus;
            }

            public bool HasFocus { get; }
        }
    }
}
