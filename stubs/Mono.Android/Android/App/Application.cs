// Stand-in for Mono.Android's Android.App.Application, its core: the app's process-wide context. The device
// creates it when it starts the app's process, before the first activity; Application.Context is that one.
using Android.Content;

namespace Android.App
{
    public partial class Application : Context
    {
        static Context context;

        public Application()
        {
            context = this;
        }

        public static Context Context
        {
            get { return context; }
        }

        public virtual void OnCreate()
        {
        }
    }
}
