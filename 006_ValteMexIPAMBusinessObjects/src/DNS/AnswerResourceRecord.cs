/*
 * A DNS answer record that keeps the RecordReader it was parsed from, exposes that reader's raw
 * bytes as Data, and carries a serialized Deleted flag that starts false.
 */
using System.Runtime.Serialization;
using ValteMex.IPAM.BusinessObjects.DNS;

namespace ValteMex.IPAM.BusinessObjects.DNS
{
    [DataContract(Name = "AnswerResourceRecord",
                  Namespace = "http://ipam.example/ipam")]
    public class AnswerResourceRecord : ResourceRecord
    {
        private readonly RecordReader _answerObj;

        [DataMember(Name = "Deleted")]
        public bool Deleted;
        public AnswerResourceRecord(RecordReader br)
            : base(br)
        {
            _answerObj = br;
            Deleted = false;
        }

        public byte[] Data
        {
            get { return _answerObj.RawData; }
        }
    }
}
