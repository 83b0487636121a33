/*
 * Holds an NS record's name-server host, read from the reader as a domain name. ToString returns
 * that name unchanged.
 */
using System.Runtime.Serialization;

namespace ValteMex.IPAM.BusinessObjects.DNS.Records
{
	[DataContract(Name = "RecordNS", Namespace = "http://www.valtemex.com/ipam")]
	public class RecordNS : Record
	{
		[DataMember(Name = "NSDName")]
		public string NSDName;

		public RecordNS(RecordReader rr)
		{
			NSDName = rr.ReadDomainName(rr.RecordSection.StartingPosition, rr.DataOffset);
		}

		public override string ToString()
		{
			return NSDName;
		}
	}
}
