// Stand-in for Mono.Android's Android.Graphics.Color: an ARGB colour of the native views.
namespace Android.Graphics
{
    /// <summary>
    /// Holds four byte channels; ToArgb packs them into one int, with alpha in the top byte.
    /// </summary>
    public struct Color
    {
        public Color(byte r, byte g, byte b, byte a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public static Color Transparent
        {
            get { return new Color(0, 0, 0, 0); }
        }

        public byte A { get; set; }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public int ToArgb()
        {
            return (A << 24) | (R << 16) | (G << 8) | B;
        }
    }
}
