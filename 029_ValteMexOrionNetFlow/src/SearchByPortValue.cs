/*
 * Immutable key pairing a port with an interface ID, with value equality and an ordering by port
 * first, then interface ID.
 */
using System;

namespace ValteMex.Orion.NetFlow
{
    internal struct SearchByPortValue : IComparable<SearchByPortValue>, IComparable
    {
        public int Port
        {
            get { return _port; }
        }
        public int InterfaceID
        {
            get { return _interfaceID; }
        }

        public SearchByPortValue(int port, int interfaceID)
        {
            _port = port;
            _interfaceID = interfaceID;
        }

        public override int GetHashCode()
        {
            // Shifts the interface ID left by 16 bits and ORs in the port before hashing as a
            // long; interface 3 and port 80 give 196688.
            long combo = (long)((_interfaceID << 16) | _port);
            return combo.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Only another SearchByPortValue can be compared; any other type raises
            // ArgumentException.
            if (obj.GetType() != typeof(SearchByPortValue)) throw new ArgumentException("Object to compare to isn't a SearchByAddressValue");

            SearchByPortValue val = (SearchByPortValue)obj;
            return (_port == val.Port && _interfaceID == val.InterfaceID);
        }

        public int CompareTo(object obj)
        {
            if (obj.GetType() != typeof(SearchByPortValue)) throw new ArgumentException("Object to compare to isn't a SearchByPortValue");
            SearchByPortValue val = (SearchByPortValue)obj;
            return CompareTo(val);
        }

        public int CompareTo(SearchByPortValue other)
        {
            // Port decides first, so (80, 9) sorts before (443, 1); equal ports fall back to
            // interface ID.
            if (Port < other.Port) return -1;
            if (Port > other.Port) return 1;

            if (InterfaceID < other.InterfaceID) return -1;
            if (InterfaceID > other.InterfaceID) return 1;

            return 0;
        }

        readonly int _port;
        readonly int _interfaceID;
    }
}
