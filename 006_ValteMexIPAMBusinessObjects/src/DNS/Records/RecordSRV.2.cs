/*
 * Holds an SRV record's priority, weight, port and target host for data-contract serialization.
 * The constructor reads them from a RecordReader, and ToString prints the four values separated by
 * spaces.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.IPAM.BusinessObjects.DNS.Records 
{
	#region Records
	[DataContract(Name = "RecordSRV", Namespace = "http://ipam.example/ipam")]
	public class RecordSRV : Record 
	{
		[DataMember(Name = "Priority")]
		public UInt16 Priority;
		[DataMember(Name = "Weight")]
		public UInt16 Weight;
		[DataMember(Name = "Port")]
		public UInt16 Port;
		[DataMember(Name = "Target")]
		public string Target;

		/// <summary>
		/// The reads follow wire order: three 16-bit values, then the domain name. Reordering them
		/// would shift every field.
		/// </summary>
		public RecordSRV(RecordReader rr) {
			Priority = rr.ReadUInt16();
			Weight = rr.ReadUInt16();
			Port = rr.ReadUInt16();
			Target = rr.ReadDomainName();
		}

		public override string ToString() 
		{
			return string.Format("{0} {1} {2} {3}", Priority, Weight, Port, Target);
		}
	}
	#endregion
}
