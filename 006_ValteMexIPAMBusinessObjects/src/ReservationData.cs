/*
 * Holds one DHCP reservation as a plain data contract. It carries the reserved address and mask,
 * the client MAC, type, name, description and lease expiry, and the owner's host name, address and
 * NetBIOS name. Each property is a plain get/set over its backing field with no checks, so null or
 * inconsistent values pass through unchanged. The DataMember attributes sit on the properties, and
 * the serialized names come from their Name arguments, for example ReservationMACAddress for the
 * MAC.
 */
using System;
using System.Net;
using System.Runtime.Serialization;
using ValteMex.IPAM.BusinessObjects;

namespace ValteMex.IPAM.BusinessObjects
{
    [DataContract(Name = "ReservationData", Namespace = "http://www.valtemex.com/ipam")]
    public class ReservationData
    {
        /// <summary>
        /// This value is null until set, so a reservation can exist with no IpNodeId.
        /// </summary>
        private int? _IpNodeId = null;
        [DataMember(Name = "IpNodeId")]
        public int? IpNodeId
        {
            get { return _IpNodeId; }
            set { _IpNodeId = value; }
        }

        private IPAddress _ReservationAddress;
        [DataMember(Name = "ReservationAddress")]
        public IPAddress ReservationAddress
        {
            get { return _ReservationAddress; }
            set { _ReservationAddress = value; }
        }

        private IPAddress _ReservationAddressMask;
        [DataMember(Name = "ReservationAddressMask")]
        public IPAddress ReservationAddressMask
        {
            get { return _ReservationAddressMask; }
            set { _ReservationAddressMask = value; }
        }
    
        /// <summary>
        /// The MAC is a free-form string, and no format is enforced here.
        /// </summary>
        private string _ReservationMacAddress;
        [DataMember(Name = "ReservationMACAddress")]
        public string ReservationMacAddress
        {
            get { return _ReservationMacAddress; }
            set { _ReservationMacAddress = value; }
        }
    
        /// <summary>
        /// If never set, this holds the enum's zero value.
        /// </summary>
        private DhcpReservationClientType _ClientType;
        [DataMember(Name = "ClientType")]
        public DhcpReservationClientType ClientType
        {
            get { return _ClientType; }
            set { _ClientType = value; }
        }
    
        private string _ClientName;
        [DataMember(Name = "ClientName")]
        public string ClientName
        {
            get { return _ClientName; }
            set { _ClientName = value; }
        }
   
        private string _ClientDescription;
        [DataMember(Name = "ClientDescription")]
        public string ClientDescription
        {
            get { return _ClientDescription; }
            set { _ClientDescription = value; }
        }
   
        /// <summary>
        /// If never set, this is DateTime.MinValue. The contract name matches the property
        /// spelling, so changing it would change the serialized contract.
        /// </summary>
        private DateTime _ClienLeaseExpire;
        [DataMember(Name = "ClienLeaseExpire")]
        public DateTime ClienLeaseExpire
        {
            get { return _ClienLeaseExpire; }
            set { _ClienLeaseExpire = value; }
        }

        private string _OwnerHostName;
        [DataMember(Name = "OwnerHostName")]
        public string OwnerHostName
        {
            get { return _OwnerHostName; }
            set { _OwnerHostName = value; }
        }

        private IPAddress _OwnerIpAddress;
        [DataMember(Name = "OwnerIpAddress")]
        public IPAddress OwnerIpAddress
        {
            get { return _OwnerIpAddress; }
            set { _OwnerIpAddress = value; }
        }

        private string _OwnerNetBiosName;
        [DataMember(Name = "OwnerNetBiosName")]
        public string OwnerNetBiosName
        {
            get { return _OwnerNetBiosName; }
            set { _OwnerNetBiosName = value; }
        }
    }
}
