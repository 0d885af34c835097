// Stand-in for the maker's framework library (QuaviTro.Framework), which no registry serves: only the members this tree calls, written from its callers.
using System.Linq;
using System.Net.NetworkInformation;

namespace QuaviTro.Framework.Connectivity
{
    public static class Internet
    {
        /// <summary>
        /// True when a network interface other than the loopback one is up.
        /// </summary>
        public static bool CheckForInternetConnection()
        {
            return NetworkInterface.GetAllNetworkInterfaces().Any(n =>
                n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
        }
    }
}
