// Stand-in for the Plugin.Media package (not served here): the gallery and camera behind
// CrossMedia.Current. A picked picture is returned where it lies; a photo taken is stored, as the
// camera does, under the pictures folder in StoreCameraMediaOptions.Directory/Name. Pictures keep
// their size (PhotoSize is not applied: no image codec here).
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    internal class MediaImplementation : IMedia
    {
        static readonly string picturesFolder = Path.Combine(Path.GetTempPath(), "Plugin.Media", "Pictures");

        bool initialized;

        public bool IsCameraAvailable
        {
            get { return true; }
        }

        public bool IsTakePhotoSupported
        {
            get { return true; }
        }

        public bool IsPickPhotoSupported
        {
            get { return true; }
        }

        public Task<bool> Initialize()
        {
            initialized = true;
            return Task.FromResult(initialized);
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            var picture = CrossMedia.TakePicture();
            if (picture == null)
                return Task.FromResult<MediaFile>(null);

            return Task.FromResult(new MediaFile(Path.GetFullPath(picture)));
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            var picture = CrossMedia.TakePicture();
            if (picture == null)
                return Task.FromResult<MediaFile>(null);

            var folder = Path.Combine(picturesFolder, options?.Directory ?? string.Empty);
            Directory.CreateDirectory(folder);

            var name = options?.Name;
            if (string.IsNullOrEmpty(name))
                name = "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + Path.GetExtension(picture);

            var path = Path.Combine(folder, name);
            for (int i = 1; File.Exists(path); i++)
                path = Path.Combine(folder, Path.GetFileNameWithoutExtension(name) + "_" + i + Path.GetExtension(name));

            File.Copy(picture, path);
            return Task.FromResult(new MediaFile(path));
        }
    }
}
