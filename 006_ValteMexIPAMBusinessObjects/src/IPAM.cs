/*
 * Holds IPAM data objects: an engine descriptor, a serializable history record of one change to an
 * IP address, and a subnet given by address and CIDR prefix. IPHistory keeps the address text
 * together with a Guid encoding produced by IPStorageHelper. The two stay in step when the address
 * is set through its property. FromDataReader builds records from query rows using the EIM column
 * names. SubnetAddress compares encoded range bounds to detect overlap.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Data;
using System.Data.SqlTypes;
using System.Collections.Generic;

using ValteMex.Orion.Common;
using ValteMex.IPAM.Common;

namespace ValteMex.IPAM.BusinessObjects
{
    public class IpamEngine
    {
        public int EngineId { get; set; }
        public string ServerName { get; set; }
        public Int32 BusinessLayerPort { get; set; }

        public IpamEngine() { }
    }
    #region IPHistory

    /// <summary>
    /// DataContractSerializer reads and writes the annotated fields directly. Deserialization
    /// therefore bypasses the property setters, including IPAddress validation, and does not run
    /// field initializers: an absent enum member comes back as its default value, not as Unknown or
    /// None.
    /// </summary>
    [KnownType(typeof(HistoryType))]
    [KnownType(typeof(HistorySource))]
    [KnownType(typeof(ModifiedBy))]
    [DataContract(Name = "IPHistory", Namespace = "http://www.contracts.example/ipam")]
    public class IPHistory
    {
        [DataMember(Name = "HistoryId")]
        internal int? _historyId;
        [DataMember(Name = "IPNodeId")]
        private int _ipNodeId;
        [DataMember(Name = "IPAddress")]
        internal string _ipAddress;
        [DataMember(Name = "IPAddressN")]
        internal Guid? _ipAddressN;
        [DataMember(Name = "HistoryType")]
        private HistoryType _historyType = HistoryType.Unknown;
        [DataMember(Name = "Time")]
        private DateTime _time;
        [DataMember(Name = "UserName")]
        private string _userName;
        [DataMember(Name = "FromValue")]
        private string _fromValue;
        [DataMember(Name = "IntoValue")]
        private string _intoValue;
        [DataMember(Name = "HistorySource")]
        private HistorySource _historySource = HistorySource.Unknown;
        [DataMember(Name = "ModifiedBy")]
        private ModifiedBy _modifiedBy = ModifiedBy.None;

        #region public properties

        /// <summary>
        /// Null is exposed as -1, and any negative input is stored as null. Setting -5 reads back
        /// as -1, while 0 stays 0.
        /// </summary>
        public int HistoryId
        {
            get { return !_historyId.HasValue ? -1 : _historyId.Value; }
            set
            {
                if (value < 0)
                    this._historyId = null;
                else
                    this._historyId = value;
            }
        }

        public int IPNodeId
        {
            get { return _ipNodeId; }
            set { _ipNodeId = value; }
        }

        public string IPAddress
        {
            get { return _ipAddress; }
            // Null clears both the text and its encoded form. Other input is trimmed for
            // validation, and text that does not parse as IPv4 or IPv6 throws ArgumentException.
            // On success the Guid encoding is recomputed from the stored text.
            set
            {
                if (null == value)
                {
                    this._ipAddress = null;
                    this._ipAddressN = null;
                    return;
                }

                string ip = value.Trim();
                System.Net.IPAddress ipobj;
                if (!System.Net.IPAddress.TryParse(ip, out ipobj) || (ipobj.AddressFamily != AddressFamily.InterNetwork && ipobj.AddressFamily != AddressFamily.InterNetworkV6))
                {
                    throw new ArgumentException("IPAddress is not a valid IPv4 or IPv6 address");
                }
                this._ipAddress = value;
                this._ipAddressN = IPStorageHelper.IntoSqlGuid(this._ipAddress).Value;
            }
        }

        /// <summary>
        /// Returns SqlGuid.Null when no address is set. It has no setter and changes only through
        /// IPAddress or deserialization.
        /// </summary>
        public SqlGuid IPAddressN
        {
            get
            {
                return this._ipAddressN.HasValue ? new SqlGuid(this._ipAddressN.Value) : SqlGuid.Null;
            }
        }

        public HistoryType HistoryType
        {
            get { return _historyType; }
            set { _historyType = value; }
        }

        public DateTime Time
        {
            get { return _time; }
            set { _time = value; }
        }

        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        public string FromValue
        {
            get { return _fromValue; }
            set { _fromValue = value; }
        }

        public string IntoValue
        {
            get { return _intoValue; }
            set { _intoValue = value; }
        }

        public HistorySource HistorySource
        {
            get { return _historySource; }
            set { _historySource = value; }
        }

        public ModifiedBy ModifiedBy
        {
            get { return this._modifiedBy; }
            set { this._modifiedBy = value; }
        }

        #endregion

        #region EIM related properties

        /// <summary>
        /// Column names used to read history rows. EIM_SOURCE is "Source", not the property name
        /// HistorySource.
        /// </summary>
        public const string EIM_ENTITYNAME = "IPAM.IPHistory";

        public const string EIM_IPNODEID = "IPNodeId";
        public const string EIM_HISTORYID = "HistoryId";

        public const string EIM_IPADDRESS = "IPAddress";
        public const string EIM_IPADDRESSN = "IPAddressN";

        public const string EIM_HISTORYTYPE = "HistoryType";
        public const string EIM_TIME = "Time";

        public const string EIM_USERNAME = "UserName";
        public const string EIM_FROMVALUE = "FromValue";
        public const string EIM_INTOVALUE = "IntoValue";

        public const string EIM_SOURCE = "Source";
        public const string EIM_MODIFIEDBY = "ModifiedBy";

        /// <summary>
        /// Yields the eleven names in a fixed order, lazily on each enumeration.
        /// </summary>
        public static IEnumerable<string> EIM_ALLPROPERTIES
        {
            get
            {
                yield return EIM_IPNODEID;
                yield return EIM_HISTORYID;
                yield return EIM_IPADDRESS;
                yield return EIM_IPADDRESSN;
                yield return EIM_HISTORYTYPE;
                yield return EIM_TIME;
                yield return EIM_USERNAME;
                yield return EIM_FROMVALUE;
                yield return EIM_INTOVALUE;
                yield return EIM_SOURCE;
                yield return EIM_MODIFIEDBY;
            }
        }

        #endregion

        public override string ToString()
        {
            return string.Format("{0} {1}:{2}=>{3},{4}({5})", this._ipAddress, this._historyType, this._fromValue, this._intoValue, this._historySource, this._modifiedBy);
        }
        public static IPHistory FromDataReader(IDataReader reader)
        {
            // HistoryId must be present and non-null. Every other column is copied only when it is
            // not DBNull, so a NULL keeps the default of a new IPHistory: HistoryType Unknown,
            // HistorySource Unknown, ModifiedBy None.
            if (reader == null) throw new ArgumentNullException("reader must not be null");

            int ordHistoryId = reader.GetOrdinal(EIM_HISTORYID);
            if (ordHistoryId < 0) throw new InvalidOperationException("HistoryId is not present within dataset");
            if (reader.IsDBNull(ordHistoryId))
                throw new InvalidOperationException("HistoryId is not allowed to be NULL");

            IPHistory history = new IPHistory();

            int ordIpNodeId = reader.GetOrdinal(EIM_IPNODEID);
            int ordIpAddress = reader.GetOrdinal(EIM_IPADDRESS);
            int ordIpAddressN = reader.GetOrdinal(EIM_IPADDRESSN);
            int ordHistoryType = reader.GetOrdinal(EIM_HISTORYTYPE);
            int ordTime = reader.GetOrdinal(EIM_TIME);
            int ordUserName = reader.GetOrdinal(EIM_USERNAME);
            int ordFromValue = reader.GetOrdinal(EIM_FROMVALUE);
            int ordIntoValue = reader.GetOrdinal(EIM_INTOVALUE);
            int ordSource = reader.GetOrdinal(EIM_SOURCE);
            int ordModifiedBy = reader.GetOrdinal(EIM_MODIFIEDBY);

            if (!reader.IsDBNull(ordHistoryId)) history.HistoryId = DatabaseFunctions.GetInt32(reader, ordHistoryId);

            if (!reader.IsDBNull(ordIpNodeId)) history.IPNodeId = DatabaseFunctions.GetInt32(reader, ordIpNodeId);

            // The address text is copied only when the encoded column is non-null. It goes through
            // the IPAddress setter, so unparsable text throws ArgumentException, and IPAddressN is
            // recomputed rather than read.
            if (!reader.IsDBNull(ordIpAddressN)) history.IPAddress = DatabaseFunctions.GetString(reader, ordIpAddress);

            // A byte that is not a defined HistoryType member falls back to 0. For example, a
            // stored 250 with no matching member yields (HistoryType)0.
            if (!reader.IsDBNull(ordHistoryType)) { var v = DatabaseFunctions.GetByte(reader, ordHistoryType); history.HistoryType = (HistoryType)(Enum.IsDefined(((HistoryType)0).GetType(), v) ? v : 0); }
            if (!reader.IsDBNull(ordTime)) history.Time = DatabaseFunctions.GetDateTime(reader, ordTime);
            if (!reader.IsDBNull(ordUserName)) history.UserName = DatabaseFunctions.GetString(reader, ordUserName);

            if (!reader.IsDBNull(ordFromValue)) history.FromValue = DatabaseFunctions.GetString(reader, ordFromValue);
            if (!reader.IsDBNull(ordIntoValue)) history.IntoValue = DatabaseFunctions.GetString(reader, ordIntoValue);

            if (!reader.IsDBNull(ordSource)) { var v = DatabaseFunctions.GetByte(reader, ordSource); history.HistorySource = (HistorySource)(Enum.IsDefined(((HistorySource)0).GetType(), v) ? v : 0); }
            // Enum.ToObject accepts any Int16 without checking that it is a defined member. Only
            // an exception, such as one from the read, falls back to None.
            if (!reader.IsDBNull(ordModifiedBy)) { try { history.ModifiedBy=(ModifiedBy)Enum.ToObject(typeof(ModifiedBy), DatabaseFunctions.GetInt16(reader, ordModifiedBy)); } catch(Exception) { history.ModifiedBy = ModifiedBy.None; } }
            return history;
        }
    }
    #endregion IPHistory

    /// <summary>
    /// StartAddress and EndAddress are derived from Address and Cidr by IPStorageHelper.IPRange
    /// once, at construction.
    /// </summary>
    public class SubnetAddress
    {
        public IPAddress Address { get; protected set; }
        public int Cidr { get; protected set; }

        public SqlGuid StartAddress { get; protected set; }
        public SqlGuid EndAddress { get; protected set; }

        public SubnetAddress(IPAddress address, int cidr)
        {
            this.Address = address;
            this.Cidr = cidr;

            SqlGuid start, end;
            IPStorageHelper.IPRange(this.Address, this.Cidr, out start, out end);
            this.StartAddress = start;
            this.EndAddress = end;
        }

        /// <summary>
        /// Two inclusive ranges overlap when each starts no later than the other ends. Encoded A..B
        /// and B..C overlap at B, while A..B and C..D with B &lt; C do not. This works as an
        /// address test as far as SqlGuid ordering of the encodings follows address order. If a
        /// comparison with a Null bound decides the result, SqlBoolean.Value throws
        /// SqlNullValueException.
        /// </summary>
        public bool IsOverlappingWithSubnet(SqlGuid subnetStart, SqlGuid subnetEnd)
        {
            bool hit = ((SqlBoolean)(this.StartAddress <= subnetEnd) && (SqlBoolean)(this.EndAddress >= subnetStart)).Value;
            return hit;
        }
    }
}
