// Stand-in for Mono.Android's Android.Content.ContentResolver: the app's way into the device's content (here its
// settings tables, read through Settings).
namespace Android.Content
{
    public class ContentResolver : Java.Lang.Object
    {
        internal ContentResolver()
        {
        }
    }
}
