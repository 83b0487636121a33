using System;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// An address seen on an interface. Equal when address and interface are; ordered by address, then
    /// by InterfaceID.
    /// </summary>
    internal struct SearchByAddressValue : IEquatable<SearchByAddressValue>
    {
        readonly int _ipAddressSort;
        readonly int _interfaceID;

        public SearchByAddressValue(int ipAddressSort, int interfaceID)
        {
            _ipAddressSort = ipAddressSort;
            _interfaceID = interfaceID;
        }

        public int IPAddressSort
        {
            get { return _ipAddressSort; }
        }

        public int InterfaceID
        {
            get { return _interfaceID; }
        }

        /// <summary>
        /// Equal exactly when both fields are, which keeps it consistent with GetHashCode.
        /// </summary>
        public bool Equals(SearchByAddressValue other)
        {
            return _ipAddressSort == other._ipAddressSort && _interfaceID == other._interfaceID;
        }

        public override bool Equals(object obj)
        {
            return obj is SearchByAddressValue && Equals((SearchByAddressValue)obj);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply wrap even in a checked build. Address 1, interface 5
            // gives 397 ^ 5 = 392.
            return unchecked(_ipAddressSort * 397 ^ _interfaceID);
        }
    }
}
