/*
 * Models an address-prefix aggregate as a group node that adds a size, a value, a full size and a
 * full prefix on top of the inherited group fields. FromDataReader first builds a plain GroupNode
 * from the row, copies its fields onto a new aggregate, then overlays the aggregate columns.
 * Setting FullSize or FullPrefix also updates the inherited CIDR or Address, so the last
 * assignment wins. Auditing exposes only a fixed list of inherited properties.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using ValteMex.Orion.Common;
using ValteMex.IPAM.Common;
using ValteMex.IPAM.DHCP;

namespace ValteMex.IPAM.BusinessObjects
{
    [DataContract(Name = "PrefixAggregate", Namespace = "http://www.valtemex.com/ipam")]
    public class PrefixAggregate : GroupNode, IAuditable
    {
        /// <summary>
        /// Entity name; the column-name constants below must match the reader columns used by
        /// FromDataReader.
        /// </summary>
        public const string EIM_ENTITYNAME = "IPAM.PrefixAggregate";

        public const string EIM_SIZE = "Size";
        public const string EIM_VALUE = "Value";
        public const string EIM_FULLSIZE = "FullSize";
        public const string EIM_FULLPREFIX = "FullPrefix";
        public const string EIM_FULLPREFIXN = "FullPrefixN";

        [DataMember(Name = "Size")]
        internal int _size;
        public int Size
        {
            get { return _size; }
            set
            {
                // GenericSet receives the backing field by reference, so the new value is written
                // through it.
                GenericSet(value, ref _size);
            }
        }

        [DataMember(Name = "Value")]
        internal string _value;
        public string Value
        {
            get { return _value; }
            set
            {
                GenericSet(value, ref _value);
            }
        }

        [DataMember(Name = "FullSize")]
        internal int _fullSize;
        public int FullSize
        {
            get { return _fullSize; }
            set
            {
                // FullSize mirrors into the inherited CIDR. For example, setting FullSize to 48
                // leaves both FullSize and CIDR at 48.
                GenericSet(value, ref _fullSize);
                CIDR = _fullSize;
            }
        }

        [DataMember(Name = "FullPrefix")]
        internal string _fullPrefix;
        /// <summary>
        /// Gets or sets the full prefix
        /// </summary>
        public string FullPrefix
        {
            get { return _fullPrefix; }
            set
            {
                // Null clears the prefix, its stored GUID form and, through the final assignment,
                // Address. IsDirty is raised only if a prefix was present before.
                if (value == null)
                {
                    IsDirty |= _fullPrefix != null;
                    _fullPrefix = null;
                    _fullPrefixN = null;
                }
                else
                {
                    // The dirty flag is raised before validation runs, so it is already set if the
                    // parse below throws.
                    IsDirty |= (value != _fullPrefix);
                    // Whitespace is trimmed only for parsing. The untrimmed value is what gets
                    // stored and copied into Address.
                    string trimmed = value.Trim();
                    IPAddress addr;
                    // Any text that parses to an address family other than IPv4 or IPv6 is
                    // rejected with ArgumentException.
                    if (!IPAddress.TryParse(trimmed, out addr)
                        || (addr.AddressFamily != AddressFamily.InterNetwork && addr.AddressFamily != AddressFamily.InterNetworkV6))
                    {
                        throw new ArgumentException("IPAddress is not a valid IPv4 or IPv6 address");
                    }
                    _fullPrefix = value;
                    // The storage GUID is derived from the prefix on every successful set.
                    // FullPrefixN has no setter, so this is the only way it changes.
                    _fullPrefixN = IPStorageHelper.IntoSqlGuid(_fullPrefix).Value;
                }
                // Address always ends up equal to FullPrefix, including when it is null.
                Address = _fullPrefix;
            }
        }

        [DataMember(Name = "FullPrefixN")]
        internal Guid? _fullPrefixN;
        /// <summary>
        /// Get the GUID version of the IP Address, used for storage
        /// </summary>
        public SqlGuid FullPrefixN
        {
            // Returns SqlGuid.Null when no prefix is set, so it can be written directly as a
            // database null.
            get { return _fullPrefixN.HasValue ? new SqlGuid(_fullPrefixN.Value) : SqlGuid.Null; }
        }

        public static IEnumerable<string> EIM_ALLPROPERTIES
        {
            get
            {
                // Yields the inherited names first, then the five aggregate names.
                foreach (string prop in GroupNode.EIM_ALLPROPERTIES)
                    yield return prop;
                foreach (string prop in GetEntityProperties())
                    yield return prop;
            }
        }
        
        public static IEnumerable<string> EIM_PHYSICAL
        {
            get
            {
                // Uses the same five aggregate names as EIM_ALLPROPERTIES, appended after the
                // inherited physical names.
                foreach (string prop in GroupNode.EIM_PHYSICAL)
                    yield return prop;
                foreach (string prop in GetEntityProperties())
                    yield return prop;
            }
        }

        /// <summary>
        /// Every audited name is an inherited group property. None of the five aggregate properties
        /// is audited.
        /// </summary>
        static string[] _allauditprops = { "Location", "Comments", "VLAN", "Address", "CIDR", "FriendlyName" };

        public static IEnumerable<string> GetEntityProperties()
        {
            yield return EIM_SIZE;
            yield return EIM_VALUE;
            yield return EIM_FULLSIZE;
            yield return EIM_FULLPREFIX;
            yield return EIM_FULLPREFIXN;
        }

        public IEnumerable<string> PropertiesToAudit
        {
            get
            {
                foreach (var p in _allauditprops)
                    yield return p;
            }
        }

        public DataRow BusinessObjectToDataRow()
        {
            // Builds the audit row from only the names in PropertiesToAudit.
            return AuditHelper.ToDataRow(this, PropertiesToAudit);
        }

        /// <summary>
        /// Creates a new PrefixAggregate instance from the database reader
        /// </summary>
        /// <param name="reader">A reader that has not yet been advanced</param>
        public static PrefixAggregate FromDataReader(IDataReader reader)
        {
            // A null reader is rejected before any column lookup happens.
            if (null == reader) throw new ArgumentNullException("reader");

            // The base reader fills the inherited fields. The aggregate columns are then read from
            // the same current row.
            GroupNode group = GroupNode.FromDataReader(reader);
            PrefixAggregate aggregate = GroupNodeToAgrregate(group);
            // GetOrdinal fails if a column is absent, so the result set must contain all five
            // aggregate columns.
            int index_size = reader.GetOrdinal(PrefixAggregate.EIM_SIZE);
            int index_value = reader.GetOrdinal(PrefixAggregate.EIM_VALUE);
            int index_fullsize = reader.GetOrdinal(PrefixAggregate.EIM_FULLSIZE);
            int index_fullprefix = reader.GetOrdinal(PrefixAggregate.EIM_FULLPREFIX);
            int index_fullprefixN = reader.GetOrdinal(PrefixAggregate.EIM_FULLPREFIXN);

            // A null column leaves the property at its default rather than overwriting it.
            if (!reader.IsDBNull(index_size))
                aggregate.Size = DatabaseFunctions.GetInt32(reader, index_size);
            if (!reader.IsDBNull(index_value))
                aggregate.Value = DatabaseFunctions.GetString(reader, index_value);
            // A non-null FullSize replaces the CIDR that was copied from the group. The same holds
            // below for FullPrefix replacing Address.
            if (!reader.IsDBNull(index_fullsize))
                aggregate.FullSize = DatabaseFunctions.GetInt32(reader, index_fullsize);
            // FullPrefixN is not read from its column; it is recomputed from this string by the
            // FullPrefix setter.
            if (!reader.IsDBNull(index_fullprefix))
                aggregate.FullPrefix = DatabaseFunctions.GetString(reader, index_fullprefix);

            // The setters above mark the object dirty, so the flag is cleared to show a freshly
            // loaded, unchanged state.
            aggregate.IsDirty = false;
            return aggregate;
        }

        /// <summary>
        /// Copies the inherited state field by field. Any inherited property added later must be
        /// added here, or it will be lost on load.
        /// </summary>
        private static PrefixAggregate GroupNodeToAgrregate (GroupNode group)
        {
            PrefixAggregate aggregateNode = new PrefixAggregate();
            aggregateNode.GroupId = group.GroupId;
            aggregateNode.ParentId = group.ParentId;
            aggregateNode.GroupType = group.GroupType;
            aggregateNode.Address = group.Address;
            aggregateNode.AddressMask = group.AddressMask;
            aggregateNode.CIDR = group.CIDR;
            aggregateNode.FriendlyName = group.FriendlyName;
            aggregateNode.Comments = group.Comments;
            aggregateNode.VLAN = group.VLAN;
            aggregateNode.Location = group.Location;
            aggregateNode.LastDiscovery = group.LastDiscovery;
            aggregateNode.Status = group.Status;
            aggregateNode.ScanInterval = group.ScanInterval;
            aggregateNode.NodeExpungeInterval = group.NodeExpungeInterval;
            aggregateNode.UsedCount = group.UsedCount;
            aggregateNode.AvailableCount = group.AvailableCount;
            aggregateNode.ReservedCount = group.ReservedCount;
            aggregateNode.TransientCount = group.TransientCount;
            aggregateNode.TotalCount = group.TotalCount;
            aggregateNode.PercentUsed = group.PercentUsed;
            aggregateNode.DisableAutoScanning = group.DisableAutoScanning;
            aggregateNode.HasLicenceOverflow = group.HasLicenceOverflow;

            // The null check is made on the new aggregate's collection, while the loop enumerates
            // the source group's collection.
            if (aggregateNode.CustomFields != null)
            {
                foreach (KeyValuePair<string, string> kvp in group.CustomFields)
                {
                    aggregateNode.SetCustomField(kvp.Key, kvp.Value);
                }
            }
            return aggregateNode;
        }
    }
}
