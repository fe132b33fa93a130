// Stand-in for Mono.Android's Android.Content.Context, its core: the app's or an activity's access to the
// device's resources (Resources, with the screen's display metrics). Other parts of the class are in other files.
using Android.Content.Res;

namespace Android.Content
{
    public partial class Context : Java.Lang.Object
    {
        public virtual Resources Resources
        {
            get { return Resources.System; }
        }
    }
}
