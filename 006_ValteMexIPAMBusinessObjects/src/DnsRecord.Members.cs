using System;

namespace ValteMex.IPAM.BusinessObjects
{
	public partial class DnsRecord
	{
		#region IValidate Members

		/// <summary>
		/// A record is valid when it has a name and a known record type.
		/// </summary>
		public bool IsValid
		{
			get { return !String.IsNullOrEmpty(this.Name) && this.Type != DNS.Type.Unknown; }
		}

		public void Validate()
		{
			if (String.IsNullOrEmpty(this.Name))
				throw new ArgumentException("DNS record name must not be empty", "Name");
			if (this.Type == DNS.Type.Unknown)
				throw new ArgumentException("DNS record type must be set", "Type");
		}

		#endregion
	}
}
