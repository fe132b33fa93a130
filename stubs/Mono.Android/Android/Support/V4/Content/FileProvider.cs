// Stand-in for the Android support library's Android.Support.V4.Content.FileProvider: gives a content:// address
// (content://<authority>/external/<path>) for a file under the device's shared storage, the root the app's
// paths file shares, so another app can open it.
using System;
using System.IO;
using System.Linq;

namespace Android.Support.V4.Content
{
    public class FileProvider : Java.Lang.Object
    {
        public static Android.Net.Uri GetUriForFile(Android.Content.Context context, string authority, Java.IO.File file)
        {
            var relative = Path.GetRelativePath(Android.OS.Environment.StorageFolder, Path.GetFullPath(file.Path));
            if (relative == ".." || relative.StartsWith(".." + Path.DirectorySeparatorChar) || Path.IsPathRooted(relative))
            {
                throw new ArgumentException("Failed to find configured root that contains " + file.Path);
            }
            var path = string.Join("/", relative.Split(Path.DirectorySeparatorChar).Select(Uri.EscapeDataString));
            return new Android.Net.Uri("content://" + authority + "/external/" + path);
        }
    }
}
