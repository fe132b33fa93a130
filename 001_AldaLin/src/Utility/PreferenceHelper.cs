/*
 * Saves values as JSON strings in Xamarin.Essentials SecureStorage, keyed by the enum member's
 * name, and reads them back as fixed types. Each getter blocks on the asynchronous read. When the
 * key is absent, a getter returns a default: null, false or default(DateTime). Otherwise it
 * deserializes to its own type, and the flag and date getters expect a JSON-encoded string.
 * ClearPreferences removes every SecureStorage entry, including the token kept by
 * SecureStorageHelper.
 */
using System;
using System.Collections.Generic;
using AldaLin.AppServices;
using AldaLin.Models;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AldaLin.Utility
{
    public static class PreferenceHelper
    {

        public static void setPreference(PrefrenceKey key, Object value)
        {
            String jsonString = JsonConvert.SerializeObject(value);
            // The returned task is not awaited, so this method can return before the write has
            // completed.
            SecureStorage.SetAsync(key.ToString(), jsonString);
        }
        public static UserDetail getUserPreference(PrefrenceKey key)
        {
            String str = SecureStorage.GetAsync(key.ToString()).Result;
            if (str != null)
            {
                return (JsonConvert.DeserializeObject<UserDetail>(str));
            }

            return null;
        }
        public static ExpertLoggedInUser getExpertUserPreference(PrefrenceKey key)
        {
            String str = SecureStorage.GetAsync(key.ToString()).Result;
            if (str != null)
            {
                return (JsonConvert.DeserializeObject<ExpertLoggedInUser>(str));
            }

            return null;
        }

        public static List<RecentSearchModel> getRecentSearchPreference(PrefrenceKey key)
        {
            String str = SecureStorage.GetAsync(key.ToString()).Result;
            if (str != null)
            {
                return (JsonConvert.DeserializeObject<List<RecentSearchModel>>(str));
            }

            return null;
        }

        public static bool getIsExpertPreference(PrefrenceKey key)
        {
            String str = SecureStorage.GetAsync(key.ToString()).Result;
            // The stored JSON must decode to a string that Convert.ToBoolean accepts, such as
            // "True" or "false". A missing key gives false.
            return (str != null) ? Convert.ToBoolean(JsonConvert.DeserializeObject<string>(str)) : false;
        }

        public static bool getIsNotificationTriggered(PrefrenceKey key)
        {
            String str = SecureStorage.GetAsync(key.ToString()).Result;
            return (str != null) ? Convert.ToBoolean(JsonConvert.DeserializeObject<string>(str)) : false;
        }

        public static DateTime getTriggeredDate(PrefrenceKey key)
        {
            String str = SecureStorage.GetAsync(key.ToString()).Result;
            if (str != null)
            {
                return Convert.ToDateTime(JsonConvert.DeserializeObject<string>(str));
            }
            // A missing key yields default(DateTime), which is DateTime.MinValue, rather than an
            // error or null.
            return new DateTime();
        }

        public static void ClearPreferences()
        {
            SecureStorage.RemoveAll();
        }
    }
}
