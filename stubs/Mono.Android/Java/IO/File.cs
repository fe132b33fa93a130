// Stand-in for Mono.Android's Java.IO.File: a path on the device's storage (a folder on this machine),
// with the read permission a file handed to another app needs.
using System;
using System.IO;

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string pathname)
        {
            Path = pathname;
        }

        public string Path { get; }

        public bool SetReadable(bool readable)
        {
            if (!System.IO.File.Exists(Path))
            {
                return false;
            }
            if (!OperatingSystem.IsWindows())
            {
                var mode = System.IO.File.GetUnixFileMode(Path);
                System.IO.File.SetUnixFileMode(Path, readable ? mode | UnixFileMode.UserRead : mode & ~UnixFileMode.UserRead);
            }
            return true;
        }
    }
}
