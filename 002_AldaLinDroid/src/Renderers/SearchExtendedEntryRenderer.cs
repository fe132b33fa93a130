/*
 * Android renderer for SearchExtendedEntry. It handles borders and completion the same way as the
 * ExtendedEntry renderer, and it also hides the soft keyboard whenever the native field loses
 * focus.
 */
using Android.Content;
using Android.OS;
using AldaLin.Droid;
using AldaLin.Droid.Renderers;
using AldaLin.ExtendedControls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(SearchExtendedEntry), typeof(SearchExtendedEntryRenderer))]

namespace AldaLin.Droid.Renderers
{ 
    public class SearchExtendedEntryRenderer : EntryRenderer
    {
        public SearchExtendedEntryRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            var entry = (SearchExtendedEntry)this.Element;
            // NoBorderStyle makes the native background fully transparent; a null entry matches no
            // case.
            switch (entry?.EntryBorderStyle)
            {
                case EntryBorderStyleTypes.DefaultStyle:
                    break;
                case EntryBorderStyleTypes.NoBorderStyle:
                    this.Control.Background.Alpha = 0;
                    break;
                default:
                    break;
            }

            // Both handlers are added once, for the first element, and they read Control and
            // Element when they run rather than capturing them.
            if (Control != null && entry != null && e.OldElement == null)
            {
                Control.EditorAction += (object sender, Android.Widget.TextView.EditorActionEventArgs args) =>
                {
                    (Element as SearchExtendedEntry)?.InvokeCompleted();
                };

                Control.FocusChange += (sender, evt) =>
                {
                    // Only focus loss is handled; when the field gains focus the keyboard is left
                    // to the system.
                    if (!evt.HasFocus)
                    {
                        // The unintuitive "post(Runnable)" method actually runs it on UI thread after completing rendering which it needs to do.
                        new Handler().Post(() =>
                        {
                            // By the time the posted action runs, the renderer may have been
                            // disposed and Control cleared, so the action returns without doing
                            // anything.
                            if (Control == null)
                            {
                                return;
                            }
                            var inputMethodManager = (Android.Views.InputMethods.InputMethodManager)Control.Context.GetSystemService(Android.Content.Context.InputMethodService);
                            // The keyboard is hidden against the field's own window token, which
                            // closes the keyboard that the field opened.
                            inputMethodManager.HideSoftInputFromWindow(Control.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
                        });
                    }
                };
            }
        }
    }
}
