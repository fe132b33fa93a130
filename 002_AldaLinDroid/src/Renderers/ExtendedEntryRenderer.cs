/*
 * Android renderer for ExtendedEntry. It can make the native field's background transparent and
 * forwards the keyboard's editor action to the entry's InvokeCompleted.
 */
[assembly: Xamarin.Forms.ExportRenderer(typeof(AldaLin.ExtendedControls.ExtendedEntry), typeof(AldaLin.Droid.Renderers.ExtendedEntryRenderer))]
namespace AldaLin.Droid.Renderers
{ 
    using Android.Content;
    using AldaLin.Droid;
    using AldaLin.Droid.Renderers;
    using AldaLin.ExtendedControls;
    using Xamarin.Forms;
    using Xamarin.Forms.Platform.Android;

    public class ExtendedEntryRenderer : EntryRenderer
    {
        public ExtendedEntryRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            ExtendedEntry entry = (ExtendedEntry)this.Element;
            // Setting alpha to 0 hides the native background, and with it the underline, so the
            // field has no border; a null entry or DefaultStyle leaves the background as it is.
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

            // Subscribing only when OldElement is null adds the handler once, for the first
            // element. The lambda reads Element on each call, so it reaches whichever element the
            // renderer holds at that time.
            if (Control != null && entry != null && e.OldElement == null)
            {
                Control.EditorAction += (object sender, Android.Widget.TextView.EditorActionEventArgs args) =>
                {
                    (Element as ExtendedEntry)?.InvokeCompleted();
                };
            }
        }
    }
}
