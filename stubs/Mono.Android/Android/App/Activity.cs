// Stand-in for Mono.Android's Android.App.Activity, its core: a screen of the app with its window (where the
// focused view is), the lifecycle calls the device makes when it launches the activity, the back key, and
// finishing. Other parts of the class are in other files.
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public partial class Activity : Context
    {
        Window window;

        public Window Window
        {
            get { return window ?? (window = new Window(this)); }
        }

        public View CurrentFocus
        {
            get { return Window.CurrentFocus; }
        }

        public bool IsFinishing { get; private set; }

        // The device's side of launching (Android's performCreate): the activity gets OnCreate with the state it
        // saved, or null when it starts afresh.
        public void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        // The device's side of showing the activity (Android's performStart), after OnCreate.
        public void PerformStart()
        {
            OnStart();
        }

        protected virtual void OnStart()
        {
        }

        // The back key: an activity that does not handle it finishes.
        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void Finish()
        {
            IsFinishing = true;
        }
    }
}
