// Stand-in for the Xamarin.Essentials package (its netstandard build only throws): Browser, which opens
// a web address in the phone's browser. What is handed over is recorded in Platform.Opened.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public static class Browser
    {
        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            Platform.Open(uri.OriginalString);
            return Task.CompletedTask;
        }
    }
}
