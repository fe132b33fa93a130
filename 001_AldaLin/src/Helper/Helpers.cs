/*
 * NetworkHelper reports whether the device has full internet access, and UriHelper builds request
 * addresses for the backend. Each Get* method in UriHelper appends a fixed path to the base from
 * GetBaseURL. That base is read from the environment again on every call, so nothing is cached
 * between calls. CombineUri can then add a query string built from key/value pairs.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace AldaLin.Helper
{
    public static class NetworkHelper
    {
        /// <summary>
        /// Reads the connectivity state at call time. Only NetworkAccess.Internet gives true, so
        /// ConstrainedInternet, Local, None and Unknown all give false, the same test as
        /// ConnectionWrapper.IsConnectedToInternet.
        /// </summary>
        public static bool CheckInternet()
        {
            if(Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    public static class UriHelper
    {
        /// <summary>
        /// Appends the pairs as a query string, keeping list order and any duplicates. A null or
        /// empty list returns address unchanged. Example: "home/past" with ("id","7") and ("q","a
        /// b") gives "home/past?id=7&amp;q=a%20b". Only values are escaped; keys are joined as
        /// given.
        /// </summary>
        public static string CombineUri(List<Tuple<string, string>> tuple, string address)
        {
            if (tuple != null && tuple.Count > 0)
            {
                address = address + "?";

                foreach (var item in tuple)
                {
                    // A null value becomes an empty string, so the pair still appears as "key=".
                    // Every pair ends in '&' so the next can be appended without a check.
                    address = address + item.Item1 + "=" + Uri.EscapeDataString(item.Item2 ?? string.Empty) + "&";
                }

                // Removes the '&' after the final pair. An escaped value cannot end in '&',
                // because EscapeDataString turns it into %26.
                address = address.TrimEnd('&');
            }

            return address;
        }

        /// <summary>
        /// Uses ALDALIN_API_URL when it is set and non-empty, otherwise a built-in default. All
        /// trailing slashes are trimmed and exactly one is added, so a value ending in no slash or
        /// in two slashes both end in a single '/'.
        /// </summary>
        static string GetBaseURL()
        {
            var url = Environment.GetEnvironmentVariable("ALDALIN_API_URL");
            return string.IsNullOrEmpty(url) ? "https://api.labvisits.example/api/" : url.TrimEnd('/') + "/";
        }

        /// <summary>
        /// From here on, each Get* method adds a fixed path with no leading slash, relying on the
        /// base always ending in '/'. The result has no query string; pass it to CombineUri to add
        /// one.
        /// </summary>
        public static string GetUpcomingVisitsUrl()
        {
            string URI = GetBaseURL() + "home/upcoming";
            return URI;
        }

        public static string GetPastVisitsUrl()
        {
            string URI = GetBaseURL() + "home/past";
            return URI;
        }

        public static string GetHomeUrl()
        {
            string URI = GetBaseURL() + "home/fetch";
            return URI;
        }

        public static string GetRecommendedProductUrl()
        {
            string URI = GetBaseURL() + "home/recommended";
            return URI;
        }
        public static string GetfavouriteProductUrl()
        {
            string URI = GetBaseURL() + "home/favourites";
                  
            return URI;

        }
        public static string GetProductUrl()
        {
            string URI = GetBaseURL() + "home/products";

            
            return URI;
        }

        public static string GetInterestedProductUrl()
        {
            string URI = GetBaseURL() + "home/pointOfIntrest"; 
            return URI;
        }

        public static string GetSegmentsListUrl()
        {
            string URI = GetBaseURL() + "home/listSegments";
            return URI;
        }

        public static string GetTechnologyListUrl()
        {
            string URI = GetBaseURL() + "home/listTechnologies";

            return URI;
        }

        public static string GetProductByTechnologyUrl()
        {
            string URI = GetBaseURL() + "home/byTechnology"; 
            return URI;
        }

        public static string GetProductBySegmentTechnologyUrl()
        {
            string URI = GetBaseURL() + "home/productBySegmentTechnology"; 
            return URI;
        }

        public static string GetChangeVideoStatusUrl()
        {
            string URI = GetBaseURL() + "home/changeVideoStatus";
            return URI;
        }

        public static string GetMarkFavouriteUrl()
        {
            string URI = GetBaseURL() + "home/markFav";
            return URI;
        }

        public static string GetUnMarkFavouriteUrl()
        {
            string URI = GetBaseURL() + "home/markUnFav";
            return URI;
        }

        public static string GetupdatePrevisitStatusUrl()
        {
            string URI = GetBaseURL() + "home/updatePrevisitStatus";
            return URI;
        }

        public static string GetLoginExpertTokenUrl()
        {
            // This address already ends in '?', so parameters must be appended directly;
            // CombineUri would add a second '?'.
            string URI = GetBaseURL() + "loginRequest/token?";
            return URI;
        }

        public static string GetCheckInUrl()
        {
            string URI = GetBaseURL() + "home/checkIn";
            return URI;
        }

        public static string GetMarkPOIUrl()
        {
            string URI = GetBaseURL() + "home/markPOI";
            return URI;
        }

        public static string GetUnMarkPOIUrl()
        {
            string URI = GetBaseURL() + "home/removePOI";
            return URI;
        }

        public static string GetLoginUrl()
        {
            string URI = GetBaseURL() + "loginRequest/mclogin";
            return URI;
        }

        public static string GetUploadPicUrl()
        {
            string URI = GetBaseURL() + "user/setProfilePic";
            return URI;
        }

        public static string GetUsrerbyMailUrl()
        {
            string URI = GetBaseURL() + "user/findByMail";
            return URI;
        }

        public static string GetRelatedProducts()
        {
            string URI = GetBaseURL() + "home/rlProds";
            return URI;
        }

        public static string GetAgendaUrl()
        {
            string URI = GetBaseURL() + "home/downloadAgenda";
            return URI;
        }

        public static string GetChangePasswordUrl()
        {
            string URI = GetBaseURL() + "loginRequest/changePwd";
            return URI;
        }

        public static string GetResetPasswordLink()
        {
            string URI = GetBaseURL() + "user/sendResetPwdLink";
            return URI;
        }

        public static string GetLogout()
        {
            string URI = GetBaseURL() + "logoutRequest/logout";
            return URI;
        }

        public static string GetExperts()
        {
            string URI = GetBaseURL() + "user/experts";
            return URI;
        }

        public static string GetScanUrl()
        {
            string URI = GetBaseURL() + "home/productByBarcode";
            return URI;
        }

        public static string GetExpertImageUrl()
        {
            string URI = GetBaseURL() + "home/fetchProfilePic";
            return URI;
        }

        public static string GetRequestVisitUrl()
        {
            string URI = GetBaseURL() + "home/revisitRequest";
            return URI;
        }

        public static string GetSurveyUrl()
        {
            string URI = GetBaseURL() + "home/updateSurvey";
            return URI;
        }
    }
}
