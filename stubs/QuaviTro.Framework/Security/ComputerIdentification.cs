// Stand-in for the maker's framework library (QuaviTro.Framework), which no registry serves: only the members this tree calls, written from its callers.
// The hardware query is a plain stand-in: the CPU id is built from what the machine tells about itself.
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace QuaviTro.Framework.Security.Identification
{
    /// <summary>
    /// Identifies this computer: values that stay the same on one machine.
    /// </summary>
    public class ComputerIdentification
    {
        public string CpuId()
        {
            return string.Format("{0}-{1}-{2}", Environment.MachineName, Environment.ProcessorCount, Environment.Is64BitOperatingSystem ? "x64" : "x86");
        }

        /// <summary>
        /// The physical address of the first network interface that is up and not the loopback, or an empty string.
        /// </summary>
        public string GetFirstActiveMacAddress()
        {
            var nic = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .OrderBy(n => n.Id)
                .FirstOrDefault();
            return nic == null ? string.Empty : nic.GetPhysicalAddress().ToString();
        }
    }
}
