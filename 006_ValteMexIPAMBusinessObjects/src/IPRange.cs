/*
 * Holds a start and end IPAddress plus a Count. Only StartIp and EndIp carry DataMember, so Count
 * is not serialized, and none of the constructors set it. The string constructor parses both ends
 * with IPAddress.TryParse, which accepts IPv4 or IPv6, and throws ArgumentException naming the
 * argument that failed.
 */
using System.Net;
using System.Runtime.Serialization;

namespace ValteMex.IPAM.BusinessObjects
{
    [DataContract]
    public class IpRange
    {
        private IPAddress _startIp;
        private IPAddress _endIp;
        private int _count;

        [DataMember]
        public  IPAddress StartIp 
        {
            get { return _startIp; }
            set { _startIp = value; }
        }
        [DataMember]
        public IPAddress EndIp
        {
            get { return _endIp; }
            set { _endIp = value; }
        }
        public int Count
        {
            get { return _count; }
            set { _count = value; }
        }

        public IpRange()
        {
        }

        public IpRange(IPAddress startIp, IPAddress EndIp)
        {
            StartIp = startIp;
            this.EndIp = EndIp;
        }

        public IpRange(string startIp, string EndIp)
        {
            IPAddress startAddress;
            bool result = IPAddress.TryParse(startIp, out startAddress);
            // The start is checked first, so when both strings are invalid the exception names
            // startIp.
            if (!result) throw new System.ArgumentException("startIp");

            IPAddress endAddress;
            result = IPAddress.TryParse(EndIp, out endAddress);
            if (!result) throw new System.ArgumentException("endIp");
            
            StartIp = startAddress;
            this.EndIp = endAddress;

        }
    }
}
