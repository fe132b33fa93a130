// Stand-in for Xamarin.Forms.Platform.Android's AndroidTicker: the frame clock that drives Xamarin.Forms
// animations. While an animation runs the device sends it frames on the main thread (Tick), each moving the
// animations on by the frame's time.
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal sealed class AndroidTicker : Ticker
    {
        public bool Running { get; private set; }

        protected override void EnableTimer()
        {
            Running = true;
        }

        protected override void DisableTimer()
        {
            Running = false;
        }

        public void Tick(int milliseconds)
        {
            if (Running)
            {
                SendSignals(milliseconds);
            }
        }
    }
}
