/*
 * Carries DHCP scope settings between callers as a data contract, with each public field and
 * property serialized under the name given in its DataMember attribute. There is no logic: the
 * properties pass values straight through to private fields, with no checks. Nothing sets a
 * default, so every reference, list and nullable member stays null until a caller assigns it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.Serialization;

namespace ValteMex.IPAM.BusinessObjects
{
    /// <summary>
    /// Represents behaviors or properties that are not present on DHCP server AND are not exactly subnet or DHCP scope entities either
    /// </summary>
    [DataContract(Name = "DhcpScopeData", Namespace = "http://www.valtemex.com/ipam")]
    public class DhcpScopeData
    {
        #region Public-properties-as-fields (convenient for callers)
        /// <summary>
        /// The four public fields are serialized just like the properties below, so both kinds of
        /// member travel under their DataMember names.
        /// </summary>
        [DataMember(Name = "DhcpServerId")]
        public int DhcpServerId;

        /// <summary>
        /// Nullable, so a missing scope id can be told apart from an id of 0.
        /// </summary>
        [DataMember(Name = "DhcpScopeId")]
        public Int32? DhcpScopeId;

        [DataMember(Name = "ScopeIpAddress")]
        public IPAddress ScopeIpAddress;
        
        [DataMember(Name = "ScopeRange")]
        public IpRange ScopeRange;
        #endregion

        #region Fields
        private IPAddress dhcpScopeMask;
        private String scopeName;
        private String scopeComment;
        private String primaryServerHostName;
        private IPAddress primaryServerIpAddress;
        private String primaryServerNetBiosName;
        private DhcpSubnetElementType elementType;
        /// <summary>
        /// Both BOOTP counters are nullable uint, so an unset count is null rather than 0.
        /// </summary>
        private uint? bootpAllocated;
        private uint? maxBootpAllocated;
        /// <summary>
        /// Each entry pairs two IPAddress values; the list is not created here, so callers must
        /// check for null before adding to it.
        /// </summary>
        private List<KeyValuePair<IPAddress, IPAddress>> exclusionsToCreate;
        /// <summary>
        /// The list can hold DhcpOptionsValueBase or any subclass of it; it stays null until set.
        /// </summary>
        private List<DhcpOptionsValueBase> dhcpOptionDataList;
        private UInt16? initialOfferDelay;
        #endregion

        #region Public-properties
        [DataMember(Name = "DhcpScopeMask")]
        public IPAddress DhcpScopeMask
        {
            get { return dhcpScopeMask; }
            set { dhcpScopeMask = value; }
        }
        
        [DataMember(Name = "ScopeName")]
        public String ScopeName
        {
            get { return scopeName; }
            set { scopeName = value; }
        }

        [DataMember(Name = "ScopeComment")]
        public String ScopeComment
        {
            get { return scopeComment; }
            set { scopeComment = value; }
        }

        [DataMember(Name = "PrimaryServerHostName")]
        public String PrimaryServerHostName
        {
            get { return primaryServerHostName; }
            set { primaryServerHostName = value; }
        }

        [DataMember(Name = "PrimaryServerIpAddress")]
        public IPAddress PrimaryServerIpAddress
        {
            get { return primaryServerIpAddress; }
            set { primaryServerIpAddress = value; }
        }
        
        [DataMember(Name = "PrimaryServerNetBiosName")]
        public String PrimaryServerNetBiosName
        {
            get { return primaryServerNetBiosName; }
            set { primaryServerNetBiosName = value; }
        }

        [DataMember(Name = "ElementType")]
        public DhcpSubnetElementType ElementType
        {
            get { return elementType; }
            set { elementType = value; }
        }

        [DataMember(Name = "BootPAllocated")]
        public uint? BootPAllocated
        {
            get { return bootpAllocated; }
            set { bootpAllocated = value; }
        }

        [DataMember(Name = "MaxBootPAllocated")]
        public uint? MaxBootPAllocated
        {
            get { return maxBootpAllocated; }
            set { maxBootpAllocated = value; }
        }

        /// <summary>
        /// The serialized name of each member is fixed by its DataMember attribute, so renaming the
        /// C# member does not change the contract.
        /// </summary>
        [DataMember(Name = "ExclusionsToCreate")]
        public List<KeyValuePair<IPAddress, IPAddress>> ExclusionsToCreate
        {
            get { return exclusionsToCreate; }
            set { exclusionsToCreate = value; }
        }

        [DataMember(Name = "DhcpOptionDataList")]
        public List<DhcpOptionsValueBase> DhcpOptionDataList
        {
            get { return dhcpOptionDataList; }
            set { dhcpOptionDataList = value; }
        }

        [DataMember(Name = "InitialOfferDelay")]
        public UInt16? InitialOfferDelay
        {
            get { return initialOfferDelay; }
            set { initialOfferDelay = value; }
        }
        #endregion
    }
}
