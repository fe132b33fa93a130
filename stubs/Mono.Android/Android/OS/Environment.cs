// Stand-in for Mono.Android's Android.OS.Environment: the device's shared storage, a folder on this machine under
// its temp folder (AndroidDevice.StorageFolder), made the first time it is asked for.
using System.IO;

namespace Android.OS
{
    public class Environment : Java.Lang.Object
    {
        static string storageFolder;

        internal static string StorageFolder
        {
            get
            {
                if (storageFolder == null)
                {
                    storageFolder = Directory.CreateTempSubdirectory("android-storage-").FullName;
                }
                return storageFolder;
            }
        }

        public static Java.IO.File ExternalStorageDirectory
        {
            get { return new Java.IO.File(StorageFolder); }
        }
    }
}
