// Stand-in for Mono.Android's Android.Webkit.CookieManager and IValueCallback: the cookies the device's web views
// keep, by site and name; a cookie with no Expires or Max-Age lasts the session.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Webkit
{
    public interface IValueCallback : Android.Runtime.IJavaObject
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public class CookieManager : Java.Lang.Object
    {
        sealed class Cookie
        {
            public string Host;
            public string Name;
            public string Value;
            public bool Session;
        }

        static readonly CookieManager instance = new CookieManager();

        readonly List<Cookie> cookies = new List<Cookie>();

        CookieManager()
        {
        }

        public static CookieManager Instance
        {
            get { return instance; }
        }

        public bool HasCookies
        {
            get
            {
                lock (cookies)
                {
                    return cookies.Count > 0;
                }
            }
        }

        // Sets a cookie ("name=value; attributes") for the site of the url, replacing one of the same name.
        public void SetCookie(string url, string value)
        {
            var parts = value.Split(';');
            var pair = parts[0].Split(new[] { '=' }, 2);
            var cookie = new Cookie
            {
                Host = new System.Uri(url).Host,
                Name = pair[0].Trim(),
                Value = pair.Length > 1 ? pair[1].Trim() : "",
                Session = !parts.Skip(1).Select(p => p.Split('=')[0].Trim()).Any(a => a.Equals("expires", StringComparison.OrdinalIgnoreCase) || a.Equals("max-age", StringComparison.OrdinalIgnoreCase))
            };
            lock (cookies)
            {
                // Cookies count as the same here only by host and name, with Path and Domain
                // attributes ignored, which Android's store also keys by; an Expires in the past
                // or Max-Age=0 still stores the cookie here, where a browser drops it.
                cookies.RemoveAll(c => c.Host == cookie.Host && c.Name == cookie.Name);
                cookies.Add(cookie);
            }
        }

        public void RemoveAllCookies(IValueCallback callback)
        {
            var removed = Remove(c => true);
            callback?.OnReceiveValue(new Java.Lang.Boolean(removed));
        }

        public void RemoveSessionCookies(IValueCallback callback)
        {
            var removed = Remove(c => c.Session);
            callback?.OnReceiveValue(new Java.Lang.Boolean(removed));
        }

        public void RemoveAllCookie()
        {
            Remove(c => true);
        }

        public void RemoveSessionCookie()
        {
            Remove(c => c.Session);
        }

        bool Remove(Predicate<Cookie> match)
        {
            lock (cookies)
            {
                return cookies.RemoveAll(match) > 0;
            }
        }
    }
}
