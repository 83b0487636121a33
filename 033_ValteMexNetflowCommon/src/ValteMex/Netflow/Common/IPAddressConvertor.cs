/*
 * IPAddressString2Long and IPAddressToLong pack the four address bytes into a long and refuse IPv6
 * with ArgumentException, IPAddressLong2string unpacks them again, and the int forms only
 * reinterpret the same 32 bits.
 */
using System;
using System.Net;

namespace ValteMex.Netflow.Common
{
    /// <summary>
    /// IPv4 addresses as a long (0..2^32-1, first octet highest), as an int holding the same 32 bits, and as text.
    /// </summary>
    public static class IPAddressConvertor
    {
        public static long IPAddressToLong(IPAddress address)
        {
            byte[] bytes = address.GetAddressBytes();
            if (bytes.Length != 4)
                throw new ArgumentException("Not an IPv4 address: " + address, "address");
            return ((long)bytes[0] << 24) | ((long)bytes[1] << 16) | ((long)bytes[2] << 8) | bytes[3];
        }

        public static long IPAddressIntToLong(int ip)
        {
            // Going through uint maps -1 to 4294967295 instead of keeping it negative.
            return (uint)ip;
        }

        public static int IPAddressLongToInt(long ip)
        {
            // Keeps the low 32 bits, so 4294967295 gives -1.
            return unchecked((int)(uint)ip);
        }

        public static string IPAddressLong2string(long ip)
        {
            return string.Format("{0}.{1}.{2}.{3}", (ip >> 24) & 0xFF, (ip >> 16) & 0xFF, (ip >> 8) & 0xFF, ip & 0xFF);
        }

        public static long IPAddressString2Long(string ip)
        {
            return IPAddressToLong(IPAddress.Parse(ip));
        }
    }
}
