namespace ValteMex.IPAM.BusinessObjects
{
	using System;
    using System.Runtime.Serialization;

	/// <summary>
	/// Valid values for AttributeType
	/// </summary>
	[DataContract]
	public enum AttributeType
	{
		///<summary>Raw text</summary> 
		[EnumMember]
		Text = 1,

		///<summary>URL</summary> 
		[EnumMember]
		URL = 2, 
	}

	/// <summary>
	/// Defines status values for Dhcp Leases
	/// </summary>
    [DataContract(Name = "DhcpLeaseStatus", Namespace = "http://www.valtemex.example/ipam")]

    public enum DhcpLeaseStatus
	{
        /// <summary>Undefined</summary>
        [EnumMember]
        Unknown,

        /// <summary>In use</summary>
        [EnumMember]
        Used,

        /// <summary>Reserved for future use</summary>
        [EnumMember]
        Reserved
	}

	/// <summary>
	/// Defines types of Dhcp Lease
	/// </summary>
	[DataContract(Name = "DhcpLeaseType", Namespace = "http://www.valtemex.example/ipam")]
    [Flags]
    public enum DhcpLeaseType
	{
		/// <summary>Undefined</summary>
		[EnumMember]
		Unknown = 0,

		/// <summary>Static IP address</summary>
		[EnumMember]
        Static = 1,

		/// <summary>Dynamic DHCP IP address</summary>
		[EnumMember]
        Dynamic = 2
	}

	/// <summary>
	/// Defines type of the DHCP option according its collection
	/// </summary>
    [DataContract(Name = "DhcpOptionsType", Namespace = "http://www.valtemex.example/ipam")]
	[Flags]
	public enum DhcpOptionsType
	{
		/// <summary>
		/// Undefined
		/// </summary>
		[EnumMember]
		Unknown = 0,

		/// <summary>
		/// Server options
		/// </summary>
		[EnumMember]
		Server = 1,

		/// <summary>
		/// Subnet options
		/// </summary>
		[EnumMember]
		Scope = 2,

		/// <summary>
		/// Reservation options
		/// </summary>
		[EnumMember]
		Reservation = 4
	}

	/// <summary>
	/// Defines type of DHCP range(exclusion)
	/// </summary>
	[DataContract(Name = "DhcpRangeType", Namespace = "http://www.valtemex.example/ipam")]
	[Flags]
    public enum DhcpRangeType
	{
			/// <summary>Undefined</summary>
			[EnumMember]
			Unknown = 0,

			/// <summary>Excluded IP address range</summary>
			[EnumMember]
            Excluded = 1,

			/// <summary>Available IP address range</summary>
			[EnumMember]
			Available = 2
		}


    /// <summary>
    /// Defines the type of DHCP reservation client. Allowed types are DHCP and BootP.
    /// </summary>
    [DataContract(Name = "DhcpReservationClientType", Namespace = "http://www.valtemex.example/ipam")]
    public enum DhcpReservationClientType
	{
		/// <summary>DHCP</summary>
		[EnumMember]
		Dhcp,

		/// <summary>BOOTP</summary>
		[EnumMember]
		Bootp,

        /// <summary>Both DHCP and BootP</summary>
        [EnumMember]
        DhcpAndBootp
	}

    /// <summary>
    /// Defines type of DHCP reservation
    /// </summary>
    [DataContract(Name = "DhcpReservationType", Namespace = "http://www.valtemex.example/ipam")]
    public enum DhcpReservationType
    {
        /// <summary>Undefined</summary>
        [EnumMember]
        Unknown,

        /// <summary>DHCP client only</summary>
        [EnumMember]
        DhcpOnly,

        /// <summary>Bootp client only</summary>
        [EnumMember]
        BootpOnly,

        /// <summary>Both DHCP and BootP</summary>
        [EnumMember]
        Both
    }

	/// <summary>
	/// Defines type of DHCP server
	/// </summary>
    [DataContract(Name = "DhcpServerType", Namespace = "http://www.valtemex.example/ipam")]
    [Flags]
    public enum DhcpServerType
	{
		/// <summary>Undefined</summary>
		[EnumMember]
		Unknown = 0,

		/// <summary>Windows Server</summary>
		[EnumMember]
        Windows = 1,

		/// <summary>CISCO Server</summary>
		[EnumMember]
        CISCO = 2,

		/// <summary>Managed DHCP server (credential scope)</summary>
		[EnumMember]
        DhcpServer = 4,

		/// <summary>Rogue DHCP server detection (credential scope)</summary>
		[EnumMember]
        RogueDhcpServer = 8
	}

	/// <summary>
	/// IP Subnet DHCP element possible types
	/// </summary>
	[DataContract(Name = "DhcpRangeElementType", Namespace = "http://www.valtemex.example/ipam")]
    public enum DhcpSubnetElementType
	{
		/// <summary>
		/// IP Range element type
		/// </summary>
		[EnumMember]
		IpRange,

        /// <summary>
        /// DHCP element type.
        /// </summary>
        [EnumMember]
		DhcpIpRange,

        /// <summary>
        /// BOOTP IP range type.
        /// </summary>
        [EnumMember]
		BootpIpRange,

        /// <summary>
        /// Both DHCP and BootP.
        /// </summary>
        [EnumMember]
        DhcpAndBootpIpRange
	}

	/// <summary>
	/// Defines the dynamic update policy for the DNS Zone
	/// </summary>
    [DataContract(Name = "DnsDynamicUpdate", Namespace = "http://www.valtemex.example/ipam")]
    [Flags]
    public enum DnsDynamicUpdate
	{
		/// <summary>Undefined</summary>
		[EnumMember]
		Unknown = -1,

        /// <summary>None</summary>
        [EnumMember]
        NoUpdate = 0,

		/// <summary>Non-Secure</summary>
		[EnumMember]
        AllowSecureAndNonSecure = 1,

		/// <summary>Secure</summary>
		[EnumMember]
        AllowOnlySecure = 2	
	}

    /// <summary>
    /// Type of DNS Lookup
    /// </summary>
    [DataContract(Name = "DnsLookUpType", Namespace = "http://www.valtemex.example/ipam")]
    [Flags]
    public enum DnsLookUpType
	{
		/// <summary>Undefined</summary>
		[EnumMember]
		Unknown = 0,

        /// <summary>Forward lookup.</summary>
        [EnumMember]
		Forward = 1,

        /// <summary>Reverse lookup.</summary>
		[EnumMember]
        Reverse = 2
	}

	/// <summary>
	/// Type of dns server
	/// </summary>
    [DataContract(Name = "DnsServerType", Namespace = "http://www.valtemex.example/ipam")]
    [Flags]
    public enum DnsServerType
	{
		/// <summary>Undefined</summary>
		[EnumMember]
		Unknown = 0,

		/// <summary>Windows Server</summary>
		[EnumMember]
		Windows = 1
	}

	/// <summary>
	/// DNS Zone Types
	/// </summary>
    [DataContract(Name = "DnsZoneType", Namespace = "http://www.valtemex.example/ipam")]
    [Flags]
    public enum DnsZoneType
	{
        /// <summary>Undefined</summary>
        [EnumMember]
        Unknown = 0,

		/// <summary>Primary</summary>
		[EnumMember]
        Primary = 1,

		/// <summary>Secondary</summary>
		[EnumMember]
        Secondary = 2,

		/// <summary>Stub</summary>
		[EnumMember]
        Stub = 3
	}

	/// <summary>
	/// IPAM tree node types.  
	/// WARNING: This enum is bitwise with special flags and should match with IPAMCommon.NodeType
	/// </summary>
    [DataContract(Name = "GroupNodeType", Namespace = "http://www.valtemex.example/ipam")]

    public enum GroupNodeType
	{
		///<summary>Unknown</summary>
		[EnumMember]
		Unknown = 0,

        ///<summary>Root node of the tree</summary>
        [EnumMember]
        Root = 0X00000001,

		///<summary>Group node inside the tree</summary>
		[EnumMember]
        Group = 0X00000002,

		///<summary>Supernet node inside the tree</summary>
		[EnumMember]
        Supernet = 0X00000004,

		///<summary>Subnet node inside the tree</summary>
		[EnumMember]
        Subnet = 0X00000008,

		///<summary>Internal service node used for grouping similar nodes in the tree</summary>
		[EnumMember]
        Internal = 0X00000010,

		///<summary>DHCP server node inside the tree</summary>
		[EnumMember]
        DhcpServer = 0X00000020,

		///<summary>DHCP scope node inside the tree</summary>
		[EnumMember]
        DhcpScope = 0X00000040,

		///<summary>IPv6 global prefix</summary>
		[EnumMember]
        GlobalPrefix = 0X00000080,

		///<summary>IPv6 prefix record</summary>
		[EnumMember]
        PrefixAggregate = 0X00000100,

		///<summary>IPv6 subnet</summary>
		[EnumMember]
        IPv6Subnet = 0X00000200,

		///<summary>DNS server node inside the tree</summary>
		[EnumMember]
        DnsServer = 0X00000400,

		///<summary>DNS zone node inside the tree</summary>
		[EnumMember]
        DnsZone = 0X00000800,

		///<summary>Subnet whose addresses are reserved</summary>
		[EnumMember]
        ReservedSubnet = 0X00001000
	}

	/// <summary>
	/// Source of history
	/// </summary>
    [DataContract(Name = "HistorySource", Namespace = "http://www.valtemex.example/ipam")]

    public enum HistorySource
	{
		///<summary>Unkown</summary>
		[EnumMember]
		Unknown,

		///<summary>Subnet Scan</summary>
		[EnumMember]
		SubnetScan,

		///<summary>DHCP Scan</summary>
		[EnumMember]
		DhcpScan,

		///<summary>ARP Poll</summary>
		[EnumMember]
		ArpScan,

		///<summary>Manual </summary>
		[EnumMember]
		Manual,

		///<summary>Import </summary>
		[EnumMember]
		Import,

		///<summary>DNS Scan </summary>
		[EnumMember]
		DnsScan			
	}

	/// <summary>
	/// History types
	/// </summary>
    [DataContract(Name = "HistoryType", Namespace = "http://www.valtemex.example/ipam")]

    public enum HistoryType
	{
		///<summary>Undefined</summary>
		[EnumMember]
		Unknown,

		///<summary>Status change</summary>
		[EnumMember]
		Status,

		///<summary>MAC</summary>
		[EnumMember]
		Mac,

		///<summary>DNS</summary>
		[EnumMember]
		Dns
	}
}
