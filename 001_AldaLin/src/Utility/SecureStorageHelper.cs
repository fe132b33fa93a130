/*
 * Writes, reads and deletes one token string in SecureStorage under the APP_TOKEN_KEY name.
 * setToken is async void, so callers cannot await the write. getToken yields null when nothing is
 * stored.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace AldaLin.Utility
{
    public static class SecureStorageHelper
    {
        public static async void setToken(string value)
        {
            await SecureStorage.SetAsync(PrefrenceKey.APP_TOKEN_KEY.ToString(), value);
        }

        public static async Task<string> getToken()
        {
            return await SecureStorage.GetAsync(PrefrenceKey.APP_TOKEN_KEY.ToString());
        }
        public static void removeToken()
        {
            SecureStorage.Remove(PrefrenceKey.APP_TOKEN_KEY.ToString());
        }
    }
}
