/*
 * Clears WebView cookies and cache. When cookies exist it removes all cookies and session cookies,
 * with the callback-taking calls from Lollipop on and the older synchronous ones before that. The
 * cache is cleared even when there were no cookies.
 */
using Android.Webkit;
using AldaLin.Interfaces;
using Xamarin.Forms;
using WebView = Android.Webkit.WebView;

[assembly: Dependency(typeof(AldaLin.Droid.IClearCookiesImplementation))]

namespace AldaLin.Droid
{
    public class IClearCookiesImplementation : IClearCookies
    {
        public void Clear()
        {
            if (CookieManager.Instance.HasCookies)
            {
                if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Lollipop)
                {
                    CookieManager.Instance.RemoveAllCookies(null);
                    CookieManager.Instance.RemoveSessionCookies(null);
                }
                else
                {
                    CookieManager.Instance.RemoveAllCookie();
                    CookieManager.Instance.RemoveSessionCookie();
                }
            }
            // A WebView has to be created on the main thread; this one exists only to clear the
            // shared cache, including files on disk.
            Device.BeginInvokeOnMainThread(() =>
            {
                var webView = new WebView(Android.App.Application.Context);
                webView.ClearCache(true);
            });
        }
    }
}
