// Stand-in for Mono.Android's Android.Webkit.WebView: a native web view made from code. The device's web views
// keep no cache of pages (what they load comes from the network each time), so clearing it leaves nothing.
namespace Android.Webkit
{
    public class WebView : Android.Views.ViewGroup
    {
        public WebView(Android.Content.Context context) : base(context)
        {
        }

        public void ClearCache(bool includeDiskFiles)
        {
        }
    }
}
