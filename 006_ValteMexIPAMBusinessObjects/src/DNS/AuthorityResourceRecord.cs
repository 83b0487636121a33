/*
 * A DNS authority record that keeps its RecordReader and, on each Data access, reads bytes from
 * the base record's RecordPosition, so nothing is copied at construction.
 */
using System.Runtime.Serialization;
using ValteMex.IPAM.BusinessObjects.DNS;

namespace ValteMex.IPAM.BusinessObjects.DNS
{
    [DataContract(Name = "AuthorityResourceRecord",
                  Namespace = "http://ipam.example/ipam")]
    public class AuthorityResourceRecord : ResourceRecord
    {
        private readonly RecordReader _authorityObj;

        public AuthorityResourceRecord(RecordReader br) : base(br)
        {
            _authorityObj = br;
        }

        public byte[] Data
        {
            get { return _authorityObj.ReadBytesFromPosition(RecordPosition); }
        }
    }
}
