// Stand-in for the FFImageLoading package (not served here): the interface that every image
// transformation (see the FFImageLoading.Transformations stand-in) implements, so that
// CachedImage.Transformations can hold them.
namespace FFImageLoading.Work
{
    public interface ITransformation
    {
        // Names the transformation and its settings (two equal keys transform a picture the same way).
        string Key { get; }
    }
}
