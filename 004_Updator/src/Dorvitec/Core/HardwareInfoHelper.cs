using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace Dorvitec.Core
{
    public static class HardwareInfoHelper
    {
        /// <summary>
        /// The MAC address of this machine's first active network card, "" when there is none.
        /// </summary>
        public static string GetMacAddress()
        {
            return GetMacAddresses().FirstOrDefault() ?? "";
        }

        /// <summary>
        /// The MAC addresses of all active network cards.
        /// </summary>
        public static List<string> GetMacAddresses()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.GetPhysicalAddress().ToString())
                .Where(mac => !string.IsNullOrEmpty(mac))
                .ToList();
        }
    }
}
