using System;
using System.Text;
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Data.SqlTypes;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.IPAM.Common;
using ValteMex.Orion.Common;
using System.Linq.Expressions;

namespace ValteMex.IPAM.BusinessObjects
{
	[DataContract(Name = "IPNode", Namespace = "http://www.vendor.example/ipam")]
	[KnownType(typeof(AttrBag))]
	[KnownType(typeof(IPNodeStatus))]
	[KnownType(typeof(IPAllocPolicy))]
	public partial class IPNode : BusinessObjectBase, IValidate, IAuditable, ICloneable, ICustomProperties
	{
		#region Serialization support
		// documented
		public const string EIM_ENTITYNAME = "IPAM.IPNode";

		// documented; not null, int32, PK
		public const string EIM_IPNODEID = "IpNodeId";
		// documented; not null, int32, parent
		public const string EIM_SUBNETID = "SubnetId";
		// documented: nullable, int32
		public const string EIM_IPORDINAL = "IPOrdinal";

		// documented; char(40), not null, IP address in canonical form
		public const string EIM_IPADDRESS = "IPAddress";
		// documented; binary(16), not null, IP address as int128 value for ipv4 mapped into ipv6
		public const string EIM_IPADDRESSN = "IPAddressN";
		// documented; char(40), null, IP address in canonical form
		public const string EIM_IPMAPPEDN = "IPMappedN";
		// documented; char(40), not null, IP address in canonical form
		public const string EIM_IPMAPPED = "IPMapped";
		// documented; max(255)
		public const string EIM_DNSBACKWARD = "DnsBackward";
		// documented; max(255)
		public const string EIM_DHCPCLIENTNAME = "DhcpClientName";
		// documented; max(400)
		public const string EIM_ALIAS = "Alias";
		// documented; max(12)
		public const string EIM_MAC = "MAC";

		// documented; max(65)
		public const string EIM_SYSNAME = "sysName";
		// documented; max(255)
		public const string EIM_DESCRIPTION = "Description";
		// documented; max(255)
		public const string EIM_CONTACT = "Contact";
		// documented; max(255)
		public const string EIM_LOCATION = "Location";
		// documented; max(65)
		public const string EIM_SYSOBJECTID = "SysObjectID";
		// documented; max(255)
		public const string EIM_VENDOR = "Vendor";
		// documented; max(255)
		public const string EIM_VENDORICON = "VendorIcon";
		// documented; max(255)
		public const string EIM_MACHINETYPE = "MachineType";
		// documented; max, multi-line; (SMALLINT)responsetime in ms
		public const string EIM_RESPONSETIME = "ResponseTime";
		// documented; datetime
		public const string EIM_LASTBOOT = "LastBoot";
		// documented; datetime
		public const string EIM_LASTSYNC = "LastSync";
		// documented; GUID
		public const string EIM_LASTCREDENTIAL = "LastCredential";

		// documented; max, multi-line
		public const string EIM_COMMENTS = "Comments";

		// documented; int, flags
		public const string EIM_STATUS = "Status";
		// documented; int, flags
		public const string EIM_ALLOCPOLICY = "AllocPolicy";
		// documented; bool
		public const string EIM_SKIPSCAN = "SkipScan";
		// documented; null-able datatime
		public const string EIM_LEASEEXPIRES = "LeaseExpires";

		// documented; u_byte
		public const string EIM_DNSBY = "DnsBy";
		// documented; u_byte
		public const string EIM_MACBY = "MacBy";
		// documented; u_byte
		public const string EIM_STATUSBY = "StatusBy";
		// documented; u_byte
		public const string EIM_SYSTEMDATABY = "SystemDataBy";
		#endregion

		#region Serialization support
		[DataMember(Name = "IpNodeId")]
		internal Nullable<int> _ipNodeId;
		[DataMember(Name = "SubnetId")]
		internal Nullable<int> _subnetId;
		[DataMember(Name = "IPOrdinal")]
		internal Nullable<int> _ipOrdinal;
		[DataMember(Name = "IPAddress")]
		internal string _ipAddress;
		[DataMember(Name = "IPAddressN")]
		internal Nullable<Guid> _ipAddressN;
		[DataMember(Name = "IPMapped")]
		internal string _ipMapped;
		[DataMember(Name = "IPMappedN")]
		internal Nullable<Guid> _ipMappedN;
		[DataMember(Name = "Alias")]
		internal string _alias;
		[DataMember(Name = "MAC")]
		internal string _MAC;
		[DataMember(Name = "DnsBackward")]
		internal string _dnsBackward;
		[DataMember(Name = "DhcpClientName")]
		internal string _dhcpClientName;
		[DataMember(Name = "Status")]
		internal IPNodeStatus _status = IPNodeStatus.Unknown;
		[DataMember(Name = "AllocPolicy")]
		internal IPAllocPolicy _allocPolicy = IPAllocPolicy.Unknown;
		[DataMember(Name = "sysName")]
		internal string _sysName;
		[DataMember(Name = "Description")]
		internal string _sysDescr;
		[DataMember(Name = "Contact")]
		internal string _sysContact;
		[DataMember(Name = "Location")]
		internal string _sysLocation;
		[DataMember(Name = "SysObjectID")]
		internal string _sysObjectId;
		[DataMember(Name = "Vendor")]
		internal string _vendor;
		[DataMember(Name = "VendorIcon")]
		internal string _vendorIcon;
		[DataMember(Name = "MachineType")]
		internal string _machineType;
		[DataMember(Name = "LastBoot")]
		internal Nullable<DateTime> _lastBoot;
		[DataMember(Name = "LastSync")]
		internal Nullable<DateTime> _lastSync;
		[DataMember(Name = "LastCredential")]
		internal Nullable<Guid> _lastCredential;
		[DataMember(Name = "ResponseTime")]
		internal Nullable<int> _responseTime;
		[DataMember(Name = "Comments")]
		internal string _comments;
		[DataMember(Name = "SkipScan")]
		internal bool _skipScan = false; // never null per se
		[DataMember(Name = "Custom")]
		internal AttrBag _custom;
		[DataMember(Name = "LeaseExpires")]
		internal Nullable<DateTime> _leaseExpires; //null-able, DHCP Server only
		[DataMember(Name = "DnsBy")]
		ModifiedBy _dnsBy = ModifiedBy.None;
		[DataMember(Name = "MacBy")]
		ModifiedBy _macBy = ModifiedBy.None;
		[DataMember(Name = "StatusBy")]
		ModifiedBy _statusBy = ModifiedBy.None;
		[DataMember(Name = "SystemDataBy")]
		ModifiedBy _systemDataBy = ModifiedBy.None;
		#endregion


		/// <summary>
		/// Fields written to the audit row; Alias and Comments are audited but are left out of
		/// change tracking below.
		/// </summary>
		private static string[] _allauditprops = new string[]
		{
			EIM_DNSBACKWARD,
			EIM_DHCPCLIENTNAME,
			EIM_ALIAS,
			EIM_MAC,
			EIM_SYSNAME,
			EIM_DESCRIPTION,
			EIM_CONTACT,
			EIM_LOCATION,
			EIM_VENDOR,
			EIM_MACHINETYPE,
			EIM_COMMENTS,
			EIM_STATUS,
			EIM_ALLOCPOLICY,
			EIM_SKIPSCAN,
			EIM_IPMAPPED
		};
		/// <summary>
		/// Fields used for change tracking rows; every entry must also name a readable property,
		/// since AuditHelper builds the row from these names.
		/// </summary>
		public static string[] _trackChanges = new string[]
		{
			EIM_DNSBACKWARD,
			EIM_DHCPCLIENTNAME,
			EIM_MAC,
			EIM_SYSNAME,
			EIM_DESCRIPTION,
			EIM_CONTACT,
			EIM_LOCATION,
			EIM_VENDOR,
			EIM_MACHINETYPE,
			EIM_STATUS,
			EIM_ALLOCPOLICY,
			EIM_SKIPSCAN,
			EIM_IPMAPPED
		};
		#region Constructors

		public IPNode() : base() { }
		/// <summary>
		/// Used only by FromDataReader so that setting the loaded values does not register as
		/// edits.
		/// </summary>
		private IPNode(bool trackChanges) : base(trackChanges) { }

		#endregion

		#region Properties
		
		/// <summary>
		/// Unique identifier of node, null means it's not stored
		/// </summary>
		public Nullable<int> IpNodeId
		{
			get { return this._ipNodeId; }
			// The identifier is assigned directly, so giving a node its database id never marks it
			// as changed.
			set { this._ipNodeId = value; } //not a FirePropertyChangedEvent scenario
		}

		/// <summary>
		/// Identifier of parent Subnet, when not set returns -1. Set -1 to clear.
		/// </summary>
		public int SubnetId
		{
			get
			{
				// -1 stands for "no parent"; any negative value stored through the setter becomes
				// null, so SubnetId = -5 reads back as -1.
				if (!_subnetId.HasValue) return -1;
				return _subnetId.Value;
			}
			set
			{
				if (value < 0) _subnetId = null;
				else _subnetId = value;
			}
		}

		/// <summary>
		/// Gets or sets order of this node within subnet
		/// </summary>
		public int IPOrdinal
		{
			get
			{
				if (!_ipOrdinal.HasValue) return -1;
				return _ipOrdinal.Value;
			}
			set
			{
				int? newval;
				// A negative ordinal is stored as null and reads back as -1.
				if (value < 0) newval = null;
				else newval = value;

				this.ChangePropertyValue(ref _ipOrdinal, o => o.IPOrdinal, newval);
			}
		}

		/// <summary>
		/// Canonized IP address; accepts IPv6 or IPv4
		/// Throws ArgumentException when invalid IP is given
		/// </summary>
		public string IPAddress
		{
			get { return _ipAddress; }
			set
			{
				IPAddress ip;
				string canon;

				//clearing addresses is ok, but invalid is not
				if (value == null)
				{
					// Clearing the address also clears the binary form, so the two fields never
					// disagree.
					this.ChangePropertyValue(ref _ipAddress, o => o.IPAddress, null);
					this.ChangePropertyValue(ref _ipAddressN, o => o.IPAddressN, null);
					return;
				}

				canon = value.Trim();
				// TryParse can succeed for other address families, so the family check keeps the
				// field to IPv4 and IPv6 only.
				if (!System.Net.IPAddress.TryParse(canon, out ip) || (ip.AddressFamily != AddressFamily.InterNetwork && ip.AddressFamily != AddressFamily.InterNetworkV6))
				{
					throw new ArgumentException("IPAddress is not a valid IPv4 or IPv6 address");
				}

				this.ChangePropertyValue(ref _ipAddress, o => o.IPAddress, canon);
				// The text and the binary form are set one after the other; if the conversion
				// throws, the text has already changed while the binary form still holds the old
				// value.
				this.ChangePropertyValue(ref _ipAddressN, o => o.IPAddressN, IPStorageHelper.IntoSqlGuid(ip).Value);
			}
		}

		/// <summary>
		/// Binary value of IP address; recalculates on each 'IPAddress' propery set.
		/// </summary>
		public SqlGuid IPAddressN
		{
			// The getter turns null into SqlGuid.Null, so callers can pass the result straight to
			// a database parameter.
			get { return _ipAddressN == null ? SqlGuid.Null : new SqlGuid(_ipAddressN.Value); }
		}

		/// <summary>
		/// Actual canonized IP address; accepts IPv6 or IPv4
		/// Throws ArgumentException when invalid IP is given
		/// </summary>
		public string IPMapped
		{
			get { return _ipMapped; }
			set
			{
				IPAddress ip;
				string canon;

				//clearing addresses is ok, but invalid is not
				if (value == null)
				{
					this.ChangePropertyValue(ref _ipMapped, o => o.IPMapped, null);
					this.ChangePropertyValue(ref _ipMappedN, o => o.IPMappedN, null);
					return;
				}

				canon = value.Trim();
				if (!System.Net.IPAddress.TryParse(canon, out ip) || (ip.AddressFamily != AddressFamily.InterNetwork && ip.AddressFamily != AddressFamily.InterNetworkV6))
				{
					throw new ArgumentException("IPAddress is not a valid IPv4 or IPv6 address");
				}

				// The mapped address follows the same rules as IPAddress: trim, accept only IPv4
				// or IPv6, and keep the text and binary fields together.
				this.ChangePropertyValue(ref _ipMapped, o => o.IPMapped, canon);
				this.ChangePropertyValue(ref _ipMappedN, o => o.IPMappedN, IPStorageHelper.IntoSqlGuid(ip).Value);
			}
		}

		/// <summary>
		/// Binary value of mapped IP address; recalculates on each 'IPMapped' propery set.
		/// </summary>
		public SqlGuid IPMappedN
		{
			get { return _ipMappedN == null ? SqlGuid.Null : new SqlGuid(_ipMappedN.Value); }
		}

		/// <summary>
		/// Gets or sets value of: response time in ms
		/// </summary>
		public Nullable<int> ResponseTime
		{
			get { return this._responseTime; }
			set { this.ChangePropertyValue(ref _responseTime, o => o.ResponseTime, value); }
		}

		/// <summary>
		/// Gets or sets value of: DnsBackward (max 255)
		/// </summary>
		public string DnsBackward
		{
			get { return this._dnsBackward; }
			set { this.ChangePropertyValue(ref _dnsBackward, o => o.DnsBackward, value); }
		}

		/// <summary>
		/// Gets or sets value of: DhcpClientName
		/// </summary>
		public string DhcpClientName
		{
			get { return this._dhcpClientName; }
			set { this.ChangePropertyValue(ref _dhcpClientName, o => o.DhcpClientName, value); }
		}

		/// <summary>
		/// Gets or sets value of: sysName (max 65)
		/// </summary>
		public string sysName
		{
			get { return this._sysName; }
			set { this.ChangePropertyValue(ref _sysName, o => o.sysName, value); }
		}

		/// <summary>
		/// Gets or sets value of: alias (max 400)
		/// </summary>
		public string Alias
		{
			get { return this._alias; }
			set { this.ChangePropertyValue(ref _alias, o => o.Alias, value); }
		}

		/// <summary>
		/// Gets or sets value of: MAC address (max 17)
		/// </summary>
		public string MAC
		{
			get { return this._MAC; }
			set { this.ChangePropertyValue(ref _MAC, o => o.MAC, value); }
		}

		/// <summary>
		/// Gets or sets value of: sysDescr (max 255)
		/// </summary>
		public string Description
		{
			get { return this._sysDescr; }
			set { this.ChangePropertyValue(ref _sysDescr, o => o.Description, value); }
		}

		/// <summary>
		/// Gets or sets value of: sysContact (max 255)
		/// </summary>
		public string Contact
		{
			get { return this._sysContact; }
			set { this.ChangePropertyValue(ref _sysContact, o => o.Contact, value); }
		}

		/// <summary>
		/// Gets or sets value of: sysLocation (255)
		/// </summary>
		public string Location
		{
			get { return this._sysLocation; }
			set { this.ChangePropertyValue(ref _sysLocation, o => o.Location, value); }
		}

		/// <summary>
		/// Gets or sets value of: SysObjectID (max 65)
		/// </summary>
		public string SysObjectID
		{
			get { return this._sysObjectId; }
			set { this.ChangePropertyValue(ref _sysObjectId, o => o.SysObjectID, value); }
		}

		/// <summary>
		/// Gets or sets value of: Vendor (max 255)
		/// </summary>
		public string Vendor
		{
			get { return this._vendor; }
			set { this.ChangePropertyValue(ref _vendor, o => o.Vendor, value); }
		}

		/// <summary>
		/// Gets or sets value of: VendorIcon (max 255)
		/// </summary>
		public string VendorIcon
		{
			get { return this._vendorIcon; }
			set { this.ChangePropertyValue(ref _vendorIcon, o => o.VendorIcon, value); }
		}

		/// <summary>
		/// Gets or sets value of: MachineType (255)
		/// </summary>
		public string MachineType
		{
			get { return this._machineType; }
			set { this.ChangePropertyValue(ref _machineType, o => o.MachineType, value); }
		}

		/// <summary>
		/// Gets or sets value of: Comments (unlimited)
		/// </summary>
		public string Comments
		{
			get { return this._comments; }
			set { this.ChangePropertyValue(ref _comments, o => o.Comments, value); }
		}

		/// <summary>
		/// Gets or sets System Uptime
		/// </summary>
		public Nullable<DateTime> LastBoot
		{
			get { return this._lastBoot; }
			set { this.ChangePropertyValue(ref _lastBoot, o => o.LastBoot, value); }
		}

		/// <summary>
		/// Gets or sets Datetime when last sync occurred (complete discovery of node)
		/// </summary>
		public Nullable<DateTime> LastSync
		{
			get { return this._lastSync; }
			set { this.ChangePropertyValue(ref _lastSync, o => o.LastSync, value); }
		}

		/// <summary>
		/// Gets or sets credential used on a last sync (complete discovery of node)
		/// </summary>
		public Nullable<Guid> LastCredential
		{
			get { return this._lastCredential; }
			set { this.ChangePropertyValue(ref _lastCredential, o => o.LastCredential, value); }
		}

		/// <summary>
		/// Gets or sets status
		/// </summary>
		public IPNodeStatus Status
		{
			get { return this._status; }
			set { this.ChangePropertyValue(ref _status, o => o.Status, value); }
		}

        /// <summary>
        /// Gets or sets allocation policy
        /// </summary>
        public IPAllocPolicy AllocPolicy
		{
            get { return this._allocPolicy; }
            set { this.ChangePropertyValue(ref _allocPolicy, o => o.AllocPolicy, value); }
		}

        /// <summary>
        /// Indicates who "owns" the DNS data.
        /// </summary>
        public ModifiedBy DnsBy
        {
            get { return _dnsBy; }
            // Owner flags bypass ChangePropertyValue, so changing an owner never marks the node as
            // dirty or adds to the audit.
            set { _dnsBy = value; }
        }

        /// <summary>
        /// Indicates who "owns" the MAC data.
        /// </summary>
        public ModifiedBy MacBy
        {
            get { return _macBy;}
            set { _macBy = value;}
        }

        /// <summary>
        /// Indicates who "owns" the Status data.
        /// </summary>
        public ModifiedBy StatusBy
        {
            get { return _statusBy;}
            set { _statusBy = value; }
        }

        /// <summary>
        /// Indicates who "owns" the SystemData.
        /// </summary>
        public ModifiedBy SystemDataBy
        {
            get { return _systemDataBy; }
            set { _systemDataBy = value; }
        }

        /// <summary>
        /// Indicates flag when this node should be skipped in scans.
        /// </summary>
        public bool SkipScan
		{
			get { return this._skipScan; }
            set { this.ChangePropertyValue(ref _skipScan, o => o.SkipScan, value); }
		}

		/// <summary>
		/// Only used on DhcpServer allocations; Indicates expiration datetime valid for DHCPServer.
		/// </summary>
		public Nullable<DateTime> LeaseExpires
		{
			get { return this._leaseExpires; }
			set { this.ChangePropertyValue(ref _leaseExpires, o => o.LeaseExpires, value); }
		}

		#endregion

		#region Helper properties
		/// <summary>
		/// Returns true when object has no database identifier
		/// </summary>
		public bool IsNew { get { return !this.IpNodeId.HasValue; } }
		/// <summary>
		/// This throws when IPAddress is null or unparsable; it is only usable after an address has
		/// been set.
		/// </summary>
		public bool IsIPv6 { get { return System.Net.IPAddress.Parse(this.IPAddress).AddressFamily == AddressFamily.InterNetworkV6; } }

		#endregion

		#region ICustomProperties
		public IEnumerable<KeyValuePair<string, string>> CustomFields
		{
			get
			{
				if (_custom != null)
				{
					foreach (KeyValuePair<string, string> col in _custom)
						yield return col;
				}
			}
		}

		public void ClearUserFields()
		{
			// Every setter here goes through change tracking, so clearing a loaded node records
			// each non-null field as changed. IPAddress, SubnetId, Status, AllocPolicy and
			// SkipScan are kept.
			this.ResponseTime = null;
			this.DnsBackward = null;
			this.DhcpClientName = null;
			this.sysName = null;
			this.Alias = null;
			this.MAC = null;
			this.Description = null;
			this.Contact = null;
			this.Location = null;
			this.SysObjectID = null;
			this.Vendor = null;
			this.VendorIcon = null;
			this.MachineType = null;
			this.Comments = null;
			this.LastBoot = null;
			this.LastSync = null;
			this.LastCredential = null;
			this.LeaseExpires = null;
			this.IPMapped = null;
            this.DnsBy = ModifiedBy.None;
            this.MacBy = ModifiedBy.None;
            this.StatusBy = ModifiedBy.None;
            this.SystemDataBy = ModifiedBy.None;
			// Custom fields are emptied but not removed, so their keys survive the reset.
			this.ClearCustomFieldsValues();
		}

		public void ClearCustomFieldsValues()
		{
			if (this._custom == null)
				return;

			// The keys are copied first because assigning into the bag while enumerating its own
			// Keys collection is not allowed.
			List<string> keys = new List<string>(_custom.Keys);

			foreach (string key in keys)
			{
				//Don't send null, just make it empty string, so that is what gets saved
				_custom[key] = String.Empty;
			}
		}

		/// <summary>
		/// Returns value of a given column in currnet entity scope; returns null if value doesn't exist
		/// </summary>
		/// <param name="column">Column name to lookup value of</param>
		public string GetCustomField(string column)
		{
			string value;

			if (column == null) throw new ArgumentNullException("column", "Column Name must not be null");
			if (_custom == null) return null;

			if (_custom.TryGetValue(column, out value))
				return value;

			return null;
		}

		/// <summary>
		/// Sets value of a given custom column
		/// </summary>
		/// <param name="column">Column name to set value of</param>
		/// <param name="value">New value; use null to remove existing column</param>
		public void SetCustomField(string column, string value)
		{
			if (column == null) throw new ArgumentNullException("column", "Column Name must not be null");
			// Removing a field from a node that has no custom bag is a no-op and does not create
			// an empty bag.
			if (_custom == null && value == null) return; //there is nothing to remove, so do nothing
			if (_custom == null) _custom = new AttrBag();

			if (_custom.ContainsKey(column))
			{
				//*notify* property change here, so propertychanges dictionary can track the number of changes
				string oldvalue = _custom[column];
				// An existing key records a change only when its value actually differs; a new key
				// always records one, with null as its old value.
				if (oldvalue != value)
					this.CustomPropertyChanged(column, oldvalue);
			}
			else
			{
				//notify *unknown *property change here, so propertychanges dictionary can track the number of changes
				this.CustomPropertyChanged(column, null);
			}
			
			// Setting null stores a null value under the key; the key itself stays in the bag.
			_custom[column] = value;
		}

		public bool CustomFieldsPresent
		{
			// A bag that exists but holds no entries counts as having no custom fields.
			get { return (_custom != null && _custom.Count != 0); }
		}

		#endregion

		#region IAuditable + TrackChanges + helpers

		/// <summary>
		/// returns a list of properties to audit
		/// </summary>
		public IEnumerable<string> PropertiesToAudit
		{
			get
			{
				foreach (string curProp in IPNode._allauditprops)
				{
					yield return curProp;
				}
			}
		}

		/// <summary>
		/// Returns business object values as a datarow
		/// </summary>
		/// <returns>A datarow</returns>
		public DataRow BusinessObjectToDataRow()
		{
			return AuditHelper.ToDataRow(this, PropertiesToAudit);
		}

		/// <summary>
		/// Returns true if the specified property has been changed since the last set/get  
		/// </summary>
		/// <param name="propertyName">The name of the property to check</param>
		/// <returns>true if the property has been changed since the last set/get</returns>
		public bool IsPropertyDirty(string propertyName)
		{
			if (string.IsNullOrEmpty(propertyName))
			{
				// An empty name is treated like a null one and raises ArgumentNullException.
				throw new ArgumentNullException("propertyName");
			}

			// Before tracking starts the change dictionary may be absent, and then every property
			// reports as clean.
			if (this.PropertyChanges == null)
			{
				return false;
			}

			return this.PropertyChanges.ContainsKey(propertyName);
		}

		public bool IsCustomPropertyDirty(string propertyName)
		{
			if (string.IsNullOrEmpty(propertyName))
			{
				throw new ArgumentNullException("propertyName");
			}

			if (this.CustomPropertyChanges == null)
			{
				return false;
			}

			return this.CustomPropertyChanges.ContainsKey(propertyName);
		}

		#endregion


		#region TrackChanges
		/// <summary>
		/// returns a list of properties to track changes on
		/// </summary>
		public IEnumerable<string> PropertiesToTrackChanges
		{
			get
			{
				foreach (string curProp in IPNode._trackChanges)
				{
					yield return curProp;
				}
			}
		}

		/// <summary>
		/// Returns business object values as a datarow
		/// </summary>
		/// <returns>A datarow</returns>
		public DataRow BOTrackChangesToDataRow()
		{
			return AuditHelper.ToDataRow(this, PropertiesToTrackChanges);
		}
		#endregion
		#region EIM methods
		/// <summary>
		/// Returns a list of all properties for EIM
		/// </summary>
		public static IEnumerable<string> EIM_ALLPROPERTIES
		{
			get
			{
				yield return EIM_IPNODEID;
				yield return EIM_SUBNETID;
				yield return EIM_IPORDINAL;
				yield return EIM_IPADDRESS;
				yield return EIM_IPADDRESSN;
				yield return EIM_IPMAPPEDN;
				yield return EIM_IPMAPPED;
				yield return EIM_DNSBACKWARD;
				yield return EIM_DHCPCLIENTNAME;
				yield return EIM_ALIAS;
				yield return EIM_MAC;
				yield return EIM_SYSNAME;
				yield return EIM_DESCRIPTION;
				yield return EIM_CONTACT;
				yield return EIM_LOCATION;
				yield return EIM_SYSOBJECTID;
				yield return EIM_VENDOR;
				yield return EIM_VENDORICON;
				yield return EIM_MACHINETYPE;
				yield return EIM_COMMENTS;
				yield return EIM_RESPONSETIME;
				yield return EIM_LASTBOOT;
				yield return EIM_LASTSYNC;
				yield return EIM_LASTCREDENTIAL;
				yield return EIM_STATUS;
				yield return EIM_ALLOCPOLICY;
				yield return EIM_SKIPSCAN;
				yield return EIM_LEASEEXPIRES;
                yield return EIM_DNSBY;
                yield return EIM_MACBY;
                yield return EIM_STATUSBY;
                yield return EIM_SYSTEMDATABY;
			}
		}

        // Provided to keep IpNodeDao from having to know about these, since they're just strings in DAO
        public const string EIM_SUBNET_DISPLAYNAME = "SubnetDisplayName";
        public const string EIM_SUBNET_ADDRESS = "SubnetAddress";
        public const string EIM_SUBNET_CIDR = "SubnetCIDR";
        public const string EIM_SUBNET_MASK = "SubnetMask";
        public const string EIM_SUBNET_ADDRESS_CIDR = "SubnetAddressCIDR";

		#endregion

		#region Factory methods

		/// <summary>
		/// Creates new Node object from DataReader instance.
		/// </summary>
		/// <returns>Node object</returns>

		public static IPNode FromDataReader(IDataReader reader)
		{
			if (reader == null) throw new ArgumentNullException("reader must not be null");
			// GetOrdinal on a standard IDataReader throws when the column is missing rather than
			// returning a negative number, so the check below is reached only by readers that
			// return -1.
			int subnetidorp = reader.GetOrdinal(EIM_SUBNETID);
			if (subnetidorp < 0) throw new InvalidOperationException("SubnetId is not present within dataset");
			// SubnetId is the one column that must be present and non-NULL, because SubnetId
			// treats a missing parent as -1.
			if (reader.IsDBNull(subnetidorp)) throw new InvalidOperationException("SubnetId is not allowed to be NULL");

			IPNode node = new IPNode(false);

			// public
			int ipnodeidorp = reader.GetOrdinal(EIM_IPNODEID);
			int iporp = reader.GetOrdinal(EIM_IPORDINAL);
			int ipaddressorp = reader.GetOrdinal(EIM_IPADDRESS);
			int ipmappedorp = reader.GetOrdinal(EIM_IPMAPPED);
			int aliasorp = reader.GetOrdinal(EIM_ALIAS);
			int macorp = reader.GetOrdinal(EIM_MAC);
			int dnsbackwardorp = reader.GetOrdinal(EIM_DNSBACKWARD);
			int dhcpclientnameorp = reader.GetOrdinal(EIM_DHCPCLIENTNAME);
			int sysnameorp = reader.GetOrdinal(EIM_SYSNAME);
			int descriptionorp = reader.GetOrdinal(EIM_DESCRIPTION);
			int contactorp = reader.GetOrdinal(EIM_CONTACT);
			int locationorp = reader.GetOrdinal(EIM_LOCATION);
			int sysobjectidorp = reader.GetOrdinal(EIM_SYSOBJECTID);
			int vendororp = reader.GetOrdinal(EIM_VENDOR);
			int vendoriconorp = reader.GetOrdinal(EIM_VENDORICON);
			int machinetypeorp = reader.GetOrdinal(EIM_MACHINETYPE);
			int commentsorp = reader.GetOrdinal(EIM_COMMENTS);
			int responsetimeorp = reader.GetOrdinal(EIM_RESPONSETIME);
			int lastbootorp = reader.GetOrdinal(EIM_LASTBOOT);
			int lastsyncorp = reader.GetOrdinal(EIM_LASTSYNC);
			int lastcredentialorp = reader.GetOrdinal(EIM_LASTCREDENTIAL);
			int statusorp = reader.GetOrdinal(EIM_STATUS);
			int allocpolicyorp = reader.GetOrdinal(EIM_ALLOCPOLICY);
			int skipscanorp = reader.GetOrdinal(EIM_SKIPSCAN);
			int leaseexpiresorp = reader.GetOrdinal(EIM_LEASEEXPIRES);
            int dnsbyorp = reader.GetOrdinal(EIM_DNSBY);
            int macbyorp = reader.GetOrdinal(EIM_MACBY);
            int statusbyorp = reader.GetOrdinal(EIM_STATUSBY);
            int systemdatabyorp = reader.GetOrdinal(EIM_SYSTEMDATABY);
			// immutable

			node.SubnetId = reader.GetInt32(subnetidorp);


			// The node is built with change tracking off and AcceptChanges runs before tracking is
			// switched on, so values loaded here never count as user edits; a NULL column leaves
			// the field at its default rather than calling the setter.
			if (!reader.IsDBNull(ipnodeidorp)) node.IpNodeId = DatabaseFunctions.GetInt32(reader, ipnodeidorp);
			if (!reader.IsDBNull(iporp)) node.IPOrdinal = DatabaseFunctions.GetInt32(reader, iporp);
			// Loading goes through the IPAddress setter, so a stored address that does not parse
			// throws ArgumentException here and the whole row fails to load; the setter also
			// recomputes IPAddressN from the text instead of reading the stored binary column.
			if (!reader.IsDBNull(ipaddressorp)) node.IPAddress = DatabaseFunctions.GetString(reader, ipaddressorp);
			if (!reader.IsDBNull(ipmappedorp)) node.IPMapped = DatabaseFunctions.GetString(reader, ipmappedorp);
			if (!reader.IsDBNull(dnsbackwardorp)) node.DnsBackward = DatabaseFunctions.GetString(reader, dnsbackwardorp);
			if (!reader.IsDBNull(dhcpclientnameorp)) node.DhcpClientName = DatabaseFunctions.GetString(reader, dhcpclientnameorp);
			if (!reader.IsDBNull(sysnameorp)) node.sysName = DatabaseFunctions.GetString(reader, sysnameorp);
			if (!reader.IsDBNull(aliasorp)) node.Alias = DatabaseFunctions.GetString(reader, aliasorp);
			if (!reader.IsDBNull(macorp)) node.MAC = DatabaseFunctions.GetString(reader, macorp);
			if (!reader.IsDBNull(descriptionorp)) node.Description = DatabaseFunctions.GetString(reader, descriptionorp);
			if (!reader.IsDBNull(contactorp)) node.Contact = DatabaseFunctions.GetString(reader, contactorp);
			if (!reader.IsDBNull(locationorp)) node.Location = DatabaseFunctions.GetString(reader, locationorp);
			if (!reader.IsDBNull(sysobjectidorp)) node.SysObjectID = DatabaseFunctions.GetString(reader, sysobjectidorp);
			if (!reader.IsDBNull(vendororp)) node.Vendor = DatabaseFunctions.GetString(reader, vendororp);
			// Only VendorIcon is trimmed on load; the other strings keep any padding the column
			// returns.
			if (!reader.IsDBNull(vendoriconorp)) node.VendorIcon = DatabaseFunctions.GetString(reader, vendoriconorp).Trim();
			if (!reader.IsDBNull(machinetypeorp)) node.MachineType = DatabaseFunctions.GetString(reader, machinetypeorp);
			if (!reader.IsDBNull(commentsorp)) node.Comments = DatabaseFunctions.GetString(reader, commentsorp);
			if (!reader.IsDBNull(responsetimeorp)) node.ResponseTime = DatabaseFunctions.GetInt32(reader, responsetimeorp);
			if (!reader.IsDBNull(lastbootorp)) node.LastBoot = DatabaseFunctions.GetDateTime(reader, lastbootorp);
			if (!reader.IsDBNull(lastsyncorp)) node.LastSync = DatabaseFunctions.GetDateTime(reader, lastsyncorp);
			if (!reader.IsDBNull(lastcredentialorp)) node.LastCredential = DatabaseFunctions.GetGuid(reader, lastcredentialorp);
			if (!reader.IsDBNull(leaseexpiresorp)) node.LeaseExpires = DatabaseFunctions.GetDateTime(reader, leaseexpiresorp);
			if (!reader.IsDBNull(statusorp))
			{
				// Status and AllocPolicy are read as a single byte, so a column value above 255
				// fails in GetByte rather than falling back to Unknown.
				byte status = DatabaseFunctions.GetByte(reader, statusorp);
				try
				{
					// Enum.ToObject does not reject values outside the defined members, so an
					// unknown byte is normally kept as an undefined value; the catch only covers a
					// conversion that actually throws.
					node.Status = (IPNodeStatus)Enum.ToObject(typeof(IPNodeStatus), status);
				}
				catch (Exception) //no known status type
				{
					node.Status = IPNodeStatus.Unknown;
				}
			}
			if (!reader.IsDBNull(allocpolicyorp))
			{
				byte policy = DatabaseFunctions.GetByte(reader, allocpolicyorp);
				try
				{
					node.AllocPolicy = (IPAllocPolicy)Enum.ToObject(typeof(IPAllocPolicy), policy);
				}
				catch (Exception) //no known alloc type
				{
					node.AllocPolicy = IPAllocPolicy.Unknown;
				}
			}
            if (!reader.IsDBNull(dnsbyorp))
            {
                // The ownership columns are read as Int16 with no fallback, and a NULL resets the
                // owner to None explicitly.
                node.DnsBy = (ModifiedBy)Enum.ToObject(typeof(ModifiedBy), DatabaseFunctions.GetInt16(reader, dnsbyorp));
            }
            else
                node.DnsBy = ModifiedBy.None;

            if (!reader.IsDBNull(macbyorp))
            {
                node.MacBy = (ModifiedBy)Enum.ToObject(typeof(ModifiedBy), DatabaseFunctions.GetInt16(reader, macbyorp));
            }
            else
                node.MacBy = ModifiedBy.None;

            if (!reader.IsDBNull(statusbyorp))
            {
                node.StatusBy = (ModifiedBy)Enum.ToObject(typeof(ModifiedBy), DatabaseFunctions.GetInt16(reader, statusbyorp));
            }
            else
                node.StatusBy = ModifiedBy.None;

            if (!reader.IsDBNull(systemdatabyorp))
            {
                node.SystemDataBy = (ModifiedBy)Enum.ToObject(typeof(ModifiedBy), DatabaseFunctions.GetInt16(reader, systemdatabyorp));
            }
            else
                node.SystemDataBy = ModifiedBy.None;

			// SkipScan keeps its default of false when the column is NULL.
			if (!reader.IsDBNull(skipscanorp)) node.SkipScan = DatabaseFunctions.GetBoolean(reader, skipscanorp);

			// AcceptChanges must come after every setter above, otherwise the loaded values would
			// still be reported as dirty and SetChangesBy with onlyModified would claim ownership
			// of data nobody changed.
			node.AcceptChanges();

			// Tracking is switched on only after the baseline is accepted; moving this line
			// earlier would record the whole row as a set of changes.
			node.TrackChanges = true;
			return node;
		}
		#endregion

		public object Clone()
		{
			// MemberwiseClone copies the references, so the change dictionaries and the custom bag
			// would be shared with the original unless they are replaced below.
			IPNode clone = (IPNode)this.MemberwiseClone();

			//need to set these to null, or any further action on clone and original will result in a duplicate record.
			clone.PropertyChanges = null;
			clone.CustomPropertyChanges = null;

			//clone the _custom dictionary
			if (this._custom != null)
			{
				// The custom bag is copied entry by entry so that editing custom fields on the
				// clone does not change the original; the string values themselves can be shared
				// because strings are immutable.
				clone._custom = new AttrBag();
				foreach (KeyValuePair<string, string> kv in this._custom)
				{
					clone._custom[kv.Key] = kv.Value;
				}
			}

			return clone;
		}

        /// <summary>
        /// Sets the Modified By flags to the passed value.
        /// </summary>
        /// <remarks>
        /// This is primarily used to make sure scans (theoretical and actual) are set to the right values - for both WMI/SNMP 
        /// and old fashioned ping-only scans.
        /// </remarks>
        /// <param name="setTo">An integer flag to set all "modified" fields to. Will not set fields that have not been changed when onlyModified is set.</param>
        public void SetChangesBy(ModifiedBy setTo, bool onlyModified)
        {
            // With onlyModified false every owner flag is overwritten; with true only the groups
            // whose values differ from the loaded row take the new owner, and the rest keep their
            // current owner.
            if (!onlyModified || IsDnsDirty())
            {
                this.DnsBy = setTo;
            }
            if (!onlyModified || IsMacDirty())
            {
                this.MacBy = setTo;
            }
            if (!onlyModified || IsStatusDirty())
            {
                this.StatusBy = setTo;
            }
            if (!onlyModified || IsSystemDataDirty())
            {
                this.SystemDataBy = setTo;
            }
        }

        public bool IsDnsDirty()
        {
            // DNS ownership follows DnsBackward only; DhcpClientName does not count toward it.
            return this.IsStringPropertyDifferent((o => o.DnsBackward), this.DnsBackward);
        }

        public bool IsMacDirty()
        {
            return this.IsStringPropertyDifferent((o => o.MAC), this.MAC);
        }

        public bool IsStatusDirty()
        {
            // Status is compared through the property change record, while the string groups
            // compare the current text against the loaded value.
            return this.IsPropertyDirty(o => o.Status);
        }

        /// <summary>
        /// Checks the system data fields for whether they are IDENTICAL TO THE ORIGINAL LOADED ROW
        /// </summary>
        public bool IsSystemDataDirty()
        {
            // The system data group counts as changed when any one of these eight strings differs;
            // LastBoot, LastSync, LastCredential and ResponseTime are not part of it.
            return this.IsStringPropertyDifferent((o => o.Description), this.Description)
                || this.IsStringPropertyDifferent((o => o.Vendor), this.Vendor)
                || this.IsStringPropertyDifferent((o => o.VendorIcon), this.VendorIcon)
                || this.IsStringPropertyDifferent((o => o.SysObjectID), this.SysObjectID)
                || this.IsStringPropertyDifferent((o => o.sysName), this.sysName)
                || this.IsStringPropertyDifferent((o => o.Location), this.Location)
                || this.IsStringPropertyDifferent((o => o.MachineType), this.MachineType)
                || this.IsStringPropertyDifferent((o => o.Contact), this.Contact);
        }

		public override string ToString()
		{
			// When IPAddress is null the address part of the output is empty, and a node with no
			// parent shows SubnetId: -1.
			return String.Format("{0}, SubnetId: {1}", IPAddress, SubnetId);
		}
	}
}
