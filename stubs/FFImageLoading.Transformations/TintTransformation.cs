// Stand-in for the FFImageLoading.Transformations package (not served here): tints the picture of a
// CachedImage with HexColor (as a solid colour over the picture's shape when EnableSolidColor is set).
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class TintTransformation : ITransformation
    {
        public string HexColor { get; set; }

        public bool EnableSolidColor { get; set; }

        public string Key
        {
            get { return "TintTransformation,HexColor=" + HexColor + ",EnableSolidColor=" + EnableSolidColor; }
        }
    }
}
