// Stand-in for the Xamarin.Essentials package (its netstandard build only throws): Launcher, which
// hands a URI to the app on the phone that opens it. What is handed over is recorded in
// Platform.Opened.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        // Whether an app on the phone opens URIs of this scheme.
        public static Task<bool> CanOpenAsync(string uri)
        {
            return Task.FromResult(Uri.TryCreate(uri, UriKind.Absolute, out var parsed) && Platform.CanOpen(parsed.Scheme));
        }

        public static Task OpenAsync(string uri)
        {
            Platform.Open(uri);
            return Task.CompletedTask;
        }

        public static Task OpenAsync(Uri uri)
        {
            Platform.Open(uri.OriginalString);
            return Task.CompletedTask;
        }
    }
}
