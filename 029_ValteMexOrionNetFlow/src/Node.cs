/*
 * Holds one flow source node's id, address, managed state, DNS name and ICMP and primary-address
 * flags. Equality and hashing use only id, IP address and the unmanaged flag. Unmanaged, DnsName,
 * IsIcmp, FlowVersion and FlowType stay settable after construction. Changing Unmanaged changes
 * the hash code, so it must not change while the node sits in a hashed collection.
 */
using System;
using ValteMex.Logging;
using ValteMex.Netflow.Common;

namespace ValteMex.Orion.NetFlow
{
	internal sealed class Node
	{
		private readonly int _id;
		private readonly string _ipAddress;
		private bool _unmanaged;
		private string _dnsName;
		private bool _isIcmp;
		private readonly bool _isPrimaryIpAddress;

		/// <summary>
		/// This shorter constructor leaves DnsName null and IsIcmp and IsPrimaryIpAddress false.
		/// </summary>
		public Node(int nodeID, bool unmanaged, string ipAddress)
		{
			_id = nodeID;
			_unmanaged = unmanaged;
			_ipAddress = ipAddress;
		}

		public Node(int nodeID, bool unmanaged, string ipAddress, string dnsName, bool isIcmp, bool isPrimaryIpAddress) : this(nodeID, unmanaged, ipAddress)
		{
			_dnsName = dnsName;
			_isIcmp = isIcmp;
			_isPrimaryIpAddress = isPrimaryIpAddress;
		}

		internal int Id
		{
			get { return _id; }
		}

		internal bool Unmanaged
		{
			get { return _unmanaged; }
			set { _unmanaged = value; }
		}

		internal bool IsIcmp
		{
			get { return _isIcmp; }
			set { _isIcmp = value; }
		}

		internal bool IsPrimaryIpAddress
		{
			get { return _isPrimaryIpAddress; }
		}

		internal bool IsNonPrimaryIpAddressWithDisabledMatching
		{
			// True only for a positive id on a managed node whose address is not primary, while
			// the cached global setting to match nodes by more IP addresses is off.
			get { return Id > 0 && !Unmanaged && !IsPrimaryIpAddress && !GlobalSettingsDALCached.MatchNodeByMoreIpAddresses; }
		}

		public int FlowVersion { get; set; }

		public NetFlowType FlowType { get; set; }
		
		internal string IPAddress
		{
			get { return _ipAddress; }
		}

		
		internal string DnsName
		{
			get { return _dnsName; }
			set { _dnsName = value; }
		}		

		public bool Equals( Node obj )
		{
			if( ReferenceEquals( null, obj ) ) return false;
			if( ReferenceEquals( this, obj ) ) return true;
			return obj._id == _id && Equals( obj._ipAddress, _ipAddress ) && obj._unmanaged.Equals( _unmanaged );
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int result = _id;
				// Needs a non-null IP address.
				result = (result * 397) ^ _ipAddress.GetHashCode();
				result = (result * 397) ^ _unmanaged.GetHashCode();
				return result;
			}
		}

		public override bool Equals( object obj )
		{
			if( ReferenceEquals( null, obj ) ) return false;
			if( ReferenceEquals( this, obj ) ) return true;
			if( obj.GetType() != typeof (Node) ) return false;
			return Equals( (Node) obj );
		}    
	}
}
