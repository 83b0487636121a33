using System;
using ValteMex.Netflow.Common;

namespace ValteMex.Orion.NetFlow {
    /// <summary>
    /// A type-safe representation of a NetFlow IP Address.
    /// </summary>
    public struct NetflowIPAddress {
        /// <summary>
        /// The address is kept as the raw 32 bits; default(NetflowIPAddress) holds 0.
        /// </summary>
        private Int32 _ip;

        private NetflowIPAddress(Int32 ip) {
            _ip = ip;
        }

        /// <summary>
        /// Gets the IPv4 address value.
        /// </summary>
        public UInt32 IP { get { return (UInt32) _ip; } }

        /// <summary>
        /// Gets the IPv4 address value as <see cref="Int32"/>.
        /// </summary>
        /// <remarks>
        /// This can be used to when <see cref="FromInt"/> has been used when instantiating <see cref="NetflowIPAddress"/>.
        /// </remarks>
        /// <returns>The IPv4 address value.</returns>
        public Int32 ToInt() {
            return _ip;
        }

        /// <summary>
        /// Gets the IPv4 address value in <see cref="Int64"/>.
        /// </summary>
        /// <returns>The IPv4 address value.</returns>
        public Int64 ToLong() {
            return IPAddressConvertor.IPAddressIntToLong(_ip);
        }

        /// <summary>
        /// Gets the string representation of the IP Address.
        /// </summary>
        /// <returns>A <see cref="String"/> representing the IP Address.</returns>
        public override string ToString() {
            Int64 value;
            value = IPAddressConvertor.IPAddressIntToLong(_ip);
            return IPAddressConvertor.IPAddressLong2string(value);
        }

        /// <summary>
        /// Comparisons use the unsigned IP value, so an address whose stored Int32 is negative
        /// sorts above every non-negative one.
        /// </summary>
        public static bool operator >(NetflowIPAddress a, NetflowIPAddress b) {
            return a.IP > b.IP;
        }

        public static bool operator >=(NetflowIPAddress a, NetflowIPAddress b) {
            return a.IP >= b.IP;
        }

        public static bool operator <=(NetflowIPAddress a, NetflowIPAddress b) {
            return a.IP <= b.IP;
        }

        public static bool operator <(NetflowIPAddress a, NetflowIPAddress b) {
            return a.IP < b.IP;
        }

        public static bool operator ==(NetflowIPAddress a, NetflowIPAddress b) {
            return a.IP == b.IP;
        }

        public static bool operator !=(NetflowIPAddress a, NetflowIPAddress b) {
            return a.IP != b.IP;
        }

        public override bool Equals(object obj) {
            // Only a boxed NetflowIPAddress can match; null or any other type gives false.
            return obj is NetflowIPAddress && this == (NetflowIPAddress) obj;
        }

        /// <summary>
        /// The raw stored value is the hash, which agrees with equality because both use the same
        /// 32 bits.
        /// </summary>
        public override int GetHashCode() {
            return _ip;
        }

        public static NetflowIPAddress FromInt(Int32 ip) {
            return new NetflowIPAddress(ip);
        }

        /// <summary>
        /// Range handling for values outside 32 bits is left to IPAddressConvertor.
        /// </summary>
        public static NetflowIPAddress FromLong(Int64 ip) {
            return FromInt(IPAddressConvertor.IPAddressLongToInt(ip));
        }

        /// <summary>
        /// The text is parsed to a long first and then narrowed to the stored int.
        /// </summary>
        public static NetflowIPAddress FromString(string ip) {
            return FromLong(IPAddressConvertor.IPAddressString2Long(ip));
        }
    }
}
