using System;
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
        /// A whole IPv4 (four parts) or IPv6 address in its standard text form (e.g. "010.0.0.1" gives
        /// "10.0.0.1"); any other text, such as a pattern with wildcards, is returned as it is.
        /// </summary>
        public static string ToStringIp(string ip)
        {
            IPAddress address;
            if (String.IsNullOrEmpty(ip) || !IPAddress.TryParse(ip.Trim(), out address))
                return ip;
            if (address.AddressFamily == AddressFamily.InterNetwork && ip.Split('.').Length != 4)
                return ip;
            return address.ToString();
        }
    }
}
