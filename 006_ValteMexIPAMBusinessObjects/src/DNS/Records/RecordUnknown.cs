/*
 * Keeps raw bytes for record types that have no class of their own. A 16-bit value is read with
 * ReadUInt16(-2), and that many bytes are copied into RData.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.IPAM.BusinessObjects.DNS.Records
{
	[DataContract(Name = "RecordUnknown", Namespace = "http://www.valtemex.com/ipam")]
	public class RecordUnknown : Record
	{
		[DataMember(Name = "RData")]
		public byte[] RData;

		public RecordUnknown(RecordReader rr)
		{
			var size = rr.ReadUInt16(-(sizeof(UInt16) * 1));
			RData = rr.ReadBytes(size);
		}

		public override string ToString()
		{
			return "(unknown data)";
		}
	}
}
