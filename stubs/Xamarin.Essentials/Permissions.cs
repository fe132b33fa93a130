// Stand-in for the Xamarin.Essentials package (its netstandard build only throws): Permissions, the
// phone's runtime permissions. The phone stand-in answers them with SetStatus (the permission's class
// name lower-cased, e.g. "camera"); one it has not set is granted. A request gets the answer set.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted
    }

    public static class Permissions
    {
        static readonly Dictionary<string, PermissionStatus> statuses = new Dictionary<string, PermissionStatus>();

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>()
            where TPermission : BasePermission, new()
        {
            return new TPermission().CheckStatusAsync();
        }

        public static Task<PermissionStatus> RequestAsync<TPermission>()
            where TPermission : BasePermission, new()
        {
            return new TPermission().RequestAsync();
        }

        // Device side: the user's answer for a permission, from now on.
        public static void SetStatus(string name, PermissionStatus status)
        {
            lock (statuses)
            {
                statuses[name.ToLowerInvariant()] = status;
            }
        }

        static PermissionStatus GetStatus(string name)
        {
            lock (statuses)
            {
                return statuses.TryGetValue(name, out var status) ? status : PermissionStatus.Granted;
            }
        }

        public abstract class BasePermission
        {
            string Name
            {
                get { return GetType().Name.ToLowerInvariant(); }
            }

            public virtual Task<PermissionStatus> CheckStatusAsync()
            {
                return Task.FromResult(GetStatus(Name));
            }

            // The user answers the permission dialog as the phone stand-in set.
            public virtual Task<PermissionStatus> RequestAsync()
            {
                return Task.FromResult(GetStatus(Name));
            }
        }

        public class Camera : BasePermission
        {
        }

        public class Photos : BasePermission
        {
        }

        public class StorageWrite : BasePermission
        {
        }
    }
}
