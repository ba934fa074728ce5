using System.Net.NetworkInformation;

namespace Prirobex
{
    /// <summary>
    /// Follows whether the machine has a network, and tells when it comes and goes.
    /// </summary>
    public class NetworkManager
    {
        public static readonly NetworkManager Instance = new NetworkManager();

        public delegate void NetworkStatusChangedHandler();

        public event NetworkStatusChangedHandler NetworkOnline;
        public event NetworkStatusChangedHandler NetworkOffline;

        public bool IsNetworkAvailable { get; private set; }

        /// <summary>
        /// Reads the network's state, raising NetworkOnline when it is up, and follows its changes.
        /// </summary>
        public void Initialize()
        {
            NetworkChange.NetworkAvailabilityChanged += (sender, e) => OnNetworkChanged(e.IsAvailable);
            OnNetworkChanged(NetworkInterface.GetIsNetworkAvailable());
        }

        internal void OnNetworkChanged(bool isAvailable)
        {
            IsNetworkAvailable = isAvailable;

            NetworkStatusChangedHandler handler = isAvailable ? NetworkOnline : NetworkOffline;
            if (handler != null)
                handler();
        }
    }
}
