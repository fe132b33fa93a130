// Stand-in for Mono.Android's Android.Widget.ListView and ChoiceMode: a native list, with how many rows stay
// chosen after a tap (ChoiceMode), the drawable shown behind a pressed or chosen row (its selector) and the
// colour its rows are drawn on (CacheColorHint).
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public enum ChoiceMode
    {
        None = 0,
        Single = 1,
        Multiple = 2
    }

    public class ListView : ViewGroup
    {
        public ListView(Context context) : base(context)
        {
        }

        public ChoiceMode ChoiceMode { get; set; } = ChoiceMode.Single;

        public int Selector { get; private set; }

        public Android.Graphics.Color CacheColorHint { get; set; }

        public void SetSelector(int resID)
        {
            Selector = resID;
        }
    }
}
