using System;
using ValteMex.IPAM.BusinessObjects;
using System.Runtime.Serialization;

namespace ValteMex.IPAM.BusinessObjects.DNS.Records
{
    /// <summary>
    /// DNS record type SOA, corresponds to RFC1035 records format    
    /// </summary>
    [DataContract(Name = "RecordSOA", Namespace = "http://www.vendor.example/ipam")]
    public class RecordSOA : Record
    {
        /// <summary>
        /// The domain-name of the name server that was the
        //        original or primary source of data for this zone
        /// </summary>
        [DataMember]
        public string MName;

        /// <summary>
        /// A domain-name which specifies the mailbox of the
        //        person responsible for this zone.
        /// </summary>
        [DataMember]
        public string RName;

        /// <summary>
        /// The unsigned 32 bit version number of the original copy
        //        of the zone.  Zone transfers preserve this value.  This
        //        value wraps and should be compared using sequence space
        //        arithmetic.
        /// </summary>
        [DataMember]
        public uint Serial;
        
        /// <summary>
        /// A 32 bit time interval before the zone should be
        //        refreshed.
        /// </summary>
        [DataMember]
        public uint Refresh;

        /// <summary>
        /// A 32 bit time interval that should elapse before a
        //        failed refresh should be retried.
        /// </summary>
        [DataMember]
        public uint Retry;

        /// <summary>
        /// A 32 bit time value that specifies the upper limit on
        //        the time interval that can elapse before the zone is no
        //        longer authoritative.
        /// </summary>
        [DataMember]
        public uint Expire;

        /// <summary>
        /// The unsigned 32 bit minimum TTL field that should be
        //        exported with any RR from this zone.
        /// </summary>
        [DataMember]
        public uint Minimum;

        /// <summary>
        /// Position of the Serial Number
        /// </summary>
        [DataMember]
        public int SerialNoRecordPosition;

        /// <summary>
        /// Creates new instance of DNS Record of type of SOA
        /// </summary>
        /// <param name="rr">Object of the <see cref="RecordReader"/> for reading RDATA in DNS format</param>
        public RecordSOA(RecordReader rr)
        {
            // The fields are read in wire order: two domain names, then five unsigned 32-bit
            // values. Changing the order shifts every value after the change.
            this.MName = rr.ReadDomainName();
            this.RName = rr.ReadDomainName();
            // The reader's position is captured just before the serial is read. Because both names
            // before it vary in length, this offset differs from record to record.
            this.SerialNoRecordPosition = rr.Position;
            // Serial numbers wrap, so a larger value is not always the newer one; for example, 0
            // follows 4294967295.
            this.Serial = rr.ReadUInt32();
            this.Refresh = rr.ReadUInt32();
            this.Retry = rr.ReadUInt32();
            this.Expire = rr.ReadUInt32();
            this.Minimum = rr.ReadUInt32();
        }

        public override string ToString()
        {
            // The fields are printed space-separated in wire order. A null name prints as an empty
            // string, which leaves a double space.
            return string.Format("{0} {1} {2} {3} {4} {5} {6}", 
                this.MName, this.RName, this.Serial, this.Refresh,
                this.Retry, this.Expire, this.Minimum);
        }
    }
}
