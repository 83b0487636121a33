/*
 * Holds the name-server domain name of a DNS NS record. The name is read once from a RecordReader
 * in the constructor, and ToString returns it unchanged.
 */
using System.Runtime.Serialization;

namespace ValteMex.IPAM.BusinessObjects.DNS.Records
{
	[DataContract(Name = "RecordNS", Namespace = "http://www.valtemex.com/ipam")]
	public class RecordNS : Record
	{
		[DataMember(Name = "NSDName")]
		public string NSDName;

		public RecordNS(RecordReader rr) : base()
		{
			NSDName = rr.ReadDomainName();
		}

		public override string ToString()
		{
			return NSDName;
		}
	}
}
