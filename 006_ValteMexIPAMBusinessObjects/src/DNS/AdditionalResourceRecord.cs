/*
 * A DNS resource record from the additional section, built entirely by the ResourceRecord base
 * constructor from the given reader, with nothing added.
 */
using System.Runtime.Serialization;
using ValteMex.IPAM.BusinessObjects.DNS;

namespace ValteMex.IPAM.BusinessObjects.DNS
{
    [DataContract(Name = "AdditionalResourceRecord",
                  Namespace = "http://ipam.example/ipam")]
    public class AdditionalResourceRecord : ResourceRecord
    {
        public AdditionalResourceRecord(RecordReader br) : base(br)
        {
        }
    }
}
