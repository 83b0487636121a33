namespace ValteMex.IPAM.BusinessObjects.DNS.Records
{
	using System.Runtime.Serialization;

	/// <summary>
	/// DNS PTR RECORD
	/// </summary>
	[DataContract(Name = "RecordPTR", Namespace = "http://www.valtemex.example/ipam")]
	public class RecordPTR : Record
	{
		/// <summary>
		/// Domain name the pointer record refers to.
		/// </summary>
		[DataMember(Name = "PTRDName")]
		public string PTRDName;

		#region Constructor

		/// <summary>
		/// RecordPTR
		/// </summary>
		/// <param name="rr">The reader positioned at the record data.</param>
		public RecordPTR(RecordReader rr)
		{
			// Reads the name from the reader's current position, consuming the record data.
			PTRDName = rr.ReadDomainName();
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
			// The name is returned as read. It is null only if the reader returned null.
			return (PTRDName);
		}
	}
}
