// Stand-in for the Plugin.Media package (not served here): CrossMedia.Current, the phone's gallery
// and camera. The phone stand-in puts in CrossMedia.Picture the file that the gallery or camera
// returns next (null: the user cancels).
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        static readonly IMedia current = new MediaImplementation();

        public static IMedia Current
        {
            get { return current; }
        }

        // Device side: the picture the user chooses or takes next; used up by the next pick or photo.
        public static string Picture { get; set; }

        // Hands out the next picture once.
        internal static string TakePicture()
        {
            var picture = Picture;
            Picture = null;
            return picture;
        }
    }
}
