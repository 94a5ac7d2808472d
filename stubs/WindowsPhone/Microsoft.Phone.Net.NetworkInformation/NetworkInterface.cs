// Stand-in for Microsoft.Phone.Net.NetworkInformation.NetworkInterface: reports this machine's
// connection, Ethernet when a network is available and None otherwise.
namespace Microsoft.Phone.Net.NetworkInformation
{
    public enum NetworkInterfaceType
    {
        None,
        Ethernet,
        Wireless80211,
        MobileBroadbandGsm,
        MobileBroadbandCdma
    }

    public class NetworkInterface
    {
        public static NetworkInterfaceType NetworkInterfaceType
        {
            get
            {
                return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()
                    ? NetworkInterfaceType.Ethernet
                    : NetworkInterfaceType.None;
            }
        }
    }
}
