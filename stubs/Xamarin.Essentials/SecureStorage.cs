// Stand-in for the Xamarin.Essentials package (its netstandard build only throws): SecureStorage, a
// key/value store that lives as long as the process, so it outlives an app restart on the phone
// stand-in as the phone's keystore does.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        // Null when the key has no value.
        public static Task<string> GetAsync(string key)
        {
            lock (values)
            {
                values.TryGetValue(key, out var value);
                return Task.FromResult(value);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            lock (values)
            {
                values[key] = value;
            }
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            lock (values)
            {
                return values.Remove(key);
            }
        }

        public static void RemoveAll()
        {
            lock (values)
            {
                values.Clear();
            }
        }
    }
}
