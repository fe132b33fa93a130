/*
 * Implements IConnectivity by passing each member through to the static Xamarin.Essentials
 * Connectivity class, so callers can depend on the interface instead of the static API. It keeps
 * no state of its own.
 */
using System;
using System.Collections.Generic;
using AldaLin.Interfaces;
using Xamarin.Essentials;

namespace AldaLin.Helper
{
    public class ConnectionWrapper : IConnectivity
    {
        public NetworkAccess NetworkAccess => Connectivity.NetworkAccess;

        public IEnumerable<ConnectionProfile> ConnectionProfiles => Connectivity.ConnectionProfiles;

        /// <summary>
        /// Handlers added here join the shared static event, so a handler stays attached until it
        /// is removed through this same event.
        /// </summary>
        event EventHandler<ConnectivityChangedEventArgs> IConnectivity.ConnectivityChanged
        {
            add { Connectivity.ConnectivityChanged += value; }
            remove { Connectivity.ConnectivityChanged -= value; }
        }

        public bool IsConnectedToInternet()
        {
            return (Connectivity.NetworkAccess == NetworkAccess.Internet) ? true : false;
        }
    }
}
