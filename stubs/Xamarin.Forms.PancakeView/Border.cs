// Stand-in for the Xamarin.Forms.PancakeView package (not served here): the border drawn around a
// PancakeView (PancakeView.Border).

namespace Xamarin.Forms.PancakeView
{
    /// <summary>
    /// Only colour and thickness here; the package's Border also takes a dash pattern.
    /// </summary>
    public class Border : BindableObject
    {
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(Border), Color.Default);

        public static readonly BindableProperty ThicknessProperty =
            BindableProperty.Create(nameof(Thickness), typeof(int), typeof(Border), 0);

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        public int Thickness
        {
            get { return (int)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }
    }
}
