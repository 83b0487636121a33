/*
 * Holds a DNS TXT record's text, read as one string from a RecordReader and shown wrapped in
 * double quotes.
 */
using System.Runtime.Serialization;

namespace ValteMex.IPAM.BusinessObjects.DNS.Records
{
    [DataContract(Name = "RecordTXT", Namespace = "http://www.valtemex.com/ipam")]
    public class RecordTXT : Record
    {
        [DataMember(Name = "Txt")]
        public string Txt;

        public RecordTXT(RecordReader rr)
        {
            Txt = rr.ReadString();
        }

        public override string ToString()
        {
            return string.Format("\"{0}\"", Txt);
        }
    }
}
