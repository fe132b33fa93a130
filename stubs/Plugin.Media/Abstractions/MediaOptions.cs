// Stand-in for the Plugin.Media package (not served here): the options of a pick or a photo.
namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Full,
        Small
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
    }

    public class StoreMediaOptions
    {
        // Folder and file name the photo is stored under.
        public string Directory { get; set; }

        public string Name { get; set; }
    }

    public class StoreCameraMediaOptions : StoreMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
    }
}
