// Stand-in for Mono.Android's Android.Net.Uri: an address an intent carries (package:, content:, a sound).
namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string uriString;

        internal Uri(string uriString)
        {
            this.uriString = uriString;
        }

        public static Uri FromParts(string scheme, string ssp, string fragment)
        {
            // Joins the parts as given, with no encoding, whereas Android's FromParts encodes the
            // scheme-specific part and the fragment.
            return new Uri(scheme + ":" + ssp + (fragment == null ? "" : "#" + fragment));
        }

        public override bool Equals(object obj)
        {
            return obj is Uri other && other.uriString == uriString;
        }

        public override int GetHashCode()
        {
            return uriString.GetHashCode();
        }

        public override string ToString()
        {
            return uriString;
        }
    }
}
