using System.Net.Http;
using System;
using System.Net.NetworkInformation;
using System.IO.Compression;

namespace Pelvedor
{
    internal static class NetworkManager
    {
        internal static event NetworkChangedEventHandler NetworkChanged;

        /// <summary>
        /// Reports offline until the first availability event arrives.
        /// </summary>
        internal static bool IsOnline { get; private set; } = false;
        internal static NetworkType Type { get; private set; }

        static NetworkManager()
        {
            NetworkChange.NetworkAvailabilityChanged += new NetworkAvailabilityChangedEventHandler(NetworkStatusChanged);
        }

        /// <summary>
        /// Raises NetworkChanged only on a real state change, so repeated reports of the same state
        /// are dropped.
        /// </summary>
        private static void NetworkStatusChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            if (e.IsAvailable != IsOnline)
            {
                IsOnline = e.IsAvailable;
                NetworkChanged?.Invoke(IsOnline);
            }
        }

    }
}
