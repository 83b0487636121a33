namespace ValteMex.IPAM.BusinessObjects.DNS.Records
{
	using System.Net;
    using System.Runtime.Serialization;

	/// <summary>
	/// DNS AAAA RECORD
	/// </summary>
	[DataContract(Name = "RecordAAAA", Namespace = "http://www.valtemex.example/ipam")]
	public class RecordAAAA : Record
	{
		/// <summary>
		/// IPv6 address held by the record.
		/// </summary>
		[DataMember(Name = "Address")]
		public IPAddress Address;

		#region Constructor

		/// <summary>
		/// RecordAAAA
		/// </summary>
		/// <param name="rr">The reader positioned at the record data.</param>
		public RecordAAAA(RecordReader rr)
		{
			// Reads eight 16-bit groups in order, always consuming 16 bytes. Hex is written
			// without leading zeros; for example, groups 0x2001, 0x0db8, 0, 0, 0, 0, 0, 1 give
			// "2001:db8:0:0:0:0:0:1".
			string stringIp = string.Format(
				"{0:x}:{1:x}:{2:x}:{3:x}:{4:x}:{5:x}:{6:x}:{7:x}",
				rr.ReadUInt16(),
				rr.ReadUInt16(),
				rr.ReadUInt16(),
				rr.ReadUInt16(),
				rr.ReadUInt16(),
				rr.ReadUInt16(),
				rr.ReadUInt16(),
				rr.ReadUInt16()
			);

			// If parsing fails, Address is left null.
			IPAddress.TryParse(stringIp, out Address);
		}

		#endregion

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		public override string ToString()
		{
			return (Address.ToString());
		}
	}
}
