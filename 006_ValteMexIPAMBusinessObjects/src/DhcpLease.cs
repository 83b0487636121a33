/*
 * Holds one DHCP lease record, checks its client address as IPv4 and keeps a Guid form of that
 * address alongside the text. Every setter except ScopeId's raises a shared dirty flag when the
 * new value differs from the stored one. FromDataReader reads columns named by the string
 * constants, assigns them through those same setters so the checks and conversions run, then
 * clears the flag so a freshly loaded lease starts clean. PropertiesToAudit gives AuditHelper a
 * smaller list of names, and BusinessObjectToDataRow hands both to it to build an audit row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Data.SqlTypes;
using System.Xml.Serialization;
using ValteMex.Orion.Common;
using ValteMex.IPAM.Common;
namespace ValteMex.IPAM.BusinessObjects
{
    /// <summary>
    /// The data contract serializes the internal fields directly under the same names as the
    /// constants. _isDirty has no DataMember, so dirty state is not carried through serialization.
    /// </summary>
    [DataContract(Name = "DhcpLease", Namespace = "http://www.valtemex.example/ipam")]
    [KnownType(typeof(DhcpLeaseType))]
    [KnownType(typeof(DhcpLeaseStatus))]
    public class DhcpLease : IAuditable
    {
        /// <summary>
        /// Each constant below is both a column name read by FromDataReader and a property name
        /// listed for auditing, so renaming one changes both uses.
        /// </summary>
        public const string EIM_ENTITYNAME = "IPAM.DhcpLease";        
        public const string EIM_SCOPEID = "ScopeId";
        public const string EIM_CLIENTIPADDRESS = "ClientIpAddress";
        public const string EIM_CLIENTIPADDRESSN = "ClientIpAddressN";
        public const string EIM_CLIENTMAC = "ClientMAC";
        public const string EIM_CLIENTLEASEEXPIRES = "ClientLeaseExpires";
        public const string EIM_CLIENTSTATUS = "ClientStatus";
        public const string EIM_LEASETYPE = "LeaseType";
        public const string EIM_CLIENTNAME = "ClientName";
        public const string EIM_RESERVATIONTYPE = "ReservationType";

        [DataMember(Name = "ScopeId")]
        internal int? _scopeId;
        [DataMember(Name = "ClientIpAddress")]
        internal string _clientIpAddress;
        [DataMember(Name = "ClientIpAddressN")]
        internal Guid? _clientIpAddressN;
        [DataMember(Name = "ClientMAC")]
        internal string _clientMAC;
        [DataMember(Name = "ClientLeaseExpires")]
        internal DateTime? _clientLeaseExpires;
        [DataMember(Name = "LeaseType")]
        internal DhcpLeaseType _leaseType = DhcpLeaseType.Unknown;
        [DataMember(Name = "ClientStatus")]
        internal DhcpLeaseStatus _clientStatus = DhcpLeaseStatus.Unknown;
        [DataMember(Name = "ClientName")]
        internal string _clientName;
        [DataMember(Name = "ReservationType")]
        internal DhcpReservationType _reservationType = DhcpReservationType.Unknown;
        private bool _isDirty;

        /// <summary>
        /// Uses -1 to mean "no scope". Setting any negative value, for example -5, stores null, and
        /// the getter then returns -1. This setter does not touch the dirty flag.
        /// </summary>
        public int ScopeId
        {
            get
            {
                return _scopeId.HasValue ? _scopeId.Value : -1;
            }
            set
            {
                _scopeId = value < 0 ? default(int?) : value;
            }
        }
        public String ClientIpAddress
        {
            get
            {
                return _clientIpAddress;
            }
            set
            {
                if (value != null)
                {
                    _isDirty |= value != _clientIpAddress;
                    IPAddress iPAddress;                
                    String trimmedValue = value.Trim();
                    if (!IPAddress.TryParse(trimmedValue, out iPAddress) || iPAddress.AddressFamily != AddressFamily.InterNetwork)
                    {
                        throw new ArgumentException("IPAddress is not a valid IPv4 address");
                    }
                    // IntoSqlGuid turns the parsed address into a SqlGuid, and its bytes become
                    // the Guid form that ClientIpAddressN exposes. The Guid form is set only here,
                    // so it follows the last valid address that was assigned.
                    _clientIpAddressN = new Guid(iPAddress.IntoSqlGuid().ToByteArray());
                    _clientIpAddress = trimmedValue;
                } else
                {
                    _isDirty |= null != _clientIpAddress;
                }
            }
        }
        /// <summary>
        /// Read-only. Returns SqlGuid.Null until a valid address has been assigned, so it can be
        /// passed straight to a SQL parameter.
        /// </summary>
        public SqlGuid ClientIpAddressN
        {
            get
            {
                return _clientIpAddressN.HasValue ? new SqlGuid(_clientIpAddressN.Value) : SqlGuid.Null ;
            }
        }
       
        public string ClientMAC
        {
            get
            {
                return _clientMAC;
            }
            set
            {
                _isDirty |= value != _clientMAC;
                _clientMAC = value;
            }
        }
        public DateTime? ClientLeaseExpires
        {
            get
            {
                return _clientLeaseExpires;
            }
            set
            {
                _isDirty |= value != _clientLeaseExpires;
                _clientLeaseExpires = value;
            }
        }   
        public DhcpLeaseStatus ClientStatus
        {
            get { return _clientStatus; }
            set { _isDirty |= (value != _clientStatus); _clientStatus = value; }
        }
         
        public DhcpLeaseType LeaseType
        {
            get { return _leaseType; }
            set { _isDirty |= (value != _leaseType); _leaseType = value; }
        }   
        public string ClientName
        {
	        get
	        { 
		        return _clientName;
	        }
	        set
	        { 
		        _isDirty |= value != _clientName;
                _clientName = value;
	        }
        }
        /// <summary>
        /// Outside code can clear the flag after saving. FromDataReader clears it because its own
        /// assignments raise it while loading.
        /// </summary>
        public bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

        public DhcpReservationType ReservationType
        {
            get { return _reservationType; }
            set { _isDirty |= (value != _reservationType);  _reservationType = value; }
        }

        /// <summary>
        /// Yields all nine names in declaration order each time it is enumerated, including
        /// ClientIpAddressN, which has no matching column read in FromDataReader.
        /// </summary>
        public static IEnumerable<string> EIM_ALLPROPERTIES
        {
            get
            {
                yield return EIM_SCOPEID;
                yield return EIM_CLIENTIPADDRESS;
                yield return EIM_CLIENTIPADDRESSN;
                yield return EIM_CLIENTMAC;
                yield return EIM_CLIENTLEASEEXPIRES;
                yield return EIM_CLIENTSTATUS;
                yield return EIM_LEASETYPE;
                yield return EIM_CLIENTNAME;
                yield return EIM_RESERVATIONTYPE;
            }
        }

        /// <summary>
        /// Yields only the four names in _allauditprops. Scope, the Guid form of the address,
        /// expiry, status and lease type are not part of the audit list.
        /// </summary>
        public IEnumerable<string> PropertiesToAudit
        {
            get
            {
                foreach (string prop in _allauditprops)
                {
                    yield return prop;
                }
            }
        }

        public DataRow BusinessObjectToDataRow()
        {
            // The audit row therefore holds only the properties named in PropertiesToAudit, not
            // all nine from EIM_ALLPROPERTIES.
            return AuditHelper.ToDataRow(this, PropertiesToAudit);
        }

        public static DhcpLease FromDataReader(IDataReader reader)
        {
            // ScopeId is the one required column: a null reader, a missing ScopeId column or a
            // NULL ScopeId stops the load with an exception. Every other column may be NULL, and
            // the matching property then keeps its default.
            if (null == reader) throw new ArgumentNullException("reader must not be null");
            int scopeIdOrd = reader.GetOrdinal(DhcpLease.EIM_SCOPEID);
            if (scopeIdOrd < 0) throw new InvalidOperationException("ScopeId is not present within dataset");
            if (reader.IsDBNull(scopeIdOrd)) throw new InvalidOperationException("ScopeId is not allowed to be NULL");

            DhcpLease dhcpLease = new DhcpLease();
            int clientIpAddressOrd = reader.GetOrdinal(EIM_CLIENTIPADDRESS);
            int clientMACOrd = reader.GetOrdinal(EIM_CLIENTMAC);
            int clientLeaseExpiresOrd = reader.GetOrdinal(EIM_CLIENTLEASEEXPIRES); 
            int clientStatusOrd = reader.GetOrdinal(EIM_CLIENTSTATUS);
            int leaseTypeOrd = reader.GetOrdinal(EIM_LEASETYPE);
            int clientNameOrd = reader.GetOrdinal(EIM_CLIENTNAME);
            int reservationTypeOrd = reader.GetOrdinal(EIM_RESERVATIONTYPE);

            dhcpLease.ScopeId = reader.GetInt32(scopeIdOrd);
            // Goes through the ClientIpAddress setter, so a stored text that is not IPv4 makes
            // this whole load throw ArgumentException.
            if (!reader.IsDBNull(clientIpAddressOrd)) dhcpLease.ClientIpAddress = DatabaseFunctions.GetString(reader, clientIpAddressOrd);
            if (!reader.IsDBNull(clientMACOrd)) dhcpLease.ClientMAC = DatabaseFunctions.GetString(reader, clientMACOrd);
            if (!reader.IsDBNull(clientLeaseExpiresOrd)) dhcpLease.ClientLeaseExpires = DatabaseFunctions.GetDateTime(reader, clientLeaseExpiresOrd);
            if (!reader.IsDBNull(clientNameOrd)) dhcpLease.ClientName = DatabaseFunctions.GetString(reader, clientNameOrd);
            // Status, lease type and reservation type are stored as bytes. Enum.ToObject turns the
            // byte into the enum value, and if that throws, the property falls back to Unknown
            // instead of failing the load.
            if (!reader.IsDBNull(clientStatusOrd))
            {
                Byte clientStatus = DatabaseFunctions.GetByte(reader, clientStatusOrd);
                try
                {
                    dhcpLease.ClientStatus = (DhcpLeaseStatus)(Enum.ToObject(typeof(DhcpLeaseStatus), clientStatus));
                }
                catch (Exception)
                {
                    dhcpLease.ClientStatus = DhcpLeaseStatus.Unknown;
                }
            }
            if (!reader.IsDBNull(leaseTypeOrd))
            {
                Byte leaseType = DatabaseFunctions.GetByte(reader, leaseTypeOrd);
                try
                {
                    dhcpLease.LeaseType = (DhcpLeaseType)(Enum.ToObject(typeof(DhcpLeaseType), leaseType));
                }
                catch (Exception)
                {
                    dhcpLease.LeaseType = DhcpLeaseType.Unknown;
                }
            }
            if (!reader.IsDBNull(reservationTypeOrd))
            {
                Byte reservationType = DatabaseFunctions.GetByte(reader, reservationTypeOrd);
                try
                {
                    dhcpLease.ReservationType = (DhcpReservationType)(Enum.ToObject(typeof(DhcpReservationType), reservationType));
                }
                catch (Exception)
                {
                    dhcpLease.ReservationType = DhcpReservationType.Unknown;
                }
            }
            
            // Must come after all the assignments above, because each setter that changed a value
            // raised the flag.
            dhcpLease.IsDirty = false;

            return dhcpLease;
        }
        /// <summary>
        /// Static list backing PropertiesToAudit. Its order is the order in which names are handed
        /// to AuditHelper.
        /// </summary>
        private static string[] _allauditprops = {
                EIM_CLIENTIPADDRESS,
                EIM_CLIENTMAC,
                EIM_CLIENTNAME,
                EIM_RESERVATIONTYPE              
            };
    }
}
