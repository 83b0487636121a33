using System.Runtime.Serialization;
using ValteMex.IPAM.BusinessObjects.DNS.Records;

namespace ValteMex.IPAM.BusinessObjects.DNS
{
    /// <summary>
    /// A resource record of a DNS message (RFC 1035, 4.1.3): owner name, type, class, TTL and the
    /// data, decoded into the Record of its type.
    /// </summary>
    [DataContract(Name = "ResourceRecord", Namespace = "http://ipam.example/ipam")]
    public class ResourceRecord
    {
        [DataMember(Name = "Name")]
        public string Name;
        [DataMember(Name = "Type")]
        public Type Type;
        [DataMember(Name = "Class")]
        public Class Class;
        [DataMember(Name = "TTL")]
        public uint TTL;
        [DataMember(Name = "RDLength")]
        public ushort RDLength;
        [DataMember(Name = "Record")]
        public Record Record;

        public RecordPosition RecordPosition { get; private set; }

        /// <summary>
        /// Reads the record at the reader's position and leaves the reader after its data.
        /// </summary>
        public ResourceRecord(RecordReader rr)
        {
            Name = rr.ReadDomainName();
            Type = (Type)rr.ReadUInt16();
            Class = (Class)rr.ReadUInt16();
            TTL = rr.ReadUInt32();
            RDLength = rr.ReadUInt16();
            RecordPosition = new RecordPosition(rr.Position, RDLength);
            Record = rr.ReadRecord(Type, RDLength);
        }

        public override string ToString()
        {
            return string.Format("{0} {1} {2} {3} {4}", Name, TTL, Class, Type, Record);
        }
    }
}
