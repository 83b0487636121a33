/*
 * Holds an SRV record. Priority, weight and port are read in that order as 16-bit unsigned values,
 * then the target host is read as a domain name. ToString joins all four with spaces, for example
 * "0 5 5060 " followed by the target.
 */
using System.Runtime.Serialization;

namespace ValteMex.IPAM.BusinessObjects.DNS.Records
{
	[DataContract(Name = "RecordSRV", Namespace = "http://www.valtemex.com/ipam")]
	public class RecordSRV : Record
	{
		[DataMember(Name = "Priority")]
		public ushort Priority;
		[DataMember(Name = "Weight")]
		public ushort Weight;
		[DataMember(Name = "Port")]
		public ushort Port;
		[DataMember(Name = "Target")]
		public string Target;

		public RecordSRV(RecordReader rr)
		{
			Priority = rr.ReadUInt16(0);
			Weight = rr.ReadUInt16(0);
			Port = rr.ReadUInt16(0);
			Target = rr.ReadDomainName(rr.RecordSection.StartingPosition, rr.DataOffset);
		}

		public override string ToString()
		{
			return Priority + " " + Weight + " " + Port + " " + Target;
		}
	}
}
