using System;
using System.Net;

namespace ValteMex.Common.Net
{
    public static class IPHelper
    {
        /// <summary>
        /// True when both addresses are of one family and first is not above second (equal passes).
        /// </summary>
        public static bool VerifyIncreasingRange(IPAddress first, IPAddress second)
        {
            if (first == null)
                throw new ArgumentNullException("first");
            if (second == null)
                throw new ArgumentNullException("second");
            if (first.AddressFamily != second.AddressFamily)
                return false;

            byte[] a = first.GetAddressBytes();
            byte[] b = second.GetAddressBytes();
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                    return a[i] < b[i];
            }
            return true;
        }

        /// <summary>
        /// The network address: the address with every bit the mask clears set to zero.
        /// </summary>
        public static IPAddress GetSubnetAddress(IPAddress address, IPAddress mask)
        {
            if (address == null)
                throw new ArgumentNullException("address");
            if (mask == null)
                throw new ArgumentNullException("mask");

            byte[] a = address.GetAddressBytes();
            byte[] m = mask.GetAddressBytes();
            if (a.Length != m.Length)
                throw new ArgumentException("address and mask are of different families");

            for (int i = 0; i < a.Length; i++)
                a[i] &= m[i];
            return new IPAddress(a);
        }

        /// <summary>
        /// Parses an IPv4 or IPv6 address; false for null, empty or malformed text.
        /// </summary>
        public static bool Valid_IP(string address, out IPAddress ip)
        {
            ip = null;
            return !String.IsNullOrEmpty(address) && IPAddress.TryParse(address.Trim(), out ip);
        }
    }
}
