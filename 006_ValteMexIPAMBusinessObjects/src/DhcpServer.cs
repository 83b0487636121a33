/*
 * Holds one DHCP server as a GroupNode subtype, adding its node link, server type, credential,
 * timestamps, scan settings and DHCP message counters. Each setter turns IsDirty on when the value
 * changes, so the flag builds up until something clears it. FromDataReader first checks the NodeId
 * column and then builds the shared fields with GroupNode.FromDataReader. GroupNodeToDhcpServer
 * copies those fields into a new DhcpServer. FromDataReader then reads each DHCP column, skipping
 * database NULLs, and clears IsDirty last. The static name lists join the base GroupNode names
 * with GetEntityProperties, and PropertiesToAudit supplies the names for the audit DataRow.
 */
namespace ValteMex.IPAM.BusinessObjects
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Net;
	using System.Runtime.Serialization;

	using ValteMex.Orion.Common;

	/// <summary>Represents one DHCP Server (Orion node, DHCP Service instance, etc)</summary>
	[DataContract(Name = "DhcpServer", Namespace = "http://www.valtemex.example/ipam")]
	public class DhcpServer : GroupNode, IAuditable
	{
		// Entity Instrumentation Model property names
		public const string EIM_ENTITYNAME = "IPAM.DhcpServer";
		/// <summary>
		/// The EIM_ names below are both the column names FromDataReader looks up and the names
		/// GetEntityProperties yields, so renaming one changes the row lookup and the published
		/// property lists together.
		/// </summary>
		public const string EIM_NODEID = "NodeId";
		public const string EIM_SERVERTYPE = "ServerType";
		public const string EIM_CREDENTIALID = "CredentialId";
		public const string EIM_ADDED = "Added";
		public const string EIM_LASTSEEN = "LastSeen";
		public const string EIM_HIDEIFORPHANED = "HideIfOrphaned";
		public const string EIM_FOUNDADDRESS = "FoundAddress";
		public const string EIM_LASTPOLLHADERROR = "LastPollHadError";
		public const string EIM_JOBID = "JobId";
		public const string EIM_ADDNEWSCOPES = "AddNewScopes";
		public const string EIM_AUTOSCANNEWSUBNETS = "AutoScanNewSubnets";
		public const string EIM_NEWSUBNETSSCANINTERVAL = "NewSubnetsScanInterval";
		public const string EIM_STATDISCOVERS = "StatDiscovers";
		public const string EIM_STATOFFERS = "StatOffers";
		public const string EIM_STATREQUESTS = "StatRequests";
		public const string EIM_STATACKS = "StatAcks";
		public const string EIM_STATNAKS = "StatNaks";
		public const string EIM_STATDECLINES = "StatDeclines";
		public const string EIM_STATRELEASES = "StatReleases";
		public const string EIM_STATSTARTTIME = "StatStartTime";

		/// <summary>
		/// Backing fields are internal and carry DataContract names, so serializers and code in the
		/// same assembly can set state without going through the setters and their IsDirty
		/// tracking.
		/// </summary>
		[DataMember(Name = "NodeId")]
		internal int? _nodeId = null;

		[DataMember(Name = "ServerType")]
		internal DhcpServerType _serverType;

		[DataMember(Name = "CredentialId")]
		internal int? _credentialId = null;

		[DataMember(Name = "Added")]
		internal DateTime? _added = null;

		[DataMember(Name = "LastSeen")]
		internal DateTime? _lastSeen = null;
		
		[DataMember(Name = "HideIfOrphaned")]
		internal bool _hideIfOrphaned = false;

		[DataMember(Name = "FoundAddress")]
		internal string _foundIpAddress;

		[DataMember(Name = "LastPollHadError")]
		internal bool _lastPollHadError = false;

		[DataMember(Name = "JobId")]
		internal Guid _jobId = Guid.Empty;

		[DataMember(Name = "AddNewScopes")]
		internal bool _addNewScopes = false;

		/// <summary>
		/// Serialized as ScanNewScopesByDefault, while FromDataReader fills it from the
		/// AutoScanNewSubnets column, so the contract name and the column name differ.
		/// </summary>
		[DataMember(Name = "ScanNewScopesByDefault")]
		internal bool _scanNewScopesByDefault = false;

		[DataMember(Name = "NewScopesScanInterval")]
		internal int _newScopesScanInterval;

		/// <summary>
		/// The DHCP counters stay null unless loaded, because FromDataReader assigns them only for
		/// non-NULL columns; null therefore means no value rather than zero.
		/// </summary>
		[DataMember(Name = "StatDiscovers")]
		internal int? _statDiscovers = null;

		[DataMember(Name = "StatOffers")]
		internal int? _statOffers = null;

		[DataMember(Name = "StatRequests")]
		internal int? _statRequests = null;

		[DataMember(Name = "StatAcks")]
		internal int? _statAcks = null;

		[DataMember(Name = "StatNaks")]
		internal int? _statNaks = null;

		[DataMember(Name = "StatDeclines")]
		internal int? _statDeclines = null;

		[DataMember(Name = "StatReleases")]
		internal int? _statReleases = null;

		[DataMember(Name = "StatStartTime")]
		internal DateTime? _statStartTime = null;

		/// <summary>
		/// Maps the nullable field onto a plain int. Any negative value stores null, and null reads
		/// back as -1, so setting -5 and then reading gives -1; 0 is kept as a real id.
		/// </summary>
		public int NodeId
		{
			get { return this._nodeId == null ? -1 : (int)this._nodeId; }
			set { this._nodeId = value < 0 ? (int?)null : value; }
		}

		public DhcpServerType ServerType
		{
			get { return this._serverType; }
			// The setters below share one pattern: IsDirty is ORed with whether the value changed,
			// so here it only ever turns on. Setting the same value again, or going back to an
			// earlier value, does not clear it, and for nullable fields the lifted != treats null
			// and null as equal.
			set { this.IsDirty |= value != this._serverType; this._serverType = value; }
		}

		public int? CredentialId
		{
			get { return this._credentialId; }
			set { this.IsDirty |= value != this._credentialId; this._credentialId = value; }
		}
		
		public DateTime? Added
		{
			get { return this._added; }
			set { this.IsDirty |= value != this._added; this._added = value; }
		}

		public DateTime? LastSeen
		{
			get { return this._lastSeen; }
			set { this.IsDirty |= value != this._lastSeen; this._lastSeen = value; }
		}

		public bool HideIfOrphaned
		{
			get { return this._hideIfOrphaned; }
			set { this.IsDirty |= value != this._hideIfOrphaned; this._hideIfOrphaned = value; }
		}

		public String FoundAddress
		{
			get { return this._foundIpAddress; }
			set
			{
				if (value == null)
				{
					this.IsDirty |= this._foundIpAddress != null;
					this._foundIpAddress = null;
				}
				else
				{
					this.IsDirty |= value != this._foundIpAddress;
					string strAddress = value.Trim();
					IPAddress ipAddress;

					if (!IPAddress.TryParse(strAddress, out ipAddress))
					{
						throw new ArgumentException("IPAddress is not valid");
					}

					this._foundIpAddress = strAddress;
				}
			}
		}

		public bool LastPollHadError
		{
			get { return this._lastPollHadError; }
			set { this.IsDirty |= value != this._lastPollHadError; this._lastPollHadError = value; }
		}

		public Guid JobId
		{
			get { return this._jobId; }
			set { this.IsDirty |= this._jobId != value; this._jobId = value; }
		}

		public bool AddNewScopes
		{
			get { return this._addNewScopes; }
			set { this.IsDirty |= value != this._addNewScopes; this._addNewScopes = value; }
		}

		public bool ScanNewScopesByDefault
		{
			get { return this._scanNewScopesByDefault; }
			set { this.IsDirty |= value != this._scanNewScopesByDefault; this._scanNewScopesByDefault = value; }
		}

		public int NewScopesScanInterval
		{
			get { return this._newScopesScanInterval; }
			set { this.IsDirty |= value != this._newScopesScanInterval; this._newScopesScanInterval = value; }
		}

		public int? StatDiscovers
		{
			get { return this._statDiscovers; }
			set { this.IsDirty |= value != this._statDiscovers; this._statDiscovers = value; }
		}

		public int? StatOffers
		{
			get { return this._statOffers; }
			set { this.IsDirty |= value != this._statOffers; this._statOffers = value; }
		}
		public int? StatRequests
		{
			get { return this._statRequests; }
			set { this.IsDirty |= value != this._statRequests; this._statRequests = value; }
		}

		public int? StatAcks
		{
			get { return this._statAcks; }
			set { this.IsDirty |= value != this._statAcks; this._statAcks = value; }
		}

		public int? StatNaks
		{
			get { return this._statNaks; }
			set { this.IsDirty |= value != this._statNaks; this._statNaks = value; }
		}

		public int? StatDeclines
		{
			get { return this._statDeclines; }
			set { this.IsDirty |= value != this._statDeclines; this._statDeclines = value; }
		}

		public int? StatReleases
		{
			get { return this._statReleases; }
			set { this.IsDirty |= value != this._statReleases; this._statReleases = value; }
		}

		public DateTime? StatStartTime
		{
			get { return this._statStartTime; }
			set { this.IsDirty |= value != this._statStartTime; this._statStartTime = value; }
		}


		/// <summary>
		/// Gets all properties of DhcpServer
		/// </summary>
		public static IEnumerable<string> EIM_ALLPROPERTIES
		{
			// Lazily yields the base GroupNode names first, then the DHCP names from
			// GetEntityProperties; each enumeration runs both sequences again.
			get
			{
				foreach (var prop in GroupNode.EIM_ALLPROPERTIES)
					yield return prop;
				foreach (var prop in DhcpServer.GetEntityProperties())
					yield return prop;
			}
		}

		/// <summary>
		/// Gets physical properties of DhcpServer class so that they can be specified explicitly when trying to acquire instance of this class  
		/// </summary>
		public static IEnumerable<string> EIM_PHYSICAL
		{
			// Differs from EIM_ALLPROPERTIES only in starting from GroupNode.EIM_PHYSICAL; the
			// DHCP names appended after it are the same.
			get
			{
				foreach (var prop in GroupNode.EIM_PHYSICAL)
					yield return prop;
				foreach (var prop in DhcpServer.GetEntityProperties())
					yield return prop;
			}
		}

		/// <summary>
		/// Provides the property names specific to the DhcpServer class
		/// </summary>
		/// <returns>Names of the DhcpServer properties</returns>
		public static IEnumerable<string> GetEntityProperties()
		{
			// Yields the twenty EIM_ column names in declaration order, which is every DHCP
			// constant except EIM_ENTITYNAME.
			yield return EIM_NODEID; ;
			yield return EIM_SERVERTYPE;
			yield return EIM_CREDENTIALID;
			yield return EIM_ADDED;
			yield return EIM_LASTSEEN;
			yield return EIM_HIDEIFORPHANED;
			yield return EIM_FOUNDADDRESS;
			yield return EIM_LASTPOLLHADERROR;
			yield return EIM_JOBID;
			yield return EIM_ADDNEWSCOPES;
			yield return EIM_AUTOSCANNEWSUBNETS;
			yield return EIM_NEWSUBNETSSCANINTERVAL;
			yield return EIM_STATDISCOVERS;
			yield return EIM_STATOFFERS;
			yield return EIM_STATREQUESTS;
			yield return EIM_STATACKS;
			yield return EIM_STATNAKS;
			yield return EIM_STATDECLINES;
			yield return EIM_STATRELEASES;
			yield return EIM_STATSTARTTIME;
		}

		#region IAuditable Members

		/// <summary>
		/// Names of properties copied into the audit row. The list mixes base properties such as
		/// Location and Address with DHCP settings and counters, and it uses property names such as
		/// ScanNewScopesByDefault rather than column names such as AutoScanNewSubnets.
		/// </summary>
		private static string[] _allauditprops = new string[] {
			"Location",
			"Comments",
			"VLAN",
			"ScanNewScopesByDefault",
			"AddNewScopes",
			"NewScopesScanInterval",
			"ScanInterval",
			"Address",
			"FriendlyName",
			"StatDiscovers",
			"StatOffers",
			"StatRequests",
			"StatAcks",
			"StatNaks",
			"StatDeclines",
			"StatReleases",
			"StatStartTime",
		};

		public IEnumerable<string> PropertiesToAudit
		{
			// Yields the names one by one instead of returning the array, so callers cannot write
			// into the shared static array.
			get
			{
				foreach (var prop in _allauditprops)
					yield return prop;
			}
		}

		public DataRow BusinessObjectToDataRow()
		{
			// The row is built by AuditHelper.ToDataRow from this instance and the names
			// PropertiesToAudit yields.
			return AuditHelper.ToDataRow(this, this.PropertiesToAudit);
		}

		#endregion

		/// <summary>
		/// Creates an instance of this class filled with values from DataReader
		/// </summary>
		/// <param name="reader"></param>
		/// <returns></returns>
		public static DhcpServer FromDataReader(IDataReader reader)
		{
			// These checks run before any base parsing. A null reader throws
			// ArgumentNullException, and a negative NodeId ordinal or a NULL NodeId value throws
			// InvalidOperationException, so every loaded server has a node id.
			if (reader == null)
			{
				throw new ArgumentNullException("reader must not be null");
			}

			int ordNodeId = reader.GetOrdinal(EIM_NODEID);

			if (ordNodeId < 0)
			{
				throw new InvalidOperationException("NodeId is not present within dataset");
			}

			if (reader.IsDBNull(ordNodeId))
			{
				throw new InvalidOperationException("NodeId is not allowed to be NULL");
			}

			// Create GroupNode using base FromDataReader, then copy the results
			GroupNode groupNode = GroupNode.FromDataReader(reader);
			// The reader is not advanced, so the DHCP columns read below come from the same record
			// as the base fields.
			DhcpServer dhcpServer = GroupNodeToDhcpServer(groupNode);

			// Ordinals for the remaining DHCP columns are resolved by name before any value is
			// read.
			int ordServerType = reader.GetOrdinal(EIM_SERVERTYPE);
			int ordCredentialId = reader.GetOrdinal(EIM_CREDENTIALID);
			int ordAdded = reader.GetOrdinal(EIM_ADDED);
			int ordLastSeen = reader.GetOrdinal(EIM_LASTSEEN);
			int ordHideiforphaned = reader.GetOrdinal(EIM_HIDEIFORPHANED);
			int ordFoundaddress = reader.GetOrdinal(EIM_FOUNDADDRESS);
			int ordLastPollHadError = reader.GetOrdinal(EIM_LASTPOLLHADERROR);
			int ordJobId = reader.GetOrdinal(EIM_JOBID);
			int ordAddNewScopes = reader.GetOrdinal(EIM_ADDNEWSCOPES);
			int ordAutoScanNewSubnets = reader.GetOrdinal(EIM_AUTOSCANNEWSUBNETS);
			int ordNewSubnetsScanInterval = reader.GetOrdinal(EIM_NEWSUBNETSSCANINTERVAL);
			int ordStatDiscovers = reader.GetOrdinal(EIM_STATDISCOVERS);
			int ordStatOffers = reader.GetOrdinal(EIM_STATOFFERS);
			int ordStatRequests = reader.GetOrdinal(EIM_STATREQUESTS);
			int ordStatAcks = reader.GetOrdinal(EIM_STATACKS);
			int ordStatNaks = reader.GetOrdinal(EIM_STATNAKS);
			int ordStatDeclines = reader.GetOrdinal(EIM_STATDECLINES);
			int ordStatReleases = reader.GetOrdinal(EIM_STATRELEASES);
			int ordStatStartTime = reader.GetOrdinal(EIM_STATSTARTTIME);

			// Goes through the NodeId setter, so a negative value in the row is stored as null and
			// reads back as -1.
			dhcpServer.NodeId = reader.GetInt32(ordNodeId);

			// Each optional column is assigned only when it is not NULL, and otherwise the field
			// keeps its default: a NULL CredentialId stays null and a NULL HideIfOrphaned stays
			// false.
			if (!reader.IsDBNull(ordCredentialId)) { dhcpServer.CredentialId = DatabaseFunctions.GetInt32(reader, ordCredentialId); }
			if (!reader.IsDBNull(ordAdded)) { dhcpServer.Added = DatabaseFunctions.GetDateTime(reader, ordAdded); }
			if (!reader.IsDBNull(ordLastSeen)) { dhcpServer.LastSeen = DatabaseFunctions.GetDateTime(reader, ordLastSeen); }
			if (!reader.IsDBNull(ordHideiforphaned)) { dhcpServer.HideIfOrphaned = DatabaseFunctions.GetBoolean(reader, ordHideiforphaned); }
			// A non-NULL FoundAddress that does not parse as an IP address throws from the setter
			// and aborts the whole load.
			if (!reader.IsDBNull(ordFoundaddress)) { dhcpServer.FoundAddress = DatabaseFunctions.GetString(reader, ordFoundaddress); }
			if (!reader.IsDBNull(ordLastPollHadError)) { dhcpServer.LastPollHadError = DatabaseFunctions.GetBoolean(reader, ordLastPollHadError); }
			// JobId is written to the field directly rather than through the property, and a NULL
			// leaves it at Guid.Empty.
			if (!reader.IsDBNull(ordJobId)) { dhcpServer._jobId = reader.GetGuid(ordJobId); }
			if (!reader.IsDBNull(ordAddNewScopes)) { dhcpServer.AddNewScopes = DatabaseFunctions.GetBoolean(reader, ordAddNewScopes); }
			// The AutoScanNewSubnets and NewSubnetsScanInterval columns feed the
			// ScanNewScopesByDefault and NewScopesScanInterval properties.
			if (!reader.IsDBNull(ordAutoScanNewSubnets)) { dhcpServer.ScanNewScopesByDefault = DatabaseFunctions.GetBoolean(reader, ordAutoScanNewSubnets); }
			if (!reader.IsDBNull(ordNewSubnetsScanInterval)) { dhcpServer.NewScopesScanInterval = DatabaseFunctions.GetInt32(reader, ordNewSubnetsScanInterval); }

			// A NULL ServerType leaves the enum at its default value. A non-NULL integer is
			// converted with Enum.ToObject, and any exception from that conversion maps to
			// DhcpServerType.Unknown instead of failing the load.
			if (!reader.IsDBNull(ordServerType))
			{
				int intServerType = DatabaseFunctions.GetInt32(reader, ordServerType);

				try
				{
					dhcpServer.ServerType = (DhcpServerType)Enum.ToObject(typeof(DhcpServerType), intServerType);
				}
				catch (Exception)
				{
					dhcpServer.ServerType = DhcpServerType.Unknown;
				}
			}

			if (!reader.IsDBNull(ordStatDiscovers)) { dhcpServer.StatDiscovers = DatabaseFunctions.GetInt32(reader, ordStatDiscovers); }
			if (!reader.IsDBNull(ordStatOffers)) { dhcpServer.StatOffers = DatabaseFunctions.GetInt32(reader, ordStatOffers); }
			if (!reader.IsDBNull(ordStatRequests)) { dhcpServer.StatRequests = DatabaseFunctions.GetInt32(reader, ordStatRequests); }
			if (!reader.IsDBNull(ordStatAcks)) { dhcpServer.StatAcks = DatabaseFunctions.GetInt32(reader, ordStatAcks); }
			if (!reader.IsDBNull(ordStatNaks)) { dhcpServer.StatNaks = DatabaseFunctions.GetInt32(reader, ordStatNaks); }
			if (!reader.IsDBNull(ordStatDeclines)) { dhcpServer.StatDeclines = DatabaseFunctions.GetInt32(reader, ordStatDeclines); }
			if (!reader.IsDBNull(ordStatReleases)) { dhcpServer.StatReleases = DatabaseFunctions.GetInt32(reader, ordStatReleases); }
			if (!reader.IsDBNull(ordStatStartTime)) { dhcpServer.StatStartTime = DatabaseFunctions.GetDateTime(reader, ordStatStartTime); }

			// The setters above turned IsDirty on for each changed value, so it is cleared last
			// and the freshly loaded object reports as unchanged; any assignment after this point
			// marks it dirty again.
			dhcpServer.IsDirty = false;

			return dhcpServer;
		}

		/// <summary>
		/// Takes fields of a GroupNode instance already created and "copy"s them 
		/// into a new DhcpServer instance. Used by DhcpServer.FromDataReader.
		/// </summary>
		/// <param name="group"></param>
		/// <returns></returns>
		private static DhcpServer GroupNodeToDhcpServer(GroupNode group)
		{
			// Copies each base property through its setter onto a new instance; whatever these
			// assignments do to IsDirty is reset when FromDataReader clears it at its end.
			DhcpServer dhcpServer = new DhcpServer();

			dhcpServer.GroupId = group.GroupId;
			dhcpServer.ParentId = group.ParentId;
			dhcpServer.GroupType = group.GroupType;
			dhcpServer.Address = group.Address;
			dhcpServer.AddressMask = group.AddressMask;
			dhcpServer.CIDR = group.CIDR;
			dhcpServer.FriendlyName = group.FriendlyName;
			dhcpServer.Comments = group.Comments;
			dhcpServer.VLAN = group.VLAN;
			dhcpServer.Location = group.Location;
			dhcpServer.LastDiscovery = group.LastDiscovery;
			dhcpServer.Status = group.Status;
			dhcpServer.ScanInterval = group.ScanInterval;
			dhcpServer.NodeExpungeInterval = group.NodeExpungeInterval;
			dhcpServer.UsedCount = group.UsedCount;
			dhcpServer.AvailableCount = group.AvailableCount;
			dhcpServer.ReservedCount = group.ReservedCount;
			dhcpServer.TransientCount = group.TransientCount;
			dhcpServer.TotalCount = group.TotalCount;
			dhcpServer.PercentUsed = group.PercentUsed;
			dhcpServer.DisableAutoScanning = group.DisableAutoScanning;
			dhcpServer.HasLicenceOverflow = group.HasLicenceOverflow;
			// Status name and icon postfix are written straight to the fields rather than through
			// properties.
			dhcpServer._statusName = group.StatusName;
			dhcpServer._statusIconPostFix = group.StatusIconPostfix;

			// Custom fields are copied one key at a time through SetCustomField, and only when
			// both instances have a non-null collection; otherwise none are copied.
			if (dhcpServer.CustomFields != null && group.CustomFields != null) { foreach (KeyValuePair<string, string> cf in group.CustomFields) { dhcpServer.SetCustomField(cf.Key, cf.Value); } }

			return dhcpServer;
		}
	}
}
