// Stand-in for Mono.Android's Android.Graphics.Drawables.Drawable and ColorDrawable: what a view draws behind
// itself, with its opacity (Alpha, 0 transparent to 255 opaque).
namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        public virtual int Alpha { get; set; } = 255;
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }
}
