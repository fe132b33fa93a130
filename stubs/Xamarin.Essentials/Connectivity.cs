// Stand-in for the Xamarin.Essentials package (its netstandard build only throws): Connectivity, the
// phone's network state. The phone stand-in switches it with SetNetworkAccess (offline / online);
// it starts on Internet.
using System;
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public enum ConnectionProfile
    {
        Unknown,
        Bluetooth,
        Cellular,
        Ethernet,
        WiFi
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access, IEnumerable<ConnectionProfile> connectionProfiles)
        {
            NetworkAccess = access;
            ConnectionProfiles = connectionProfiles;
        }

        public NetworkAccess NetworkAccess { get; }

        public IEnumerable<ConnectionProfile> ConnectionProfiles { get; }
    }

    public static class Connectivity
    {
        static NetworkAccess networkAccess = NetworkAccess.Internet;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        public static NetworkAccess NetworkAccess
        {
            get { return networkAccess; }
        }

        // The phone's WiFi while it has a network, none without.
        public static IEnumerable<ConnectionProfile> ConnectionProfiles
        {
            get
            {
                return networkAccess == NetworkAccess.None || networkAccess == NetworkAccess.Unknown
                    ? new ConnectionProfile[0]
                    : new[] { ConnectionProfile.WiFi };
            }
        }

        // Device side: the network comes or goes; raises ConnectivityChanged when the access changes.
        public static void SetNetworkAccess(NetworkAccess access)
        {
            if (networkAccess == access)
                return;

            networkAccess = access;
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access, ConnectionProfiles));
        }
    }
}
