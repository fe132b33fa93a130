// Stand-in for Mono.Android's Android.Widget.EditText: a text field the keyboard types into; it draws a
// background (the underline) that can be made transparent.
using Android.Content;
using Android.Graphics.Drawables;

namespace Android.Widget
{
    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
            Background = new ColorDrawable(new Android.Graphics.Color(0, 0, 0, 255));
        }
    }
}
