/*
 * Extends GroupNode with the data of a DHCP scope: identifiers, seen times, a discovered IPv4
 * address and prefix, server state flags, lease statistics and option values. FromDataReader is
 * the path data takes in: it resolves every column ordinal, fills a new scope through its property
 * setters, copies the group fields from the same row when GroupId is positive, and then clears
 * IsDirty. Most setters OR a change into IsDirty, so the flag stays set until reset and tracks
 * edits made after loading; the three id setters and DhcpServerName leave it alone.
 * EIM_ALLPROPERTIES and EIM_PHYSICAL yield the base GroupNode names followed by the scope's own
 * column names.
 */
using System.Data.SqlTypes;
using System.Net;
using ValteMex.Logging;
using System.Data;
using System;
using System.Runtime.Serialization;
using ValteMex.IPAM.Common;
using System.Collections.Generic;

namespace ValteMex.IPAM.BusinessObjects
{
    using Orion = ValteMex.Orion.Common.DatabaseFunctions;

    /// <summary>
    /// The DataMember names reuse the EIM constants, so renaming a constant also changes the
    /// serialized member name.
    /// </summary>
    [DataContract(Name = "DhcpScope", Namespace = "http://www.valtemex.com/ipam")]
    public class DhcpScope : GroupNode
    {
        public const string EIM_ENTITYNAME = "IPAM.DhcpScope";

        #region EIM Property Name
        /// <summary>
        /// These names serve as reader column names in FromDataReader, as DataMember names and as
        /// the entries of GetEntityProperties.
        /// </summary>
        public const string EIM_SCOPEID = "ScopeId";
        public const string EIM_NODEID = "NodeId";
        public const string EIM_SUBNETID = "SubnetId"; 

        public const string EIM_LASTSEEN = "LastSeen";
        public const string EIM_FIRSTSEEN = "FirstSeen";

        public const string EIM_HIDEIFORPHANED = "HideIfOrphaned";

        public const string EIM_FOUNDADDRESS = "FoundAddress";
        public const string EIM_FOUNDCIDR = "FoundCIDR";

        public const string EIM_DISABLEATSERVER = "DisabledAtServer";
        public const string EIM_LASTPOLLHADERROR = "LastPollHadError";

        /// <summary>
        /// FromDataReader reads no column under this name; the value is always rebuilt from
        /// FoundAddress by its setter.
        /// </summary>
        public const string EIM_FOUNDADDRESSN = "FoundAddressN";

        public const string EIM_STATADDRESSESFREE = "StatAddressesFree";
        public const string EIM_STATADDRESSESINUSE = "StatAddressesInUse";
        public const string EIM_STATPENDINGOFFERS = "StatPendingOffers";

        public const string EIM_OPTIONID = "OptionId";
        public const string EIM_OFFERDELAY = "OfferDelay";

        #endregion

        /// <summary>
        /// Null here means unset; the int properties below report such a field as -1.
        /// </summary>
        [DataMember(Name = EIM_SCOPEID)]
        internal int? _scopeId;
        [DataMember(Name = EIM_NODEID)]
        internal int? _nodeId;
        [DataMember(Name = "DhcpServerName")]
        internal string _dhcpServerName;
        [DataMember(Name = EIM_SUBNETID)]
        internal int? _subnetId; 

        [DataMember(Name = EIM_LASTSEEN)]
        internal DateTime? _lastSeen;
        [DataMember(Name = EIM_FIRSTSEEN)]
        internal DateTime? _firstSeen;

        [DataMember(Name = EIM_HIDEIFORPHANED)]
        internal bool _hideIfOrphaned = false;

        [DataMember(Name = EIM_FOUNDADDRESS)]
        internal string _foundIpAddress;
        /// <summary>
        /// Kept in step with _foundIpAddress by the FoundAddress setter, the only code that writes
        /// it; both are set or both cleared.
        /// </summary>
        [DataMember(Name = EIM_FOUNDADDRESSN)]
        internal Guid? _foundAddressN;
        /// <summary>
        /// Not nullable, so a scope with no prefix reads as 0.
        /// </summary>
        [DataMember(Name = EIM_FOUNDCIDR)]
        internal int _foundCIDR;

        [DataMember(Name = EIM_DISABLEATSERVER)]
        internal bool _disabledAtServer = false;
        [DataMember(Name = EIM_LASTPOLLHADERROR)]
        internal bool _lastPollHadError = false;

        [DataMember(Name = EIM_STATADDRESSESINUSE)]
        internal int? _statAddressesInUse;
        [DataMember(Name = EIM_STATADDRESSESFREE)]
        internal int? _statAddressesFree;
        [DataMember(Name = EIM_STATPENDINGOFFERS)]
        internal int? _statPendingOffers;

        [DataMember(Name = EIM_OPTIONID)]
        internal int? _optionId;
        [DataMember(Name = EIM_OFFERDELAY)]
        internal int? _offerDelay;

        #region Public Properties

        /// <summary>
        /// Any negative value is stored as null and read back as -1, e.g. setting -5 then reading
        /// gives -1. This setter does not touch IsDirty.
        /// </summary>
        public int ScopeId
        {
            get { return _scopeId == null ? -1 : _scopeId.Value; }
            set
            {
                if (value >= 0)
                    _scopeId = value;
                else
                    _scopeId = null;
            }
        }

        /// <summary>
        /// Same -1/null mapping as ScopeId, and also without dirty tracking.
        /// </summary>
        public int NodeId
        {
            get { return _nodeId == null ? -1 : _nodeId.Value; }
            set
            {
                if (value >= 0)
                    _nodeId = value;
                else
                    _nodeId = null;
            }
        }

        /// <summary>
        /// Has no EIM constant and is absent from GetEntityProperties, so FromDataReader never
        /// fills it and changing it does not set IsDirty.
        /// </summary>
        public string DhcpServerName
        {
            get { return _dhcpServerName; }
            set
            {
                _dhcpServerName = value;
            }
        }

        public int SubnetId
        {
            get { return _subnetId == null ? -1 : _subnetId.Value; }
            set
            {
                // -1 undefined value
                if (value >= 0)
                    _subnetId = value;
                else
                    _subnetId = null;
            }
        }

        /// <summary>
        /// The |= keeps IsDirty true once any change is seen; assigning the same value again does
        /// not clear it.
        /// </summary>
        public DateTime? LastSeen
        {
            get { return _lastSeen; }
            set 
            {
                IsDirty |= value != _lastSeen;
                _lastSeen = value; 
            }
        }

        public DateTime? FirstSeen
        {
            get { return _firstSeen; }
            set 
            {
                IsDirty |= value != _firstSeen;
                _firstSeen = value; 
            }
        }

        public bool HideIfOrphaned
        {
            get { return _hideIfOrphaned; }
            set
            {
                IsDirty |= value != _hideIfOrphaned;
                _hideIfOrphaned = value; 
            }
        }

        public string FoundAddress
        {
            get { return _foundIpAddress; }
            set
            {
                // A null value clears both the text address and FoundAddressN; it only
                // flags the scope dirty when an address was held.
                if (value == null)
                {
                    IsDirty |= _foundIpAddress != null;
                    _foundIpAddress = null;
                    _foundAddressN = null;
                    return;
                }
                IsDirty |= value != _foundIpAddress;

                string ipAddr = value.Trim();
                IPAddress ip;
                // TryParse accepts IPv6 text as well, so the family check is what rejects it:
                // "::1" parses but is InterNetworkV6 and throws. On throw neither field is
                // changed.
                if (IPAddress.TryParse(ipAddr, out ip) == false ||
                    ip.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    throw new ArgumentException("IPAddress is not a valid IPv4 address");
                }
                else
                {
                    // The parsed address goes through IPStorageHelper.IntoSqlGuid and its bytes
                    // become a Guid, then the trimmed text is stored.
                    _foundAddressN = new Guid(IPStorageHelper.IntoSqlGuid(ip).ToByteArray());
                    _foundIpAddress = ipAddr;
                }
            }
        }

        /// <summary>
        /// Read-only; returns SqlGuid.Null when no address is held, otherwise wraps the Guid made
        /// by the FoundAddress setter.
        /// </summary>
        public SqlGuid FoundAddressN
        {
            get { return !_foundAddressN.HasValue ? SqlGuid.Null : new SqlGuid(_foundAddressN.Value); }
        }

        /// <summary>
        /// No range check is made; any int is accepted.
        /// </summary>
        public Int32 FoundCIDR
        {
            get { return _foundCIDR; }
            set
            {
                IsDirty |= value != _foundCIDR;
                _foundCIDR = value;
            }
        }

        public bool DisabledAtServer
        {
            get { return _disabledAtServer; }
            set
            {
                IsDirty |= value != _disabledAtServer;
                _disabledAtServer = value; 
            }
        }

        public bool LastPollHadError
        {
            get { return _lastPollHadError; }
            set
            {
                IsDirty |= value != _lastPollHadError;
                _lastPollHadError = value; 
            }
        }

        /// <summary>
        /// The lease statistics stay null when the source row had NULL, which tells "not reported"
        /// apart from zero.
        /// </summary>
        public int? StatAddressesFree
        {
            get { return _statAddressesFree; }
            set 
            {
                IsDirty |= value != _statAddressesFree;
                _statAddressesFree = value; 
            }
        }

        public int? StatAddressesInUse
        {
            get { return _statAddressesInUse; }
            set
            {
                IsDirty |= value != _statAddressesInUse;
                _statAddressesInUse = value; 
            }
        }

        public int? StatPendingOffers
        {
            get { return _statPendingOffers; }
            set 
            {
                IsDirty |= value != _statPendingOffers;
                _statPendingOffers = value; 
            }
        }

        public int? OptionId
        {
            get { return _optionId; }
            set 
            {
                IsDirty |= value != _optionId;
                _optionId = value; 
            }
        }

        public int? OfferDelay
        {
            get { return _offerDelay; }
            set 
            {
                IsDirty |= value != _offerDelay;
                _offerDelay = value; 
            }
        }

        #endregion

        #region Public Static Properties


        /// <summary>
        /// Expose all of the properties in EIM naming convention
        /// </summary>
        /// <returns>IEnumerable<string> of properties</returns>
        public static IEnumerable<string> EIM_ALLPROPERTIES
        {
            // Lazy iterator: the base GroupNode names come first, then the sixteen scope names, in
            // GetEntityProperties order.
            get
            {
                foreach (string entry in GroupNode.EIM_ALLPROPERTIES)
                    yield return entry;
                foreach (string entry in GetEntityProperties())
                    yield return entry;
            }
        }

        /// <summary>
        /// Properties that are present on a physical table
        /// </summary>
        /// <returns>IEnumerable<string> of properties</returns>
        public static IEnumerable<string> EIM_PHYSICAL
        {
            // Same scope names as EIM_ALLPROPERTIES, but appended to the base class's physical
            // list instead of its full list.
            get
            {
                foreach (string entry in GroupNode.EIM_PHYSICAL)
                    yield return entry;
                foreach (string entry in GetEntityProperties())
                    yield return entry;
            }
        }

        /// <summary>
        /// Expose all of the additional properties we added to the scope entity
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<string> GetEntityProperties()
        {
            // The order yielded here is the order in which both property lists end.
            yield return EIM_SCOPEID;
            yield return EIM_NODEID;
            yield return EIM_SUBNETID;

            yield return EIM_LASTSEEN;
            yield return EIM_FIRSTSEEN;

            yield return EIM_HIDEIFORPHANED;

            yield return EIM_FOUNDADDRESS;
            yield return EIM_FOUNDADDRESSN;
            yield return EIM_FOUNDCIDR;

            yield return EIM_DISABLEATSERVER;
            yield return EIM_LASTPOLLHADERROR;

            yield return EIM_STATADDRESSESFREE;
            yield return EIM_STATADDRESSESINUSE;
            yield return EIM_STATPENDINGOFFERS;

            yield return EIM_OPTIONID;
            yield return EIM_OFFERDELAY;
            
            yield break;
        }

        #endregion

        #region Public Interface

        /// <summary>
        /// Builds a scope from the reader's current row; the caller positions the reader. The
        /// result is marked clean however many setters ran.
        /// </summary>
        public static DhcpScope FromDataReader(IDataReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader must not be null");

            // ScopeId is checked before any object is made, so a row lacking it or holding NULL in
            // it throws InvalidOperationException.
            int scopeIdPos = reader.GetOrdinal(EIM_SCOPEID);

            if (scopeIdPos < 0)
                throw new InvalidOperationException("ScopeId is not present within dataset");

            if (reader.IsDBNull(scopeIdPos))
                throw new InvalidOperationException("ScopeId is not allowed to be NULL");

            DhcpScope scope = new DhcpScope();

            // All ordinals are resolved up front, so the row must carry every scope column plus
            // GroupId from the base entity.
            int nodeIdPos = reader.GetOrdinal(EIM_NODEID);
            int subnetIdPos = reader.GetOrdinal(EIM_SUBNETID);

            int lastSeenPos = reader.GetOrdinal(EIM_LASTSEEN);
            int firstSeenPos = reader.GetOrdinal(EIM_FIRSTSEEN);

            int hideIfOrphanedPos = reader.GetOrdinal(EIM_HIDEIFORPHANED);

            int foundAddressPos = reader.GetOrdinal(EIM_FOUNDADDRESS);
            int foundCIDRPos = reader.GetOrdinal(EIM_FOUNDCIDR);

            int disabledAtServerPos = reader.GetOrdinal(EIM_DISABLEATSERVER);
            int lastPollHadErrorPos = reader.GetOrdinal(EIM_LASTPOLLHADERROR);

            int groupIdPos = reader.GetOrdinal(EIM_GROUPID);
            int statAddressesFreePos = reader.GetOrdinal(EIM_STATADDRESSESFREE);
            int statAddressesInUsePos = reader.GetOrdinal(EIM_STATADDRESSESINUSE);
            int statPendingOffersPos = reader.GetOrdinal(EIM_STATPENDINGOFFERS);

            int optionIdPos = reader.GetOrdinal(EIM_OPTIONID);
            int offerDelayPos = reader.GetOrdinal(EIM_OFFERDELAY);

            // Goes through the property, so a negative ScopeId in the row is stored as null and
            // read back as -1.
            scope.ScopeId = reader.GetInt32(scopeIdPos);

            // Each column is assigned only when not DBNull, so a NULL leaves the default: null for
            // nullable fields, -1 for the ids, false for the flags, 0 for FoundCIDR.
            if (!reader.IsDBNull(groupIdPos)) 
                scope.GroupId = Orion.GetInt32(reader, groupIdPos);
            if (!reader.IsDBNull(nodeIdPos)) 
                scope.NodeId = Orion.GetInt32(reader, nodeIdPos);
            if (!reader.IsDBNull(subnetIdPos)) 
                scope.SubnetId = Orion.GetInt32(reader, subnetIdPos);

            if (!reader.IsDBNull(lastSeenPos)) 
                scope.LastSeen = Orion.GetDateTime(reader, lastSeenPos);
            if (!reader.IsDBNull(firstSeenPos)) 
                scope.FirstSeen = Orion.GetDateTime(reader, firstSeenPos);

            if (!reader.IsDBNull(hideIfOrphanedPos))
                scope.HideIfOrphaned = Orion.GetBoolean(reader, hideIfOrphanedPos);

            // The setter validates, so a stored value that is not IPv4 text makes FromDataReader
            // throw ArgumentException.
            if (!reader.IsDBNull(foundAddressPos)) 
                scope.FoundAddress = Orion.GetString(reader, foundAddressPos);
            if (!reader.IsDBNull(foundCIDRPos)) 
                scope.FoundCIDR = Orion.GetInt32(reader, foundCIDRPos);

            if (!reader.IsDBNull(disabledAtServerPos)) 
                scope.DisabledAtServer = Orion.GetBoolean(reader, disabledAtServerPos);
            if (!reader.IsDBNull(lastPollHadErrorPos)) 
                scope.LastPollHadError = Orion.GetBoolean(reader, lastPollHadErrorPos);

            // Group fields are copied only for a positive GroupId; with 0 or a negative id the
            // scope keeps its own defaults for them.
            if (scope.GroupId > 0)
            {
                ApplyGroupNodePropertiesToDhcpScope(reader, scope);
            }

            if (!reader.IsDBNull(statAddressesFreePos)) 
                scope.StatAddressesFree = Orion.GetInt32(reader, statAddressesFreePos);
            if (!reader.IsDBNull(statAddressesInUsePos)) 
                scope.StatAddressesInUse = Orion.GetInt32(reader, statAddressesInUsePos);
            if (!reader.IsDBNull(statPendingOffersPos)) 
                scope.StatPendingOffers = Orion.GetInt32(reader, statPendingOffersPos);

            if (!reader.IsDBNull(optionIdPos)) 
                scope.OptionId = Orion.GetInt32(reader, optionIdPos);
            if (!reader.IsDBNull(offerDelayPos)) 
                scope.OfferDelay = Orion.GetInt32(reader, offerDelayPos);

            // The setters above set IsDirty while loading; without this reset every freshly read
            // scope would look modified.
            scope.IsDirty = false;
            return scope;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reads a separate GroupNode from the same row through GroupNode.FromDataReader, so the
        /// row must also hold the columns that method needs, and copies the values field by field.
        /// A GroupNode property not listed here stays at its default on the scope.
        /// </summary>
        private static void ApplyGroupNodePropertiesToDhcpScope(IDataReader reader, DhcpScope scope)
        {
            // basically inherits from groupnode
            GroupNode node = GroupNode.FromDataReader(reader);
            scope.GroupId = node.GroupId;
            scope.ParentId = node.ParentId;
            scope.GroupType = node.GroupType;
            scope.Address = node.Address;
            scope.AddressMask = node.AddressMask;
            scope.CIDR = node.CIDR;
            scope.FriendlyName = node.FriendlyName;
            scope.Comments = node.Comments;
            scope.VLAN = node.VLAN;
            scope.Location = node.Location;
            scope.LastDiscovery = node.LastDiscovery;
            scope.Status = node.Status;
            scope.ScanInterval = node.ScanInterval;
            scope.NodeExpungeInterval = node.NodeExpungeInterval;
            scope.UsedCount = node.UsedCount;
            scope.AvailableCount = node.AvailableCount;
            scope.ReservedCount = node.ReservedCount;
            scope.TransientCount = node.TransientCount;
            scope.TotalCount = node.TotalCount;
            scope.PercentUsed = node.PercentUsed;
            scope.DisableAutoScanning = node.DisableAutoScanning;
            scope.HasLicenceOverflow = node.HasLicenceOverflow;
        }

        #endregion
    }
}
