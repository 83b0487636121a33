/*
 * Holds a DNS canonical-name record: the constructor reads the target domain name from a
 * RecordReader, and ToString returns that name.
 */
using System.Runtime.Serialization;

namespace ValteMex.IPAM.BusinessObjects.DNS.Records
{
	[DataContract(Name = "RecordCNAME", Namespace = "http://www.valtemex.com/ipam")]
	public class RecordCNAME : Record
	{
		[DataMember(Name = "CName")]
		public string CName;

		public RecordCNAME(RecordReader rr)
		{
			this.CName = rr.ReadDomainName();
		}

		public override string ToString()
		{
			return this.CName;
		}
	}
}
