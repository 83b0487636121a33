/*
 * Holds an MX record: a 16-bit preference is read first, then the exchange host is read as a
 * domain name. ToString joins the two with a space, so preference 10 prints as "10 " followed by
 * the name.
 */
using System.Runtime.Serialization;

namespace ValteMex.IPAM.BusinessObjects.DNS.Records
{
	[DataContract(Name = "RecordMX", Namespace = "http://www.valtemex.com/ipam")]
	public class RecordMX : Record
	{
		[DataMember(Name = "Preference")]
		public ushort Preference;
		[DataMember(Name = "Exchange")]
		public string Exchange;

		public RecordMX(RecordReader rr)
		{
			Preference = rr.ReadUInt16(0);
			Exchange = rr.ReadDomainName(rr.RecordSection.StartingPosition, rr.DataOffset);
		}

		public override string ToString()
		{
			return Preference + " " + Exchange;
		}
	}
}
