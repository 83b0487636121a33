/*
 * Holds one IPAM tree node as a data contract and builds it from a database row. FromDataReader
 * writes the fields directly, so a loaded node starts clean, while every property setter but
 * IsDirty's goes through GenericSet, and SetCustomField likewise can only raise IsDirty. The
 * column-name constants feed both FromDataReader and the EIM_ALLPROPERTIES and EIM_PHYSICAL lists.
 * Address and CIDR together give the block: TryGetRange turns them into storage-form bounds for
 * AddressN, AddressEnd and TryGetOrdByIPAddress, which then measures an address's offset from the
 * network address.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using ValteMex.IPAM.Common;
using ValteMex.Orion.Common;

namespace ValteMex.IPAM.BusinessObjects
{
    /// <summary>
    /// A node of the IPAM tree (group, supernet, subnet, and the DHCP/DNS/prefix nodes derived from it),
    /// with its address block, usage counts and scan settings. Setters only ever raise IsDirty; loading
    /// code clears it.
    /// </summary>
    [DataContract(Name = "GroupNode", Namespace = "http://www.valtemex.com/ipam")]
    [KnownType(typeof(AttrBag))]
    [KnownType(typeof(DhcpScope))]
    [KnownType(typeof(DhcpServer))]
    [KnownType(typeof(DnsServer))]
    [KnownType(typeof(DnsZone))]
    [KnownType(typeof(PrefixAggregate))]
    public class GroupNode : ICustomProperties
    {
        #region EIM Property Name

        public const string EIM_ENTITYNAME = "IPAM.GroupNode";

        /// <summary>
        /// Each EIM_ value is both a column FromDataReader reads and the DataMember name of the
        /// matching field, so renaming one also changes the wire contract.
        /// </summary>
        public const string EIM_GROUPID = "GroupId";
        public const string EIM_PARENTID = "ParentId";
        public const string EIM_GROUPTYPE = "GroupType";
        public const string EIM_ADDRESS = "Address";
        public const string EIM_ADDRESSMASK = "AddressMask";
        public const string EIM_CIDR = "CIDR";
        public const string EIM_FRIENDLYNAME = "FriendlyName";
        public const string EIM_COMMENTS = "Comments";
        public const string EIM_VLAN = "VLAN";
        public const string EIM_LOCATION = "Location";
        public const string EIM_LASTDISCOVERY = "LastDiscovery";
        public const string EIM_STATUS = "Status";
        public const string EIM_STATUSNAME = "StatusName";
        public const string EIM_STATUSICONPOSTFIX = "StatusIconPostfix";
        public const string EIM_SCANINTERVAL = "ScanInterval";
        public const string EIM_NODEEXPUNGEINTERVAL = "NodeExpungeInterval";
        public const string EIM_USEDCOUNT = "UsedCount";
        public const string EIM_AVAILABLECOUNT = "AvailableCount";
        public const string EIM_RESERVEDCOUNT = "ReservedCount";
        public const string EIM_TRANSIENTCOUNT = "TransientCount";
        public const string EIM_TOTALCOUNT = "TotalCount";
        public const string EIM_PERCENTUSED = "PercentUsed";
        public const string EIM_DISABLEAUTOSCANNING = "DisableAutoScanning";
        public const string EIM_HASLICENCEOVERFLOW = "HasLicenceOverflow";

        // Query-only field names
        public const string FD_GroupId = EIM_GROUPID;
        public const string FD_GroupType = EIM_GROUPTYPE;
        /// <summary>
        /// FromDataReader reads none of these; AddressN and AddressEnd share their names with the
        /// properties that derive them from Address and CIDR.
        /// </summary>
        public const string FD_AddressN = "AddressN";
        public const string FD_AddressEnd = "AddressEnd";
        public const string FD_Distance = "Distance";

        /// <summary>
        /// Columns stored on the table itself; EIM_PHYSICAL hands out this array and
        /// EIM_ALLPROPERTIES lists it first.
        /// </summary>
        private static readonly string[] _physical =
        {
            EIM_GROUPID, EIM_PARENTID, EIM_GROUPTYPE, EIM_ADDRESS, EIM_ADDRESSMASK, EIM_CIDR, EIM_FRIENDLYNAME,
            EIM_COMMENTS, EIM_VLAN, EIM_LOCATION, EIM_LASTDISCOVERY, EIM_STATUS, EIM_SCANINTERVAL,
            EIM_NODEEXPUNGEINTERVAL, EIM_DISABLEAUTOSCANNING
        };

        /// <summary>
        /// Columns FromDataReader needs that are not in _physical, such as the status name and the
        /// usage counts, so the query has to supply them.
        /// </summary>
        private static readonly string[] _computed =
        {
            EIM_STATUSNAME, EIM_STATUSICONPOSTFIX, EIM_USEDCOUNT, EIM_AVAILABLECOUNT, EIM_RESERVEDCOUNT,
            EIM_TRANSIENTCOUNT, EIM_TOTALCOUNT, EIM_PERCENTUSED, EIM_HASLICENCEOVERFLOW
        };

        /// <summary>
        /// Every column FromDataReader reads: the physical ones, then the computed ones.
        /// </summary>
        public static IEnumerable<string> EIM_ALLPROPERTIES
        {
            get
            {
                // An iterator: each enumeration walks both arrays afresh and yields all 24 names,
                // the 15 physical ones before the 9 computed ones.
                foreach (string entry in _physical)
                    yield return entry;
                foreach (string entry in _computed)
                    yield return entry;
            }
        }

        /// <summary>
        /// Columns present on the physical table.
        /// </summary>
        public static IEnumerable<string> EIM_PHYSICAL
        {
            get { return _physical; }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Starts at -1 so a node made with new counts as IsNew until an identifier is set or
        /// loaded.
        /// </summary>
        [DataMember(Name = EIM_GROUPID)]
        internal int _groupId = -1;
        [DataMember(Name = EIM_PARENTID)]
        internal int _parentId;
        [DataMember(Name = EIM_GROUPTYPE)]
        internal GroupNodeType _groupType;
        [DataMember(Name = EIM_ADDRESS)]
        internal string _address;
        [DataMember(Name = EIM_ADDRESSMASK)]
        internal string _addressMask;
        /// <summary>
        /// Prefix length; TryGetRange accepts 0 to 32 for an IPv4 Address and 0 to 128 otherwise.
        /// </summary>
        [DataMember(Name = EIM_CIDR)]
        internal int _cidr;
        [DataMember(Name = EIM_FRIENDLYNAME)]
        internal string _friendlyName;
        [DataMember(Name = EIM_COMMENTS)]
        internal string _comments;
        [DataMember(Name = EIM_VLAN)]
        internal string _vlan;
        [DataMember(Name = EIM_LOCATION)]
        internal string _location;
        [DataMember(Name = EIM_LASTDISCOVERY)]
        internal DateTime? _lastDiscovery;
        [DataMember(Name = EIM_STATUS)]
        internal int _status;
        [DataMember(Name = EIM_STATUSNAME)]
        internal string _statusName;
        [DataMember(Name = EIM_STATUSICONPOSTFIX)]
        internal string _statusIconPostFix;
        [DataMember(Name = EIM_SCANINTERVAL)]
        internal int? _scanInterval;
        [DataMember(Name = EIM_NODEEXPUNGEINTERVAL)]
        internal int? _nodeExpungeInterval;
        [DataMember(Name = EIM_USEDCOUNT)]
        internal int _usedCount;
        [DataMember(Name = EIM_AVAILABLECOUNT)]
        internal int _availableCount;
        [DataMember(Name = EIM_RESERVEDCOUNT)]
        internal int _reservedCount;
        [DataMember(Name = EIM_TRANSIENTCOUNT)]
        internal int _transientCount;
        [DataMember(Name = EIM_TOTALCOUNT)]
        internal int _totalCount;
        [DataMember(Name = EIM_PERCENTUSED)]
        internal double _percentUsed;
        [DataMember(Name = EIM_DISABLEAUTOSCANNING)]
        internal bool? _disableAutoScanning;
        [DataMember(Name = EIM_HASLICENCEOVERFLOW)]
        internal bool _hasLicenceOverflow;
        /// <summary>
        /// Created by the first SetCustomField call and null until then; FromDataReader does not
        /// fill it.
        /// </summary>
        [DataMember(Name = "Custom")]
        internal AttrBag _custom;
        /// <summary>
        /// Serialized with the rest of the node, so the dirty state travels with it.
        /// </summary>
        [DataMember(Name = "IsDirty")]
        internal bool _isDirty;

        #endregion

        #region Properties

        /// <summary>
        /// Setters store through GenericSet, which raises IsDirty only on a real change: setting
        /// GroupId from 5 to 5 leaves the flag as it was.
        /// </summary>
        public int GroupId { get { return _groupId; } set { GenericSet(value, ref _groupId); } }

        public int ParentId { get { return _parentId; } set { GenericSet(value, ref _parentId); } }

        public GroupNodeType GroupType { get { return _groupType; } set { GenericSet(value, ref _groupType); } }

        /// <summary>
        /// Network address of the block in text form.
        /// </summary>
        public string Address { get { return _address; } set { GenericSet(value, ref _address); } }

        public string AddressMask { get { return _addressMask; } set { GenericSet(value, ref _addressMask); } }

        public int CIDR { get { return _cidr; } set { GenericSet(value, ref _cidr); } }

        /// <summary>
        /// First address of Address/CIDR in storage form; SqlGuid.Null while Address is unset.
        /// </summary>
        public SqlGuid AddressN
        {
            // Parses Address and works out the range on every read, nothing cached; also
            // SqlGuid.Null when Address does not parse or CIDR is out of range for its family.
            get
            {
                SqlGuid start, end;
                return TryGetRange(out start, out end) ? start : SqlGuid.Null;
            }
        }

        /// <summary>
        /// Last address of Address/CIDR in storage form; SqlGuid.Null while Address is unset.
        /// </summary>
        public SqlGuid AddressEnd
        {
            get
            {
                SqlGuid start, end;
                return TryGetRange(out start, out end) ? end : SqlGuid.Null;
            }
        }

        public string FriendlyName { get { return _friendlyName; } set { GenericSet(value, ref _friendlyName); } }

        public string Comments { get { return _comments; } set { GenericSet(value, ref _comments); } }

        public string VLAN { get { return _vlan; } set { GenericSet(value, ref _vlan); } }

        public string Location { get { return _location; } set { GenericSet(value, ref _location); } }

        public DateTime? LastDiscovery { get { return _lastDiscovery; } set { GenericSet(value, ref _lastDiscovery); } }

        public int Status { get { return _status; } set { GenericSet(value, ref _status); } }

        /// <summary>
        /// No setter: filled only by FromDataReader or by deserialization, as is StatusIconPostfix.
        /// </summary>
        public string StatusName { get { return _statusName; } }

        public string StatusIconPostfix { get { return _statusIconPostFix; } }

        /// <summary>
        /// Minutes between scans; null means the default.
        /// </summary>
        public int? ScanInterval { get { return _scanInterval; } set { GenericSet(value, ref _scanInterval); } }

        public int? NodeExpungeInterval { get { return _nodeExpungeInterval; } set { GenericSet(value, ref _nodeExpungeInterval); } }

        public int UsedCount { get { return _usedCount; } set { GenericSet(value, ref _usedCount); } }

        public int AvailableCount { get { return _availableCount; } set { GenericSet(value, ref _availableCount); } }

        public int ReservedCount { get { return _reservedCount; } set { GenericSet(value, ref _reservedCount); } }

        public int TransientCount { get { return _transientCount; } set { GenericSet(value, ref _transientCount); } }

        public int TotalCount { get { return _totalCount; } set { GenericSet(value, ref _totalCount); } }

        public double PercentUsed { get { return _percentUsed; } set { GenericSet(value, ref _percentUsed); } }

        public bool? DisableAutoScanning { get { return _disableAutoScanning; } set { GenericSet(value, ref _disableAutoScanning); } }

        public bool HasLicenceOverflow { get { return _hasLicenceOverflow; } set { GenericSet(value, ref _hasLicenceOverflow); } }

        /// <summary>
        /// Plain assignment, unlike every other setter, and the only way to clear the flag.
        /// </summary>
        public bool IsDirty { get { return _isDirty; } set { _isDirty = value; } }

        /// <summary>
        /// True while the node has no database identifier.
        /// </summary>
        public bool IsNew { get { return GroupId < 0; } }

        #endregion

        #region Custom fields

        public IEnumerable<KeyValuePair<string, string>> CustomFields
        {
            get
            {
                // Yields nothing until a custom field has been set.
                if (_custom != null)
                {
                    foreach (KeyValuePair<string, string> col in _custom)
                        yield return col;
                }
            }
        }

        /// <summary>
        /// Sets value of a given custom column; a changed value raises IsDirty.
        /// </summary>
        public void SetCustomField(string column, string value)
        {
            if (column == null) throw new ArgumentNullException("column", "Column Name must not be null");
            // Creating the bag here is what lets CustomFields yield nothing before the first call.
            if (_custom == null) _custom = new AttrBag();

            string old;
            // Dirty when the column is new or its value differs; a new column counts even when the
            // value is null, and an equal value leaves IsDirty untouched.
            if (!_custom.TryGetValue(column, out old) || old != value)
                IsDirty = true;
            // Stored whether or not it changed, so the column exists afterwards.
            _custom[column] = value;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Ordinal of an address within this block (0 for the network address); false when the address is
        /// invalid, outside the block, or too far into it for an ordinal.
        /// </summary>
        public bool TryGetOrdByIPAddress(string ipAddress, out uint ord)
        {
            // ord stays 0 on every false return.
            ord = 0;
            IPAddress ip, network;
            // Both the address and the node's own Address must parse and share a family; an IPv4
            // address never matches an IPv6 block.
            if (String.IsNullOrEmpty(ipAddress) || !IPAddress.TryParse(ipAddress.Trim(), out ip)
                || String.IsNullOrEmpty(Address) || !IPAddress.TryParse(Address.Trim(), out network)
                || ip.AddressFamily != network.AddressFamily)
                return false;

            SqlGuid start, end;
            // Also fails when CIDR is outside 0 to 32 for IPv4 or 0 to 128 for IPv6.
            if (!TryGetRange(out start, out end))
                return false;

            // Membership is tested in storage form, against the same bounds AddressN and
            // AddressEnd report.
            SqlGuid value = IPStorageHelper.IntoSqlGuid(ip);
            if ((start > value).Value || (end < value).Value)
                return false;

            // hostBits counts the low bits free within the block: 8 for an IPv4 /24, 64 for an
            // IPv6 /64.
            byte[] a = ip.GetAddressBytes();
            int hostBits = a.Length * 8 - CIDR;
            ulong offset = 0;
            for (int i = 0; i < a.Length; i++)
            {
                int keep = Math.Max(0, Math.Min(8, (a.Length - i) * 8 - hostBits));
                int diff = (a[i] & (0xFF >> keep));
                // Only the last eight bytes may hold host bits, so an address with host bits set
                // higher up, possible only in an IPv6 block wider than /64, fails; IPv4 has four
                // bytes and never reaches this.
                if (i < a.Length - 8 && diff != 0)
                    return false;
                // The last bytes shift in big-endian order: the /20 example gives 1 << 8 | 5 =
                // 261, its distance from 10.0.16.0.
                if (i >= a.Length - 8)
                    offset = (offset << 8) | (uint)diff;
            }
            // An IPv6 offset can use all 64 bits; only offsets that fit in 32 bits are returned,
            // so an ordinal past 4294967295 fails.
            if (offset > uint.MaxValue)
                return false;

            ord = (uint)offset;
            return true;
        }

        /// <summary>
        /// Stores value in field, raising IsDirty when it differs.
        /// </summary>
        protected void GenericSet<T>(T value, ref T field)
        {
            // EqualityComparer<T>.Default compares strings by value and nullables by null-ness and
            // value; the |= means a later equal set never clears an earlier change.
            IsDirty |= !EqualityComparer<T>.Default.Equals(field, value);
            field = value;
        }

        private bool TryGetRange(out SqlGuid start, out SqlGuid end)
        {
            // Both bounds are SqlGuid.Null on every false return.
            start = end = SqlGuid.Null;
            IPAddress ip;
            if (String.IsNullOrEmpty(Address) || !IPAddress.TryParse(Address.Trim(), out ip))
                return false;
            // Any family but IPv4 is taken as 128 bits.
            int bits = ip.AddressFamily == AddressFamily.InterNetwork ? 32 : 128;
            if (CIDR < 0 || CIDR > bits)
                return false;

            IPStorageHelper.IPRange(ip, CIDR, out start, out end);
            return true;
        }

        /// <summary>
        /// Builds a node from the current row; every EIM_ALLPROPERTIES column must be present, nulls give
        /// the defaults. The result is not dirty.
        /// </summary>
        public static GroupNode FromDataReader(IDataReader reader)
        {
            if (reader == null) throw new ArgumentNullException("reader");

            // Fields are written directly, bypassing GenericSet, so the new node's IsDirty stays
            // false and _groupId loses its -1.
            GroupNode node = new GroupNode();
            node._groupId = DatabaseFunctions.GetInt32(reader, EIM_GROUPID);
            node._parentId = DatabaseFunctions.GetInt32(reader, EIM_PARENTID);
            node._groupType = (GroupNodeType)DatabaseFunctions.GetInt32(reader, EIM_GROUPTYPE);
            node._address = DatabaseFunctions.GetString(reader, EIM_ADDRESS);
            node._addressMask = DatabaseFunctions.GetString(reader, EIM_ADDRESSMASK);
            node._cidr = DatabaseFunctions.GetInt32(reader, EIM_CIDR);
            node._friendlyName = DatabaseFunctions.GetString(reader, EIM_FRIENDLYNAME);
            node._comments = DatabaseFunctions.GetString(reader, EIM_COMMENTS);
            node._vlan = DatabaseFunctions.GetString(reader, EIM_VLAN);
            node._location = DatabaseFunctions.GetString(reader, EIM_LOCATION);
            // The four nullable columns are read through their ordinal and IsDBNull, so DBNull
            // becomes null instead of a default value.
            int index = reader.GetOrdinal(EIM_LASTDISCOVERY);
            node._lastDiscovery = reader.IsDBNull(index) ? (DateTime?)null : DatabaseFunctions.GetDateTime(reader, index);
            node._status = DatabaseFunctions.GetInt32(reader, EIM_STATUS);
            // These computed columns come only from the query, since they are not in EIM_PHYSICAL.
            node._statusName = DatabaseFunctions.GetString(reader, EIM_STATUSNAME);
            node._statusIconPostFix = DatabaseFunctions.GetString(reader, EIM_STATUSICONPOSTFIX);
            index = reader.GetOrdinal(EIM_SCANINTERVAL);
            node._scanInterval = reader.IsDBNull(index) ? (int?)null : DatabaseFunctions.GetInt32(reader, index);
            index = reader.GetOrdinal(EIM_NODEEXPUNGEINTERVAL);
            node._nodeExpungeInterval = reader.IsDBNull(index) ? (int?)null : DatabaseFunctions.GetInt32(reader, index);
            node._usedCount = DatabaseFunctions.GetInt32(reader, EIM_USEDCOUNT);
            node._availableCount = DatabaseFunctions.GetInt32(reader, EIM_AVAILABLECOUNT);
            node._reservedCount = DatabaseFunctions.GetInt32(reader, EIM_RESERVEDCOUNT);
            node._transientCount = DatabaseFunctions.GetInt32(reader, EIM_TRANSIENTCOUNT);
            node._totalCount = DatabaseFunctions.GetInt32(reader, EIM_TOTALCOUNT);
            node._percentUsed = DatabaseFunctions.GetDouble(reader, EIM_PERCENTUSED);
            index = reader.GetOrdinal(EIM_DISABLEAUTOSCANNING);
            node._disableAutoScanning = reader.IsDBNull(index) ? (bool?)null : DatabaseFunctions.GetBoolean(reader, index);
            node._hasLicenceOverflow = DatabaseFunctions.GetBoolean(reader, EIM_HASLICENCEOVERFLOW);
            // _custom is not read, so CustomFields is empty on a loaded node.
            return node;
        }

        #endregion
    }
}
