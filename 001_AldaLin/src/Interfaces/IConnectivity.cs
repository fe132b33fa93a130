using System;
using Xamarin.Essentials;

namespace AldaLin.Interfaces
{
    /// <summary>
    /// The IConnectivity interface
    /// </summary>
    public interface IConnectivity
    {
        /// <summary>
        /// Determines whether this instance is connected to internet.
        /// </summary>
        /// <returns><c>true</c> if this instance is connected to internet; otherwise, <c>false</c>.</returns>
        bool IsConnectedToInternet();

        /// <summary>
        /// Occurs when device internet connection changes.
        /// </summary>
        event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }
}
