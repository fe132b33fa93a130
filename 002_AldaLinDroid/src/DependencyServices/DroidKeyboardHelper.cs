/*
 * Hides the soft keyboard for the focused view of the current activity and clears focus in its
 * window. It does nothing when the Forms context is not an activity or the input service is
 * unavailable.
 */
using Android.App;
using Android.Views.InputMethods;
using AldaLin.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(AldaLin.Droid.DependencyServices.DroidKeyboardHelper))]

namespace AldaLin.Droid.DependencyServices
{
    public class DroidKeyboardHelper : IKeyboardHelper
    {
        public void HideKeyboard()
        {
            var context = Forms.Context;
            var inputMethodManager = context.GetSystemService(Android.Content.Context.InputMethodService) as InputMethodManager;
            if (inputMethodManager != null && context is Activity)
            {
                var activity = context as Activity;
                var token = activity.CurrentFocus?.WindowToken;
                inputMethodManager.HideSoftInputFromWindow(token, HideSoftInputFlags.None);
                // ClearFocus on the decor view passes down to whichever child view holds focus.
                activity.Window.DecorView.ClearFocus();
            }
        }
    }
}
