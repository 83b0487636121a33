using System;
using System.Data.SqlTypes;
using System.Net;
using System.Net.Sockets;

namespace ValteMex.IPAM.Common
{
    /// <summary>
    /// Stores addresses as SqlGuid values whose SQL Server order is the address order: the 16 bytes of the
    /// IPv6 address (an IPv4 address mapped as ::ffff:a.b.c.d), most significant first, are placed at the
    /// GUID positions SQL Server compares first.
    /// </summary>
    public static class IPStorageHelper
    {
        // GUID byte positions in the order SQL Server compares them, most significant first.
        private static readonly int[] _sqlGuidOrder = { 10, 11, 12, 13, 14, 15, 8, 9, 6, 7, 4, 5, 0, 1, 2, 3 };

        public static SqlGuid IntoSqlGuid(string address)
        {
            if (address == null)
                throw new ArgumentNullException("address");

            return IntoSqlGuid(IPAddress.Parse(address.Trim()));
        }

        public static SqlGuid IntoSqlGuid(this IPAddress address)
        {
            return FromBytes(ToIPv6Bytes(address));
        }

        /// <summary>
        /// First and last address of the network address/cidr (cidr counts IPv4 bits for an IPv4 address).
        /// </summary>
        public static void IPRange(IPAddress address, int cidr, out SqlGuid start, out SqlGuid end)
        {
            byte[] bytes = ToIPv6Bytes(address);
            int bits = address.AddressFamily == AddressFamily.InterNetwork ? 32 : 128;
            if (cidr < 0 || cidr > bits)
                throw new ArgumentOutOfRangeException("cidr", String.Format("CIDR must be between 0 and {0}", bits));

            int prefix = 128 - bits + cidr;
            byte[] first = (byte[])bytes.Clone();
            byte[] last = (byte[])bytes.Clone();
            for (int i = 0; i < 16; i++)
            {
                int keep = Math.Max(0, Math.Min(8, prefix - i * 8));
                byte mask = (byte)(0xFF << (8 - keep));
                first[i] &= mask;
                last[i] |= (byte)~mask;
            }
            start = FromBytes(first);
            end = FromBytes(last);
        }

        private static byte[] ToIPv6Bytes(IPAddress address)
        {
            if (address == null)
                throw new ArgumentNullException("address");

            if (address.AddressFamily == AddressFamily.InterNetworkV6)
                return address.GetAddressBytes();
            if (address.AddressFamily != AddressFamily.InterNetwork)
                throw new ArgumentException(String.Format("'{0}' is not an IPv4 or IPv6 address", address));

            byte[] bytes = new byte[16];
            bytes[10] = bytes[11] = 0xFF;
            Array.Copy(address.GetAddressBytes(), 0, bytes, 12, 4);
            return bytes;
        }

        private static SqlGuid FromBytes(byte[] addressBytes)
        {
            byte[] guid = new byte[16];
            for (int i = 0; i < 16; i++)
                guid[_sqlGuidOrder[i]] = addressBytes[i];
            return new SqlGuid(guid);
        }
    }
}
