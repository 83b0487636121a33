/*
 * Holds an SOA record. The constructor reads two domain names, then an unsigned 32-bit serial,
 * then four signed 32-bit timers, in that order, which matches the standard SOA data layout.
 * ToString prints all seven values separated by single spaces, with the names first.
 */
using System.Runtime.Serialization;

namespace ValteMex.IPAM.BusinessObjects.DNS.Records
{
	[DataContract(Name = "RecordSOA", Namespace = "http://www.valtemex.com/ipam")]
	public class RecordSOA : Record
	{
		[DataMember(Name = "MName")]
		public string MName;
		[DataMember(Name = "RName")]
		public string RName;
		[DataMember(Name = "Serial")]
		public uint Serial;
		[DataMember(Name = "Refresh")]
		public int Refresh;
		[DataMember(Name = "Retry")]
		public int Retry;
		[DataMember(Name = "Expire")]
		public int Expire;
		[DataMember(Name = "TTL")]
		public int TTL;

		public RecordSOA(RecordReader rr)
		{
			MName = rr.ReadDomainName(rr.RecordSection.StartingPosition, rr.DataOffset);
			RName = rr.ReadDomainName(rr.RecordSection.StartingPosition, rr.DataOffset);
			Serial = rr.ReadUInt32(0);
			Refresh = rr.ReadInt32(0);
			Retry = rr.ReadInt32(0);
			Expire = rr.ReadInt32(0);
			TTL = rr.ReadInt32(0);
		}

		public override string ToString()
		{
			return MName + " " + RName + " " + Serial + " " + Refresh + " " + Retry + " " + Expire + " " + TTL;
		}
	}
}
