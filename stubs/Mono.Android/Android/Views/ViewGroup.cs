// Stand-in for Mono.Android's Android.Views.ViewGroup: a native view that holds others (a list, the window's
// decor view).
using Android.Content;

namespace Android.Views
{
    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context)
        {
        }
    }
}
