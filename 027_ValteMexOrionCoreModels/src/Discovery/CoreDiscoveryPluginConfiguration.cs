using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Core.Models.Discovery
{
	/// <summary>
	/// Scan settings for core discovery: address ranges, subnets, host lists and the logins to try.
	/// </summary>
	[System.Serializable]
	[System.Runtime.Serialization.DataContractAttribute(Name = "CoreDiscoveryPluginConfiguration", Namespace = "http://schemas.example/2008/Orion")]
	public class CoreDiscoveryPluginConfiguration : DiscoveryPluginConfigurationBase, ICredentialStorage
	{
		[System.Runtime.Serialization.DataMemberAttribute]
		public System.Collections.Generic.SortedList<int, int> SharedCredentials { get; set; }

		#region ICredentialStorage Members

		[System.Runtime.Serialization.DataMemberAttribute]
		public SerializableCredentialList Credentials { get; set; }

		#endregion

		#region ICredentialStorage Members

		/// <summary>
		/// Credentials without an ID are skipped; a null list yields an empty sequence instead of
		/// throwing.
		/// </summary>
		public IEnumerable<int> GetCredentialList()
		{
			// ToArray makes a snapshot, so later changes to Credentials do not alter the returned
			// IDs.
			return this.Credentials != null ? this.Credentials.Select(item => item.ID).Where(item => item.HasValue).Select(item => item.Value).ToArray() : Enumerable.Empty<int>();
		}

		#endregion

		/// <summary>
		/// Every list starts empty and non-null so callers can add to it without checks.
		/// </summary>
		public CoreDiscoveryPluginConfiguration()
			: base()
		{
			this.SharedCredentials = new SortedList<int, int>();
			this.Credentials = new SerializableCredentialList();
            AddressRange = new List<IPAddressRange>();
            SubnetList = new List<Subnet>();
            BulkList = new List<string>();
		}
	
		/// <summary>
		///  Gets or sets the list of IP address ranges that should be discovered as Addresses.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute]
		public List<IPAddressRange> AddressRange { get; set; }

		/// <summary>
		/// Gets or sets the list of subnets to be discovered.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute]
		public List<Subnet> SubnetList { get; set; }

		/// <summary>
		/// Gets or sets the list of IP address, DNS or combined records to be discovered.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute]
		public List<string> BulkList { get; set; }

		/// <summary>
		/// Not a data member, so it is lost when the object is serialized.
		/// </summary>
		public bool IsBack { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute]
		public int WmiRetries { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute]
		public TimeSpan WmiRetryInterval { get; set; }
	}	
}
