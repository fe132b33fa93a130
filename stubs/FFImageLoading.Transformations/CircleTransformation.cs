// Stand-in for the FFImageLoading.Transformations package (not served here): crops the picture of a
// CachedImage to a circle.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
        public string Key
        {
            get { return "CircleTransformation"; }
        }
    }
}
