/*
 * Writes the bytes to a file named filename at the root of external storage, then asks Android to
 * open it as a PDF through a content URI from the app's FileProvider. If no app can view it, the
 * exception message is shown in a short toast. The returned string is always empty.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Widget;
using AldaLin.Interfaces;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

[assembly: Dependency(typeof(AldaLin.Droid.DependencyServices.SaveFile))]

namespace AldaLin.Droid.DependencyServices
{
    class SaveFile : ISaveFile
    {
        public async Task<string> SaveFiles(string filename, byte[] bytes)
        {
            string downloadPath = Android.OS.Environment.ExternalStorageDirectory.Path + "/" + filename;

            System.IO.File.WriteAllBytes(downloadPath, bytes);

            string mimeType = "application/pdf";
            Java.IO.File file = new Java.IO.File(downloadPath);
            file.SetReadable(true);
            // The authority is the package name plus ".fileprovider" and must match a declared
            // provider, or GetUriForFile throws.
            Android.Net.Uri uri = Android.Support.V4.Content.FileProvider.GetUriForFile(Android.App.Application.Context,Android.App.Application.Context.PackageName+".fileprovider",file);
            Intent intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(uri, mimeType);
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.NewDocument | ActivityFlags.GrantReadUriPermission);
            try
            {
                Android.App.Application.Context.StartActivity(intent);
            }
            catch (ActivityNotFoundException ae)
            {
                Toast.MakeText(Android.App.Application.Context, ae.Message, ToastLength.Short).Show();
            }
            return "";
        }
    }
}
