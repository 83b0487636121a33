/*
 * Represents one DNS zone as a group node. It is filled from a database row, carries its own DNS
 * settings on top of the group data, and turns its audited values into a DataRow. The property
 * setters set the inherited IsDirty flag when a value changes. FromDataReader reads the zone
 * columns first, copies the group columns from the same row only when the zone has a positive
 * GroupId, and clears IsDirty last so a freshly loaded zone reads as unchanged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using System.Data;
using ValteMex.IPAM.Common;
using ValteMex.IPAM.DHCP;
using ValteMex.Logging;
using ValteMex.Orion.Common;

namespace ValteMex.IPAM.BusinessObjects
{
    /// <summary>
    /// A simple data class to represent data in DnsZone Entity. This class inherits from
    /// GroupNode class to get all the group related attributes.
    /// </summary>
    [DataContract(Name = "DnsZoneDetail", Namespace = DataConstants.IPAMNamespace)]
    public class DnsZone : GroupNode, IAuditable
    {
        #region Constants and Static fields

        /// <summary>
        /// Column and entity names shared by the data contract, the reader lookups and the property
        /// lists below.
        /// </summary>
        public const string EIM_ENTITYNAME = "IPAM.DnsZone";
        public const string EIM_DNSZONEID = "DnsZoneId";
        public const string EIM_NODEID = "NodeId";
        public const string EIM_GROUPID = "GroupId";
        public const string EIM_NAME = "Name";
        public const string EIM_ZONETYPE = "ZoneType";
        public const string EIM_DYNAMICUPDATE = "DynamicUpdate";
        public const string EIM_LOOKUPTYPE = "LookUpType";
        public const string EIM_INCREMENTALZONETRANSFER = "IncrementalZoneTransfer";
        public const string EIM_INCREMENTALZONETRANSFERSN = "IncrementalZoneTransferSN";

        /// <summary>
        /// Column names shown in audit rows in place of the inherited auto-scanning and
        /// scan-interval columns, which BusinessObjectToDataRow renames.
        /// </summary>
        public const string ATTR_ENABLEZONETRANSFER = "EnableZoneTransfer";
        public const string ATTR_ZONETRANSFERINTERVAL = "ZoneTransferInterval";

        /// <summary>
        /// Six audited names: four zone columns plus two inherited group columns that
        /// BusinessObjectToDataRow later renames and reformats.
        /// </summary>
        private static string[] _allAuditProps = new string[]
                                                     {
                                                         EIM_NAME,
                                                         EIM_DYNAMICUPDATE,
                                                         EIM_LOOKUPTYPE,
                                                         EIM_INCREMENTALZONETRANSFER,
                                                         EIM_DISABLEAUTOSCANNING,
                                                         EIM_SCANINTERVAL
                                                     };

        /// <summary>
        /// Lazily yields the inherited group property names first, then the nine zone columns from
        /// GetEntityProperties.
        /// </summary>
        public static IEnumerable<string> EIM_ALLPROPERTIES
        {
            get
            {
                foreach(var prop in GroupNode.EIM_ALLPROPERTIES)
                    yield return prop;

                foreach (var prop in GetEntityProperties())
                    yield return prop;
            }
        }

        /// <summary>
        /// Same as EIM_ALLPROPERTIES, but starts from the inherited physical column list instead of
        /// all group properties.
        /// </summary>
        public static IEnumerable<string> EIM_PHYSICAL
        {
            get
            {
                foreach (var prop in GroupNode.EIM_PHYSICAL)
                    yield return prop;

                foreach (var prop in GetEntityProperties())
                    yield return prop;
            }
        }

        /// <summary>
        /// The nine zone-specific column names, in a fixed order, that both static lists append.
        /// </summary>
        public static IEnumerable<string> GetEntityProperties()
        {
            yield return EIM_DNSZONEID;
            yield return EIM_NODEID;
            yield return EIM_GROUPID;
            yield return EIM_NAME;
            yield return EIM_ZONETYPE;
            yield return EIM_DYNAMICUPDATE;
            yield return EIM_LOOKUPTYPE;
            yield return EIM_INCREMENTALZONETRANSFER;
            yield return EIM_INCREMENTALZONETRANSFERSN;
        }

        #endregion

        #region Private data members

        /// <summary>
        /// Internal fields carry the DataMember attributes, so the data contract serializer writes
        /// them directly and the setters, with their IsDirty updates, are bypassed.
        /// </summary>
        [DataMember(Name = EIM_NODEID)]
        internal Int32? _nodeId;
        [DataMember(Name = EIM_NAME)]
        internal String _name;
        [DataMember(Name = EIM_ZONETYPE)]
        internal DnsZoneType _zoneType;
        [DataMember(Name = EIM_DYNAMICUPDATE)]
        internal DnsDynamicUpdate _dynamicUpdate;
        [DataMember(Name = EIM_LOOKUPTYPE)]
        internal DnsLookUpType _lookUpType;
        [DataMember(Name = EIM_INCREMENTALZONETRANSFER)]
        internal Boolean _incrementalZoneTransfer;
        /// <summary>
        /// Null means no serial number has been stored, as opposed to a stored zero.
        /// </summary>
        [DataMember(Name = EIM_INCREMENTALZONETRANSFERSN)]
        internal Int64? _incrementalZoneTransferSn;

        #endregion

        #region Public Accessors

        /// <summary>
        /// Stays null until a row is loaded; FromDataReader never leaves it null because it rejects
        /// rows whose DnsZoneId is NULL.
        /// </summary>
        [DataMember(Name = EIM_DNSZONEID)]
        public Int32? DnsZoneId { get; set; }

        /// <summary>
        /// Gets or Sets the NodeId for this DnsZone record, returns -1 if NodeId is not set.
        /// </summary>
        public Int32 NodeId
        {
            // Maps an unset node to -1, so callers never receive null.
            get { return !_nodeId.HasValue ? -1 : _nodeId.Value; }
            set
            {
                // Any negative value clears the node; for example, NodeId = -5 stores null and
                // then reads back as -1. Unlike the other setters, this one does not touch
                // IsDirty.
                if (value < 0)
                    _nodeId = null;
                else
                    _nodeId = value;
            }
        }

        /// <summary>
        /// Gets or Sets the Name for this DnsZone instance.
        /// </summary>
        public String Name
        {
            get { return _name; }
            set
            {
                // The |= keeps IsDirty true once any property has changed; assigning the same
                // value again leaves the flag as it was.
                IsDirty |= (value != _name);
                _name = value;
            }
        }

        /// <summary>
        /// Gets or Sets the Zone type for this DnsZone instance.
        /// </summary>
        public DnsZoneType ZoneType
        {
            get { return _zoneType; }
            set
            {
                IsDirty |= (value != _zoneType);
                _zoneType = value;
            }
        }

        /// <summary>
        /// Gets or Sets the dynamic update value for this DnsZone instance.
        /// </summary>
        public DnsDynamicUpdate DynamicUpdate
        {
            get { return _dynamicUpdate; }
            set
            {
                IsDirty |= (value != _dynamicUpdate);
                _dynamicUpdate = value;
            }
        }

        /// <summary>
        /// Gets or Sets the LookUp Type for this DnsZone instance.
        /// </summary>
        public DnsLookUpType LookUpType
        {
            get { return _lookUpType; }
            set
            {
                IsDirty |= (value != _lookUpType);
                _lookUpType = value;
            }
        }

        /// <summary>
        /// Gets or Sets if the zone transfer should be allowed during zone replication in this zone.
        /// </summary>
        public Boolean IncrementalZoneTransfer
        {
            get { return _incrementalZoneTransfer; }
            set
            {
                IsDirty |= (value != _incrementalZoneTransfer);
                _incrementalZoneTransfer = value;
            }
        }

        /// <summary>
        /// Gets or Sets the incremental zone transfer serial number for this DnsZone instance.
        /// </summary>
        public Int64? IncrementalZoneTransferSn
        {
            get { return _incrementalZoneTransferSn; }
            set
            {
                // The comparison uses lifted nullable equality, so changing from null to 0 counts
                // as a change.
                IsDirty |= (value != _incrementalZoneTransferSn);
                _incrementalZoneTransferSn = value;
            }
        }

        /// <summary>
        /// Gets the names of the properties that are audited for this DnsZone instance.
        /// </summary>
        public IEnumerable<string> PropertiesToAudit
        {
            get
            {
                // Yields the names one at a time, so callers cannot reach or modify the shared
                // static array.
                foreach (var prop in _allAuditProps)
                    yield return prop;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Method to create a dataRow from the DnsZone instance.
        /// </summary>
        /// <returns>The filled DataRow.</returns>
        public DataRow BusinessObjectToDataRow()
        {
            // AuditHelper builds a row whose columns are named after the audited properties,
            // including the two inherited ones renamed below.
            var row = AuditHelper.ToDataRow(this, PropertiesToAudit);

            //
            // Rename the EIM_DISABLEAUTOSCANNING-based column name to ATTR_ENABLEZONETRANSFER
            //
            row.Table.Columns[EIM_DISABLEAUTOSCANNING].ColumnName = ATTR_ENABLEZONETRANSFER;
            // The column is renamed before this write because the indexer looks it up by the new
            // name. DisableAutoScanning true becomes "disabled", false becomes "enabled", and null
            // becomes an empty string. The rename applies to the row's whole table.
            row[ATTR_ENABLEZONETRANSFER] = DisableAutoScanning.HasValue ? (DisableAutoScanning.Value ? "disabled" : "enabled") : string.Empty;

            //
            // Rename the EIM_SCANINTERVAL-based column name to ATTR_ZONETRANSFERINTERVAL
            //
            row.Table.Columns[EIM_SCANINTERVAL].ColumnName = ATTR_ZONETRANSFERINTERVAL;
            // Only a null interval is replaced with "Default"; a set interval keeps the value
            // AuditHelper wrote.
            if (!ScanInterval.HasValue) row[ATTR_ZONETRANSFERINTERVAL] = "Default";

            return row;
        }

        /// <summary>
        /// Fill the memebers from given IDataReader.
        /// </summary>
        /// <param name="reader">IDataReader object.</param>
        /// <returns>DnsZone</returns>
        public static DnsZone FromDataReader(IDataReader reader)
        {
            // Reads only the reader's current row; the caller must already have advanced the
            // reader to a row.
            if (reader == null)
                throw new ArgumentNullException("reader");
            DnsZone dnsZone = new DnsZone();

            // DnsZoneId is the one required column, so it is checked before any other lookup.
            int ordinal = reader.GetOrdinal(EIM_DNSZONEID);

            if (ordinal < 0)
                throw new InvalidOperationException(EIM_DNSZONEID + " is not present within dataset");
            if (reader.IsDBNull(ordinal))
                throw new InvalidOperationException(EIM_DNSZONEID + " is not allowed to be NULL");

            // All ordinals are resolved up front, so every named column must exist in the result
            // set even if its value is NULL.
            var nodeIdOrdinal = reader.GetOrdinal(EIM_NODEID);
            var groupIdOrdinal = reader.GetOrdinal(EIM_GROUPID);
            var nameOrdinal = reader.GetOrdinal(EIM_NAME);
            var zoneTypeOrdinal = reader.GetOrdinal(EIM_ZONETYPE);
            var dynamicUpdateOrdinal = reader.GetOrdinal(EIM_DYNAMICUPDATE);
            var lookUpTypeOrdinal = reader.GetOrdinal(EIM_LOOKUPTYPE);
            var incrementalZoneTransferOrdinal = reader.GetOrdinal(EIM_INCREMENTALZONETRANSFER);
            var incrementalZoneTransferSnOrdinal = reader.GetOrdinal(EIM_INCREMENTALZONETRANSFERSN);

            // public int? DnsZoneId
            dnsZone.DnsZoneId = reader.GetInt32(ordinal);

            // public int NodeId
            if(!reader.IsDBNull(nodeIdOrdinal))
                dnsZone.NodeId = DatabaseFunctions.GetInt32(reader, nodeIdOrdinal);

            // public int? GroupId
            if (!reader.IsDBNull(groupIdOrdinal))
                dnsZone.GroupId = DatabaseFunctions.GetInt32(reader, groupIdOrdinal);

            // public String Name
            if (!reader.IsDBNull(nameOrdinal))
                dnsZone.Name = DatabaseFunctions.GetString(reader, nameOrdinal);

            // public DnsZoneType ZoneType
            if (!reader.IsDBNull(zoneTypeOrdinal))
            {
                // An exception from reading or converting the column leaves the zone with Unknown
                // instead of failing the whole load. Enum.ToObject itself accepts integers with no
                // named member, so such a value is kept rather than mapped to Unknown.
                try
                {
                    var index = DatabaseFunctions.GetInt32(reader, zoneTypeOrdinal);
                    dnsZone.ZoneType = (DnsZoneType)Enum.ToObject(typeof(DnsZoneType), index);
                }
                catch (Exception)
                {
                    dnsZone.ZoneType = DnsZoneType.Unknown;
                }
            }

            // public DnsDynamicUpdate DynamicUpdate
            if (!reader.IsDBNull(dynamicUpdateOrdinal))
            {
                // Same fallback as ZoneType: a read or conversion error yields
                // DnsDynamicUpdate.Unknown.
                try
                {
                    var index = DatabaseFunctions.GetInt32(reader, dynamicUpdateOrdinal);
                    dnsZone.DynamicUpdate = (DnsDynamicUpdate)Enum.ToObject(typeof(DnsDynamicUpdate), index);
                }
                catch (Exception)
                {
                    dnsZone.DynamicUpdate = DnsDynamicUpdate.Unknown;
                }
            }

            // public DnsLookUpType LookUpType
            if (!reader.IsDBNull(lookUpTypeOrdinal))
            {
                // Same fallback again: a read or conversion error yields DnsLookUpType.Unknown.
                try
                {
                    var index = DatabaseFunctions.GetInt32(reader, lookUpTypeOrdinal);
                    dnsZone.LookUpType = (DnsLookUpType) Enum.ToObject(typeof (DnsLookUpType), index);
                }
                catch (Exception)
                {
                    dnsZone.LookUpType = DnsLookUpType.Unknown;
                }
            }

            // public Boolean IncrementalZoneTransfer
            if (!reader.IsDBNull(incrementalZoneTransferOrdinal))
                dnsZone.IncrementalZoneTransfer = DatabaseFunctions.GetBoolean(reader, incrementalZoneTransferOrdinal);

            // public Int64? IncrementalZoneTransferSn
            if (!reader.IsDBNull(incrementalZoneTransferSnOrdinal))
                dnsZone.IncrementalZoneTransferSn = DatabaseFunctions.GetLong(reader, incrementalZoneTransferSnOrdinal);

            // Fill properties inherited from base.
            if (dnsZone.GroupId > 0)
                ApplyGroupNodePropertiesToDnsZone(reader, dnsZone);

            // Reset last, because each setter call above marked the object dirty while it was
            // being loaded.
            dnsZone.IsDirty = false;
            // NULL columns leave their defaults: NodeId reads -1, Name stays null, and the enums
            // keep their zero values.
            return dnsZone;
        }

        /// <summary>
        /// Populates the DnsZone Group properties from the reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="dnsZone"></param>
        private static void ApplyGroupNodePropertiesToDnsZone(IDataReader reader, DnsZone dnsZone)
        {
            // Builds a separate GroupNode from the same current row, so the reader must also
            // expose the group columns that GroupNode.FromDataReader expects.
            GroupNode group = GroupNode.FromDataReader(reader);
            // Copies the group values one property at a time through the setters; FromDataReader
            // clears IsDirty after this method returns.
            dnsZone.GroupId = group.GroupId;
            dnsZone.ParentId = group.ParentId;
            dnsZone.GroupType = group.GroupType;
            dnsZone.Address = group.Address;
            dnsZone.AddressMask = group.AddressMask;
            dnsZone.CIDR = group.CIDR;
            dnsZone.FriendlyName = group.FriendlyName;
            dnsZone.Comments = group.Comments;
            dnsZone.VLAN = group.VLAN;
            dnsZone.Location = group.Location;
            dnsZone.LastDiscovery = group.LastDiscovery;
            dnsZone.Status = group.Status;
            dnsZone.ScanInterval = group.ScanInterval;
            dnsZone.NodeExpungeInterval = group.NodeExpungeInterval;
            dnsZone.UsedCount = group.UsedCount;
            dnsZone.AvailableCount = group.AvailableCount;
            dnsZone.ReservedCount = group.ReservedCount;
            dnsZone.TransientCount = group.TransientCount;
            dnsZone.TotalCount = group.TotalCount;
            dnsZone.PercentUsed = group.PercentUsed;
            // Supplies the value that BusinessObjectToDataRow later shows as the zone-transfer
            // enable flag.
            dnsZone.DisableAutoScanning = group.DisableAutoScanning;
            dnsZone.HasLicenceOverflow = group.HasLicenceOverflow;

            // Custom fields are copied only when the zone already has a CustomFields collection;
            // each key from the group is set on the zone through SetCustomField.
            if (dnsZone.CustomFields != null)                
                foreach (var field in group.CustomFields)
                    dnsZone.SetCustomField(field.Key, field.Value);
        }

        #endregion
    }
}
