/*
 * Holds an IPv4 A record. The constructor takes four bytes from the reader, formats them as dotted
 * decimal and parses the result into Address, so 192,0,2,1 becomes 192.0.2.1.
 */
using System.Net;
using System.Runtime.Serialization;

namespace ValteMex.IPAM.BusinessObjects.DNS.Records
{
	[DataContract(Name = "RecordA", Namespace = "http://www.valtemex.com/ipam")]
	public class RecordA : Record
	{
		[DataMember(Name = "Address")]
		public IPAddress Address;

		public RecordA(RecordReader rr)
		{
			IPAddress.TryParse(string.Format("{0}.{1}.{2}.{3}", rr.ReadByte(), rr.ReadByte(), rr.ReadByte(), rr.ReadByte()), out Address);
		}

		public override string ToString()
		{
			return Address.ToString();
		}
	}
}
