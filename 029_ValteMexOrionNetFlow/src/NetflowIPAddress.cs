/*
 * Wraps an IPv4 address stored as a 32-bit signed int, converting to and from long and string
 * through IPAddressConvertor. Ordering and equality compare the stored bits as an unsigned number,
 * and the hash code is the stored int itself. Instances come only from the FromInt, FromLong and
 * FromString factories, since the constructor is private.
 */
using System;
using ValteMex.Netflow.Common;

namespace ValteMex.Orion.NetFlow
{
    public struct NetflowIPAddress
    {
        private int _ip;

        private NetflowIPAddress(int ip)
        {
            _ip = ip;
        }

        public UInt32 IP
        {
            // Reinterprets the same bits as unsigned, e.g. an _ip of -1 becomes 4294967295; the
            // comparison operators use this, so that address sorts above 1 rather than below it.
            get { return (uint) _ip; }
        }

        public int ToInt()
        {
            return _ip;
        }

        public long ToLong()
        {
            return IPAddressConvertor.IPAddressIntToLong(_ip);
        }

        public override string ToString()
        {
            long ip = IPAddressConvertor.IPAddressIntToLong(_ip);
            return IPAddressConvertor.IPAddressLong2string(ip);
        }

        public static bool operator >(NetflowIPAddress a, NetflowIPAddress b)
        {
            return a.IP > b.IP;
        }

        public static bool operator >=(NetflowIPAddress a, NetflowIPAddress b)
        {
            return a.IP >= b.IP;
        }

        public static bool operator <=(NetflowIPAddress a, NetflowIPAddress b)
        {
            return a.IP <= b.IP;
        }

        public static bool operator <(NetflowIPAddress a, NetflowIPAddress b)
        {
            return a.IP < b.IP;
        }

        public static bool operator ==(NetflowIPAddress a, NetflowIPAddress b)
        {
            return a.IP == b.IP;
        }

        public static bool operator !=(NetflowIPAddress a, NetflowIPAddress b)
        {
            return a.IP != b.IP;
        }

        public override bool Equals(object obj)
        {
            // Values that are not NetflowIPAddress return false; otherwise == decides, which
            // agrees with GetHashCode because equal IP values mean equal _ip.
            return obj is NetflowIPAddress && this == (NetflowIPAddress) obj;
        }

        public override int GetHashCode()
        {
            return _ip;
        }

        public static NetflowIPAddress FromInt(int ip)
        {
            return new NetflowIPAddress(ip);
        }

        public static NetflowIPAddress FromLong(long ip)
        {
            return FromInt(IPAddressConvertor.IPAddressLongToInt(ip));
        }

        /// <summary>
        /// Parses to long and then narrows to int, so the result matches FromLong on the parsed
        /// value.
        /// </summary>
        public static NetflowIPAddress FromString(string ip)
        {
            return FromLong(IPAddressConvertor.IPAddressString2Long(ip));
        }
    }
}
