// Stand-in for the Plugin.Media package (not served here): what CrossMedia.Current offers.
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        bool IsCameraAvailable { get; }

        bool IsTakePhotoSupported { get; }

        bool IsPickPhotoSupported { get; }

        Task<bool> Initialize();

        // Null when the user cancels.
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);

        // Null when the user cancels.
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }
}
