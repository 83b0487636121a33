namespace ValteMex.IPAM.BusinessObjects
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Runtime.Serialization;
	using ValteMex.Orion.Common;

	/// <summary>
	/// Represents a DnsServer object.
	/// </summary>
	[DataContract(Name = "DnsServer", Namespace = "http://www.vendor.example/ipam")]
    public class DnsServer : GroupNode, IAuditable
	{
		#region EIM Support

		public const string EIM_ENTITYNAME = "IPAM.DnsServer";
		public const string EIM_NODEID = "NodeId";
		public const string EIM_JOBID = "JobId";
		public const string EIM_CREDENTIALID = "CredentialId";
		public const string EIM_INCREMENTALZONETRANSFER = "IncrementalZoneTransfer";

		[DataMember(Name = EIM_NODEID)]
		internal Int32?
			_nodeId;

		[DataMember(Name = EIM_JOBID)]
		internal Guid _jobId = Guid.Empty;

		[DataMember(Name = EIM_CREDENTIALID)]
		internal Int32? _credentialId;

		[DataMember(Name = EIM_INCREMENTALZONETRANSFER)]
		internal bool _incrementalZoneTransfer = false;

		public int NodeId
		{
			// -1 stands for "no node" while the field is null. Setting any negative value clears
			// the field, so -1 reads back as -1.
			get { return this._nodeId.HasValue ? _nodeId.Value : -1; }
			set
			{
				if (value < 0)
					_nodeId = null;
				else
					_nodeId = value;
			}
		}

		public Guid JobId
		{
			get { return _jobId; }
			set
			{
				IsDirty |= _jobId != value;
				_jobId = value;
			}
		}

		public Int32? CredentialId
		{
			get { return this._credentialId; }
			set
			{
				IsDirty = IsDirty || (value != _credentialId);
				_credentialId = value;
			}
		}

		public bool IncrementalZoneTransfer
		{
			get { return this._incrementalZoneTransfer; }
			set
			{
				IsDirty = IsDirty || (value != _incrementalZoneTransfer);
				_incrementalZoneTransfer = value;
			}
		}

		/// <summary>
		/// The base-class properties come first and this type's own properties follow. The sequence
		/// is rebuilt every time it is enumerated.
		/// </summary>
		public static IEnumerable<string> EIM_ALLPROPERTIES
		{
			get
			{
				foreach (string property in GroupNode.EIM_ALLPROPERTIES)
					yield return property;

				foreach (string property in GetEntityProperties())
					yield return property;
			}
		}

		/// <summary>
		/// Gets a list of physical properties / columns that are mapped to the database
		/// </summary>
		public static IEnumerable<string> EIM_PHYSICAL
		{
			get
			{
				foreach (string property in GroupNode.EIM_PHYSICAL)
					yield return property;

				foreach (string property in GetEntityProperties())
					yield return property;
			}
		}

		/// <summary>
		/// Returns the properties declared by this object.
		/// </summary>
		/// <returns>a list of string values representing the properties of this object</returns>
		public static IEnumerable<string> GetEntityProperties()
		{
			// This order is the same order in which the fields are declared and listed as physical
			// columns.
			yield return EIM_NODEID;
			yield return EIM_JOBID;
			yield return EIM_CREDENTIALID;
			yield return EIM_INCREMENTALZONETRANSFER;
		}

		#endregion

		#region IAuditable Members

		/// <summary>
		/// Gets the properties that should be audited.
		/// </summary>
		/// <value>The properties to audit.</value>
		public IEnumerable<string> PropertiesToAudit
		{
			get
			{
				foreach (string prop in _allauditprops)
					yield return prop;
			}
		}

		/// <summary>
		/// Returns a row that represents the business object's essential properties.
		/// </summary>
		/// <returns></returns>
		public DataRow BusinessObjectToDataRow()
		{
			return AuditHelper.ToDataRow(this, PropertiesToAudit);
		}

		#endregion

		/// <summary>
		/// Only these three properties are passed to the audit row. NodeId, JobId and CredentialId
		/// are never included.
		/// </summary>
		private static string[] _allauditprops = new string[] { EIM_DISABLEAUTOSCANNING, EIM_SCANINTERVAL, EIM_INCREMENTALZONETRANSFER };

		/// <summary>
		/// Deserializes a DnsServer from a data reader
		/// </summary>
		/// <param name="reader">a row from Orion.IPAM.DnsServer</param>
		/// <returns>a DnsServer object that corresponds to the current row</returns>
		public new static DnsServer FromDataReader(IDataReader reader)
		{
			if (reader == null)
				throw new ArgumentNullException("reader must not be null");

			// non-nullable, and must always be present
			int nodeIdx = reader.GetOrdinal(DnsServer.EIM_NODEID);
			if (nodeIdx < 0)
				throw new InvalidOperationException("NodeId is not present within dataset");

			// but it may never be NULL
			if (reader.IsDBNull(nodeIdx))
				throw new InvalidOperationException("NodeId is not allowed to be NULL");

			// The shared group columns are read through the base reader first. Only the DnsServer
			// columns are read in this method.
			GroupNode group = GroupNode.FromDataReader(reader);
			// This copies the GroupNode's data into a new DnsServer, because the base reader
			// returns a plain GroupNode.
			DnsServer result = GroupNodeToDnsServer(group);

			int credentialIdIdx = reader.GetOrdinal(DnsServer.EIM_CREDENTIALID);
			int jobIdIdx = reader.GetOrdinal(DnsServer.EIM_JOBID);
			int incrementalIdx = reader.GetOrdinal(DnsServer.EIM_INCREMENTALZONETRANSFER);
			
			// Values of zero or more are stored as given, so the getter returns them unchanged. A
			// negative value would clear the field, but the checks above stop a NULL from reaching
			// this point.
			result.NodeId = reader.GetInt32(nodeIdx);

			if (!reader.IsDBNull(credentialIdIdx))
				result.CredentialId = DatabaseFunctions.GetInt32(reader, credentialIdIdx);

			if (!reader.IsDBNull(jobIdIdx))
				result._jobId = reader.GetGuid(jobIdIdx);

			if (!reader.IsDBNull(incrementalIdx))
				result.IncrementalZoneTransfer = DatabaseFunctions.GetBoolean(reader, incrementalIdx);

			// overwrite the "dirty" marker since we're starting out with what's in the database
			result.IsDirty = false;

			return result;
		}

		#region Override Serialization 

		private static DnsServer GroupNodeToDnsServer(GroupNode group)
		{
			DnsServer dns = new DnsServer();
			dns.GroupId = group.GroupId;
			dns.ParentId = group.ParentId;
			dns.GroupType = group.GroupType;
			dns.Address = group.Address;
			dns.AddressMask = group.AddressMask;
			dns.CIDR = group.CIDR;
			dns.FriendlyName = group.FriendlyName;
			dns.Comments = group.Comments;
			dns.VLAN = group.VLAN;
			dns.Location = group.Location;
			dns.LastDiscovery = group.LastDiscovery;
			dns.Status = group.Status;
			dns.ScanInterval = group.ScanInterval;
			dns.NodeExpungeInterval = group.NodeExpungeInterval;
			dns.UsedCount = group.UsedCount;
			dns.AvailableCount = group.AvailableCount;
			dns.ReservedCount = group.ReservedCount;
			dns.TransientCount = group.TransientCount;
			dns.TotalCount = group.TotalCount;
			dns.PercentUsed = group.PercentUsed;
			dns.DisableAutoScanning = group.DisableAutoScanning;
			dns.HasLicenceOverflow = group.HasLicenceOverflow;
			// These assign the backing fields directly, so no setter logic runs for the status
			// name and the icon postfix.
			dns._statusName = group.StatusName;
			dns._statusIconPostFix = group.StatusIconPostfix;

			// The copy loop runs only when the new object already has a CustomFields collection.
			// It reads group.CustomFields and assumes that collection is not null.
			if (dns.CustomFields != null)
				foreach (KeyValuePair<string, string> kvp in group.CustomFields)
					dns.SetCustomField(kvp.Key, kvp.Value);

			return dns;
		}

		#endregion
	}
}
