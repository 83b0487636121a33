/*
 * Address conversion helpers. IPtoString prints IPv6 addresses itself in compressed hex form, and
 * ToStringIPv6 forwards to it. IpToLong and LongToIp move IPv4 addresses to and from host-order
 * integers, and GetSubnetFromIpRange uses those integers to decide whether a from-to range is
 * exactly one CIDR block. GetPreviousIPAddress steps an address down by one through
 * DecrementByteArray, which works on the bytes of either family.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using ValteMex.Common.Net;

namespace Valtemex.IPAM.Common.CommonExt
{
    public static class IPHelperEx
    {

       
        public static string IPtoString(this IPAddress ip)
        {
            if (ip == null)
                throw new ArgumentNullException("ip");

            if (ip.AddressFamily == AddressFamily.InterNetworkV6)
            {
                // Compress longest sequence of zero bits
                byte[] b = ip.GetAddressBytes();
                StringBuilder sb = new StringBuilder(50);
                // start is the byte index where the longest run of zero groups begins and end is
                // that run's length in bytes; both stay -1 when no group is zero, and then no ::
                // is printed.
                int start = -1, end = -1, pos = 0;
                for (int i = 0; i < b.Length; i += 2)
                {
                    if ((b[i] | b[i + 1]) == 0)
                    {
                        int e = 0;
                        // The outer i += 2 then steps past the nonzero group that ended the run,
                        // which cannot start a run.
                        while (i < b.Length && (b[i] | b[i + 1]) == 0)
                        {
                            e += 2;
                            if (e > end)
                            {
                                end = e;
                                start = i - e + 2;
                            }
                            i += 2;
                        }
                    }
                }
                // Now print the address
                bool needColon = false;
                // For 2001:db8:0:0:1:0:0:0 the longest run starts at byte 10 with length 6, so
                // this prints 2001:db8:0:0:1::; between equal runs the first wins because e must
                // exceed end.
                for (int i = 0; i < b.Length; )
                {
                    if (i == start)
                    {
                        sb.Append("::");
                        i += end;
                        // Cleared so the group after :: is not preceded by another colon.
                        needColon = false;
                    }
                    else
                    {
                        if (needColon)
                            sb.Append(':');
                        // Hexadecimal WITHOUT leading zeroes
                        ushort s = (ushort)((b[i] << 8) | b[i + 1]);
                        sb.AppendFormat("{0:x}", s);
                        needColon = true;
                        i += 2;
                    }
                }
                // Appends the zone index as %n only when the address carries a nonzero scope.
                if (ip.ScopeId != 0)
                {
                    sb.Append('%').Append((uint)ip.ScopeId);

                }
                return sb.ToString();
            }
            else
            {
                return ip.ToString();
            }
        }

        public static string ToStringIPv6(this IPAddress address)
        {
            return IPtoString(address);
        }

        public static bool GetSubnetFromIpRange(IPAddress from, IPAddress to, out IPAddress ip, out IPAddress mask, out int cidr)
        {
            if (from == null)
                throw new ArgumentNullException("from");

            if (to == null)
                throw new ArgumentNullException("to");

            if (from.AddressFamily != AddressFamily.InterNetwork)
                throw new ArgumentException(String.Format("addr '{0}' must be ipv4", from.ToString()));

            if (to.AddressFamily != AddressFamily.InterNetwork)
                throw new ArgumentException(String.Format("addr '{0}' must be ipv4", to.ToString()));

            long subnet1 = IpToLong(from);
            long subnet2 = IpToLong(to);
            
            long maskValue = (~(subnet1 ^ subnet2)) & 0xFFFFFFFF;
            mask = LongToIp(maskValue);

            long chkCidr = maskValue;
            cidr = 32;
            while ((chkCidr & 1) == 0 && cidr > 0)
            {
                cidr--;
                chkCidr >>= 1;
            }

            // The result is a subnet only when every bit above the trailing zeros is set, meaning
            // the mask is contiguous. With cidr 0, Pow gives 2^32 - 1, which still fits in a long.
            // The range must also start at the network address and end at the broadcast address.
            var isMask = cidr >= 0 && cidr <= 32 && ((maskValue | (long)(Math.Pow(2, (32 - cidr)) - 1)) == 0xFFFFFFFF)
                && (subnet1 & ~maskValue & 0xFFFFFFFF) == 0 && (subnet2 | maskValue) == 0xFFFFFFFF;
            
            if (isMask)
            {
                ip = IPHelper.GetSubnetAddress(from, mask);
            }
            else
            {
                ip = null;
            }

            return isMask;
        }


        /// <summary>
        /// Find the ip address that immediately precedes the current ip address.
        /// </summary>
        /// <param name="ip">ip address</param>
        public static IPAddress GetPreviousIPAddress(IPAddress ip)
        {
            if (ip == null)
                throw new ArgumentNullException("IP");
            
            var array = ip.GetAddressBytes();
            DecrementByteArray(array);

            return new IPAddress(array);
        }


        public static void DecrementByteArray(byte[] array)
        {
            if (array == null)
                throw new ArgumentNullException("array");

            bool carryover = true;
            for (int ctr = (array.Length - 1); ctr > -1 && carryover; ctr--)
                carryover = unchecked(--array[ctr]) == 0xFF;
        }
      
        public static long IpToLong(string addr)
        {
            IPAddress ip;
            if (!IPHelper.Valid_IP(addr, out ip))
                throw new ArgumentException(String.Format("'{0}' is not a valid IP address", addr));

            return IpToLong(ip);
        }

        public static long IpToLong(IPAddress addr)
        {
             if (addr.AddressFamily != AddressFamily.InterNetwork)
                throw new ArgumentException(String.Format("addr '{0}' must be ipv4", addr.ToString()));

            uint ipToUse = (uint)(IPAddress.NetworkToHostOrder(BitConverter.ToInt32(addr.GetAddressBytes(), 0)));
		return ipToUse;
        }

        public static IPAddress LongToIp(Int64 ipValue)
        {
            // Keeps the low 32 bits, converts them to network order and masks off the sign
            // extension so the IPAddress(long) constructor gets just the four address bytes.
            Int64 netIp = IPAddress.HostToNetworkOrder((int)ipValue);
            return new IPAddress(netIp & 0xffffffff);
        }

       
    }
}
