// Stand-in for Mono.Android's Android.OS.Handler: posts work to the thread that made it (its synchronization
// context, the phone's main thread), to run after what that thread is doing now; without one it runs at once.
using System;
using System.Threading;

namespace Android.OS
{
    public class Handler : Java.Lang.Object
    {
        readonly SynchronizationContext looper = SynchronizationContext.Current;

        public bool Post(Action action)
        {
            if (looper == null)
            {
                action();
            }
            else
            {
                looper.Post(_ => action(), null);
            }
            return true;
        }
    }
}
