/*
 * Pairs an address string with its AddressType, serialized as the hostAddress contract. The
 * parameterless constructor gives an empty string and None, while the other constructor rejects a
 * null address.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ValteMex.JobEngine
{
	[DataContract(Name="hostAddress", Namespace="http://schemas.valtemex.com/2008/03/jobengine")]
	public class HostAddress
	{
		public HostAddress()
		{
			address = string.Empty;
			addressType = AddressType.None;
		}

		public HostAddress(string address, AddressType type)
		{
			if (address == null)
				throw new ArgumentNullException("address");

			this.address = address;
			addressType = type;
		}

		public string Address
		{
			get { return address; }
			set { address = value; }
		}

		public AddressType AddressType
		{
			get { return addressType; }
			set { addressType = value; }
		}

		/// <summary>
		/// Both members share Order 1, so the serializer writes them alphabetically: address, then
		/// addressType.
		/// </summary>
		[DataMember(Name="address", Order=1)]
		private string address;
		[DataMember(Name="addressType", Order=1)]
		private AddressType addressType;
	}
}
