/*
 * Holds one flow detail record with its endpoints, ports, type of service, interfaces, protocol,
 * AS numbers and start time, plus packet and byte totals and an application ID. Equals,
 * GetHashCode and GetHashString all use the same eleven key fields: start time, both IP sort
 * values, both ports, ToS, both interface IDs, protocol and both AS numbers. Two rows that differ
 * only in their totals or application ID therefore compare equal and hash alike.
 */
using System;
using System.Text;

namespace ValteMex.Orion.NetFlow.AutoFlushing
{
    /// <summary>
    /// This class is created for inserting detail data to databas
    /// </summary>
    public class NetFlowDetailRow
    {
        private int _sourcePort;
        private int _destPort;
        private int _toS;

        private int _interfaceIDRx;
        private int _interfaceIDTx;

        private int _sourceIPSort;
        private int _destIPSort;

        /// <summary>
        /// Totals are floats, so large counts lose precision: above 16,777,216 (2^24), not every
        /// whole number can be stored exactly.
        /// </summary>
        private float _totalPackets;
        private float _totalBytes;

        private DateTime _startTime;

        private byte _protocol;

        /// <summary>
        /// Not part of Equals, GetHashCode or GetHashString.
        /// </summary>
        private int _applicationID;

        private int _sourceAS;
        private int _destAS;

        public DateTime StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }

        public int SourceIPSort
        {
            get { return _sourceIPSort; }
            set { _sourceIPSort = value; }
        }

        public int SourcePort
        {
            get { return _sourcePort; }
            set { _sourcePort = value; }
        }

        public int DestIPSort
        {
            get { return _destIPSort; }
            set { _destIPSort = value; }
        }

        public int DestPort
        {
            get { return _destPort; }
            set { _destPort = value; }
        }

        public int ToS
        {
            get { return _toS; }
            set { _toS = value; }
        }

        public int InterfaceIDRx
        {
            get { return _interfaceIDRx; }
            set { _interfaceIDRx = value; }
        }

        public int InterfaceIDTx
        {
            get { return _interfaceIDTx; }
            set { _interfaceIDTx = value; }
        }

        public byte Protocol
        {
            get { return _protocol; }
            set { _protocol = value; }
        }

        public float TotalPackets
        {
            get { return _totalPackets; }
            set { _totalPackets = value; }
        }

        public float TotalBytes
        {
            get { return _totalBytes; }
            set { _totalBytes = value; }
        }

        public int ApplicationId
        {
            get { return _applicationID; }
            set { _applicationID = value; }
        }

        public int SourceAS
        {
            get { return _sourceAS; }
            set { _sourceAS = value; }
        }

        public int DestAS
        {
            get { return _destAS; }
            set { _destAS = value; }
        }

        /// <summary>
        /// Compares only the eleven key fields and ignores the totals and application ID. A null
        /// argument gives false, and the same instance gives true without checking any fields.
        /// </summary>
        public bool Equals(NetFlowDetailRow obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return obj._startTime.Equals(_startTime) && obj._sourceIPSort == _sourceIPSort 
                && obj._sourcePort == _sourcePort && obj._destIPSort == _destIPSort && obj._destPort == _destPort 
                && obj._toS == _toS && obj._interfaceIDRx == _interfaceIDRx && obj._interfaceIDTx == _interfaceIDTx 
                && obj._protocol == _protocol && obj._sourceAS == _sourceAS && obj._destAS == _destAS;
        }

        /// <summary>
        /// Requires the exact runtime type, so an instance of a derived class never equals a
        /// NetFlowDetailRow through this overload.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != typeof(NetFlowDetailRow)) return false;
            return Equals((NetFlowDetailRow)obj);
        }

        /// <summary>
        /// Static, so a hash can be computed from raw values without building a row. The instance
        /// overload passes its fields in this order, so for a row the results match. The IP
        /// parameters are long and the int fields widen implicitly.
        /// </summary>
        public static int GetHashCode(DateTime startTime, long sourceIPSort, int sourcePort, long destIPSort, int destPort, int toS, int interfaceIDRx, int interfaceIDTx, byte protocol, int sourceAS, int destAS)
        {
            // Each field is folded in as multiply-then-XOR. Unchecked lets the multiplications
            // wrap rather than raise OverflowException under a checked build setting. Example:
            // with result 1 and a sourceIPSort hash of 5, the next value is 43 ^ 5 = 46.
            unchecked
            {
                int result = startTime.GetHashCode();
                result = (result * 43) ^ sourceIPSort.GetHashCode();
                result = (result * 43) ^ sourcePort;
                result = (result * 43) ^ destIPSort.GetHashCode();
                result = (result * 43) ^ destPort;
                result = (result * 43) ^ toS;
                result = (result * 43) ^ interfaceIDRx;
                result = (result * 43) ^ interfaceIDTx;
                result = (result * 43) ^ protocol.GetHashCode();
                result = (result * 43) ^ sourceAS;
                result = (result * 43) ^ destAS;
                return result;
            }
        }

        public override int GetHashCode()
        {
            return GetHashCode(_startTime, _sourceIPSort, _sourcePort, _destIPSort, _destPort, _toS, _interfaceIDRx, _interfaceIDTx, _protocol, _sourceAS, _destAS);
        }

        /// <summary>
        /// Formats each key field as uppercase hex separated by '|', using the start time's hash
        /// rather than its ticks. Negative ints print as two's complement, so -1 becomes FFFFFFFF;
        /// a port of 80 prints as 50 and protocol 6 prints as 6.
        /// </summary>
        public string GetHashString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0:X}|{1:X}|{2:X}|{3:X}|{4:X}|{5:X}|{6:X}|{7:X}|{8:X}|{9:X}|{10:X}", _startTime.GetHashCode(), _sourceIPSort, _sourcePort, _destIPSort, _destPort, _toS, _interfaceIDRx, _interfaceIDTx, _protocol, _sourceAS, _destAS);
            return sb.ToString();
        }
    }
}
