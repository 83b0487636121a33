/*
 * Holds a PTR record's target host name, read from the reader as a domain name. ToString returns
 * the name as it was read.
 */
using System.Runtime.Serialization;

namespace ValteMex.IPAM.BusinessObjects.DNS.Records
{
	[DataContract(Name = "RecordPTR", Namespace = "http://www.valtemex.com/ipam")]
	public class RecordPTR : Record
	{
		[DataMember(Name = "PTRDName")]
		public string PTRDName;

		public RecordPTR(RecordReader rr)
		{
			PTRDName = rr.ReadDomainName(rr.RecordSection.StartingPosition, rr.DataOffset);
		}

		public override string ToString()
		{
			return PTRDName;
		}
	}
}
