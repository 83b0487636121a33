/*
 * Holds one DHCP exclusion range of a scope, as IPv4 start and end addresses kept both as trimmed
 * text and as a Guid form produced by IPStorageHelper. Setters go through ChangePropertyValue from
 * the base class, and each address setter writes its text field and its Guid field from the same
 * parsed address. FromDataReader builds an instance from a query row through those same setters,
 * then accepts the loaded values and turns on change tracking. Only StartAddress and EndAddress
 * are audited, while EIM_ALLPROPERTIES names all six columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using ValteMex.IPAM.Common;
using ValteMex.IPAM.DHCP;
using ValteMex.Logging;
using ValteMex.Orion.Common;

namespace ValteMex.IPAM.BusinessObjects
{
    [DataContract(Name = "DhcpExclusions", Namespace = "http://ipam.example/ipam")]
    public class DhcpExclusions : BusinessObjectBase, IValidate, IAuditable, ICloneable
    {
        /// <summary>
        /// Each DataMember name matches the EIM column constant for the same property.
        /// </summary>
        [DataMember(Name = "ExclusionId")]
        internal int? _exclusionId;
        [DataMember(Name = "ScopeId")]
        internal int? _scopeId;
        [DataMember(Name = "StartAddress")]
        internal string _startAddress;
        [DataMember(Name = "EndAddress")]
        internal string _endAddress;
        [DataMember(Name = "StartAddressN")]
        internal Guid? _startAddressN;
        [DataMember(Name = "EndAddressN")]
        internal Guid? _endAddressN;

        /// <summary>
        /// Returns -1 when no id has been assigned, for example on a newly constructed object
        /// before FromDataReader fills it.
        /// </summary>
        public int ExclusionId
        {
            get { return _exclusionId.HasValue ? _exclusionId.Value : -1; }
            set { this.ChangePropertyValue<DhcpExclusions, int?>(ref _exclusionId, o => o.ExclusionId, value); }
        }

        public int ScopeId
        {
            get { return _scopeId.HasValue ? _scopeId.Value : -1; }
            set { this.ChangePropertyValue<DhcpExclusions, int?>(ref _scopeId, o => o.ScopeId, value); }
        }

        public string StartAddress
        {
            get { return _startAddress; }
            set
            {
                // Trim runs before parsing, so surrounding spaces never reach the stored text; a
                // null value fails here and nothing is stored.
                var trimmedValue = value.Trim();
                IPAddress address;
                if (!IPAddress.TryParse(trimmedValue, out address) ||
                    address.AddressFamily != AddressFamily.InterNetwork)
                {
                    throw new ArgumentException("IPAddress is not a valid IPv4 address");
                }
                this.ChangePropertyValue<DhcpExclusions, string>(ref _startAddress, o => o.StartAddress, trimmedValue);
                // The Guid form comes from the same parsed address and is written right after the
                // text, so both fields describe one address.
                this.ChangePropertyValue<DhcpExclusions, Guid?>(ref _startAddressN, o => o.StartAddressN,
                                    new Guid(IPStorageHelper.IntoSqlGuid(address).ToByteArray()));
            }
        }

        public string EndAddress
        {
            get { return _endAddress; }
            set
            {
                // Same rules as StartAddress: the value is trimmed, only IPv4 is allowed, and the
                // text and Guid fields are updated together.
                var trimmedValue = value.Trim();
                IPAddress address;
                if (!IPAddress.TryParse(trimmedValue, out address) ||
                    address.AddressFamily != AddressFamily.InterNetwork)
                {
                    throw new ArgumentException("IPAddress is not a valid IPv4 address");
                }
                this.ChangePropertyValue<DhcpExclusions, string>(ref _endAddress, o => o.EndAddress, trimmedValue);
                this.ChangePropertyValue<DhcpExclusions, Guid?>(ref _endAddressN, o => o.EndAddressN, new Guid(IPStorageHelper.IntoSqlGuid(address).ToByteArray()));
            }
        }

        /// <summary>
        /// Exposes the stored Guid as a SqlGuid for database use, or SqlGuid.Null when no start
        /// address was ever set.
        /// </summary>
        public SqlGuid StartAddressN
        {
            get { return _startAddressN.HasValue ? new SqlGuid(_startAddressN.Value) : SqlGuid.Null; }
        }

        public SqlGuid EndAddressN
        {
            get { return _endAddressN.HasValue ? new SqlGuid(_endAddressN.Value) : SqlGuid.Null; }
        }

        #region IValidate Members

        public bool IsValid
        {
            get { throw new NotSupportedException(); }
        }

        public void Validate()
        {
            throw new NotSupportedException();
        }

        #endregion


        /// <summary>
        /// Only the two address properties are audited; the ids and the Guid forms are left out of
        /// audit rows.
        /// </summary>
        private static string[] _allauditprops = new string[] { "StartAddress", "EndAddress" };

        public static IEnumerable<string> EIM_ALLPROPERTIES
        {
            get
            {
                yield return EIM_EXCLUSIONID;
                yield return EIM_SCOPEID;
                yield return EIM_STARTADDRESS;
                yield return EIM_ENDADDRESS;
                yield return EIM_STARTADDRESSN;
                yield return EIM_ENDADDRESSN;
            }
        }

        #region IAuditable Members

        public IEnumerable<string> PropertiesToAudit
        {
            get
            {
                foreach (var property in _allauditprops)
                    yield return property;
            }
        }

        /// <summary>
        /// Builds the audit row from PropertiesToAudit, so adding a name to _allauditprops adds
        /// that property to audit output.
        /// </summary>
        public DataRow BusinessObjectToDataRow()
        {
            return AuditHelper.ToDataRow(this, PropertiesToAudit);
        }

        #endregion


        public const string EIM_ENTITYNAME = "IPAM.DhcpExclusions";
        public const string EIM_EXCLUSIONID = "ExclusionId";
        public const string EIM_SCOPEID = "ScopeId";
        public const string EIM_STARTADDRESS = "StartAddress";
        public const string EIM_ENDADDRESS = "EndAddress";
        public const string EIM_STARTADDRESSN = "StartAddressN";
        public const string EIM_ENDADDRESSN = "EndAddressN";

        #region ICloneable Members

        public object Clone()
        {
            // MemberwiseClone copies the base class's change collections by reference; clearing
            // them means the clone does not share change records with the original.
            var clone = (DhcpExclusions)MemberwiseClone();
            clone.PropertyChanges = null;
            clone.CustomPropertyChanges = null;

            return clone;
        }

        #endregion


        #region Factory methods

        public static DhcpExclusions FromDataReader(IDataReader reader)
        {
            if (reader == null) throw new ArgumentNullException("reader must not be null");

            // ExclusionId and ScopeId are required: a missing column or a NULL value stops the
            // load with InvalidOperationException before any object is created.
            int exclusionIdIndex = reader.GetOrdinal(EIM_EXCLUSIONID);
            if (exclusionIdIndex < 0) throw new InvalidOperationException("ExclusionId is not present within dataset");
            if (reader.IsDBNull(exclusionIdIndex)) throw new InvalidOperationException("ExclusionId is not allowed to be NULL");

            int scopeIdIndex = reader.GetOrdinal(EIM_SCOPEID);
            if (scopeIdIndex < 0) throw new InvalidOperationException("ScopeId is not present within dataset");
            if (reader.IsDBNull(scopeIdIndex)) throw new InvalidOperationException("ScopeId is not allowed to be NULL");

            var exclusion = new DhcpExclusions();
            int startAddressIndex = reader.GetOrdinal(EIM_STARTADDRESS);
            int endAddressIndex = reader.GetOrdinal(EIM_ENDADDRESS);

            exclusion.ExclusionId = reader.GetInt32(exclusionIdIndex);
            exclusion.ScopeId = reader.GetInt32(scopeIdIndex);
            // Address columns may be NULL and then stay unset; a non-NULL value passes through the
            // validating setter, so stored text that is not IPv4 throws ArgumentException.
            if (!(reader.IsDBNull(startAddressIndex))) exclusion.StartAddress = DatabaseFunctions.GetString(reader, startAddressIndex);
            if (!(reader.IsDBNull(endAddressIndex))) exclusion.EndAddress = DatabaseFunctions.GetString(reader, endAddressIndex);

            // signal an "accept" of the changes
            exclusion.AcceptChanges();
            // Order matters here: the loaded values are accepted first, and only then is
            // TrackChanges switched on for later edits.
            exclusion.TrackChanges = true;

            return exclusion;
        }

        #endregion
    }
}
