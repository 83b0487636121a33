using System;
using System.Net;
using System.Net.Sockets;

namespace ValteMex.IPAM.DHCP
{
    /// <summary>
    /// Converts between IPv4 addresses and the DHCP_IP_ADDRESS form of dhcpsapi.dll: a DWORD with the
    /// first octet in its highest byte (192.168.1.10 is 0xC0A8010A).
    /// </summary>
    public static class ConvertIP
    {
        public static uint IPv4ToUInt32(IPAddress address)
        {
            if (address == null)
                throw new ArgumentNullException("address");
            if (address.AddressFamily != AddressFamily.InterNetwork)
                throw new ArgumentException(String.Format("'{0}' is not an IPv4 address", address));

            byte[] b = address.GetAddressBytes();
            return ((uint)b[0] << 24) | ((uint)b[1] << 16) | ((uint)b[2] << 8) | b[3];
        }

        public static IPAddress UInt32ToIPv4(uint value)
        {
            return new IPAddress(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value });
        }
    }
}
