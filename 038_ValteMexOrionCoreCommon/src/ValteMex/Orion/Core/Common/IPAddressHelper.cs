using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// IP addresses as the database stores them in text columns such as Nodes.IP_Address.
    /// </summary>
    public static class IPAddressHelper
    {
        /// <summary>
        /// A whole IPv4 address (four decimal parts) or IPv6 address in its standard text form (e.g.
        /// "010.0.0.1" gives "10.0.0.1"); any other text, such as a pattern with wildcards, is returned as it is.
        /// </summary>
        public static string ToStringIp(string ip)
        {
            if (String.IsNullOrEmpty(ip))
                return ip;

            string[] parts = ip.Trim().Split('.');
            var bytes = new byte[4];
            if (parts.Length == 4)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (!Byte.TryParse(parts[i], NumberStyles.None, CultureInfo.InvariantCulture, out bytes[i]))
                        return ip;
                }
                return new IPAddress(bytes).ToString();
            }

            IPAddress address;
            return ip.Contains(":") && IPAddress.TryParse(ip.Trim(), out address) && address.AddressFamily == AddressFamily.InterNetworkV6
                ? address.ToString() : ip;
        }
    }
}
