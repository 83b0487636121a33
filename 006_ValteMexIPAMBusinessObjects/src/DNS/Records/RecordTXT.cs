/*
 * Holds a TXT record's text as one string, read from the reader at its data offset. ToString
 * returns that text unchanged.
 */
using System.Runtime.Serialization;

namespace ValteMex.IPAM.BusinessObjects.DNS.Records
{
    [DataContract(Name = "RecordTXT", Namespace = "http://www.valtemex.com/ipam")]
	public class RecordTXT : Record
	{
        [DataMember(Name = "TxtData")]
		public string TxtData;

		public RecordTXT(RecordReader rr)
		{
			TxtData = rr.ReadString(rr.DataOffset);
		}

		public override string ToString()
		{
			return TxtData;
		}
	}
}
