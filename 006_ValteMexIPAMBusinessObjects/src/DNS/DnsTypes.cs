using System.Net;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using System;
using ValteMex.IPAM.BusinessObjects;


namespace ValteMex.IPAM.BusinessObjects.DNS
{
    /// <summary>
    /// This is the type type.
    /// </summary>
    [DataContract(Name = "Type", Namespace = "http://www.valtemex.com/ipam")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity"), SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames")]
    public enum Type : ushort
    {
        /// <summary>
        /// These numbers are the DNS RR TYPE codes, and SupportedTypes takes its values from them.
        /// Do not change them.
        /// </summary>
        [EnumMember]
        Unknown = 0,

        /// <summary>
        /// a host address 
        /// </summary>
        [EnumMember]
		A = 1,

        /// <summary>
        /// an authoritative name server 
        /// </summary>
        [EnumMember]
		NS = 2,

        /// <summary>
        /// a mail destination (Obsolete - use MX)
        /// </summary>
        [EnumMember]
		MD = 3,

        /// <summary>
        /// a mail forwarder (Obsolete - use MX)
        /// </summary>
        [EnumMember]
		MF = 4,

        /// <summary>
        /// the canonical name for an alias
        /// </summary>
        [EnumMember]
        CNAME = 5,

        /// <summary>
        /// marks the start of a zone of authority 
        /// </summary>
        [EnumMember]
		SOA = 6,

        /// <summary>
        /// a mailbox domain name (EXPERIMENTAL) 
        /// </summary>
        [EnumMember]
		MB = 7,

        /// <summary>
        /// a mail group member (EXPERIMENTAL) 
        /// </summary>
        [EnumMember]
		MG = 8,

        /// <summary>
        /// a mail rename domain name (EXPERIMENTAL) 
        /// </summary>
        [EnumMember]
		MR = 9,

        /// <summary>
        /// a null RR (EXPERIMENTAL) 
        /// </summary>
        [EnumMember]
		NULL = 10,

        /// <summary>
        /// a well known service description 
        /// </summary>
        [EnumMember]
        WKS = 11,

        /// <summary>
        /// a domain name pointer 
        /// </summary>
        [EnumMember]
        PTR = 12,

        /// <summary>
        /// host information 
        /// </summary>
        [EnumMember]
        HINFO = 13,

        /// <summary>
        /// mailbox or mail list information
        /// </summary>
        [EnumMember]
        MINFO = 14,

        /// <summary>
        /// mail exchange 
        /// </summary>
        [EnumMember]
		MX = 15,

        /// <summary>
        /// text strings 
        /// </summary>
        [EnumMember]
        TXT = 16,

        /// <summary>
        /// for Responsible Person 
        /// </summary>
        [EnumMember]
        RP = 17,

        /// <summary>
        /// for AFS Data Base location 
        /// </summary>
        [EnumMember]
        AFSDB = 18,

        /// <summary>
        /// for X.25 PSDN address 
        /// </summary>
        [EnumMember]
        X25 = 19,

        /// <summary>
        /// for ISDN address 
        /// </summary>
        [EnumMember]
        ISDN = 20,

        /// <summary>
        /// for Route Through 
        /// </summary>
        [EnumMember]
        RT = 21,

        /// <summary>
        /// for NSAP address, NSAP style A record 
        /// </summary>
        [EnumMember]
        NSAP = 22,

        /// <summary>
        /// for domain name pointer, NSAP style 
        /// </summary>
        [EnumMember]
        NSAPPTR = 23,

        /// <summary>
        /// for security signature 
        /// </summary>
        [EnumMember]
        SIG = 24,

        /// <summary>
        /// for security key 
        /// </summary>
        [EnumMember]
        KEY = 25,

        /// <summary>
        /// X.400 mail mapping information 
        /// </summary>
        [EnumMember]
        PX = 26,

        /// <summary>
        /// Geographical Position 
        /// </summary>
        [EnumMember]
        GPOS = 27,

        /// <summary>
        /// host IPv6 address 
        /// </summary>
        [EnumMember]
        AAAA = 28,

        /// <summary>
        /// Location Information 
        /// </summary>
        [EnumMember]
        LOC = 29,

        /// <summary>
        /// Next Domain (OBSOLETE) 
        /// </summary>
        [EnumMember]
        NXT = 30,

        /// <summary>
        /// Endpoint Identifier 
        /// </summary>
        [EnumMember]
        EID = 31,

        /// <summary>
        /// Nimrod Locator
        /// </summary>
        [EnumMember]
        NIMLOC = 32,

        /// <summary>
        /// Server Selection 
        /// </summary>
        [EnumMember]
        SRV = 33,

        /// <summary>
        /// ATM Address 
        /// </summary>
        [EnumMember]
        ATMA = 34,

        /// <summary>
        /// Naming Authority Pointer 
        /// </summary>
        [EnumMember]
        NAPTR = 35,

        /// <summary>
        /// Key Exchanger 
        /// </summary>
        [EnumMember]
        KX = 36,

        /// <summary>
        /// CERT 
        /// </summary>
        [EnumMember]
        CERT = 37,

        /// <summary>
        /// A6 (Experimental) 
        /// </summary>
        [EnumMember]
        A6 = 38,

        /// <summary>
        /// DNAME 
        /// </summary>
        [EnumMember]
        DNAME = 39,

        /// <summary>
        /// SINK 
        /// </summary>
        [EnumMember]
        SINK = 40,

        /// <summary>
        /// OPT 
        /// </summary>
        [EnumMember]
        OPT = 41,

        /// <summary>
        /// APL
        /// </summary>
        [EnumMember]
        APL = 42,

        /// <summary>
        /// Delegation Signer
        /// </summary>
        [EnumMember]
        DS = 43,

        /// <summary>
        /// SSH Key Fingerprint
        /// </summary>
        [EnumMember]
        SSHFP = 44,

        /// <summary>
        /// IPSECKEY
        /// </summary>
        [EnumMember]
        IPSECKEY = 45,

        /// <summary>
        /// RRSIG
        /// </summary>
        [EnumMember]
        RRSIG = 46,

        /// <summary>
        /// NSEC
        /// </summary>
        [EnumMember]
        NSEC = 47,

        /// <summary>
        /// DNSKEY
        /// </summary>
        [EnumMember]
        DNSKEY = 48,

        /// <summary>
        /// DHCID
        /// </summary>
        [EnumMember]
        DHCID = 49,

        /// <summary>
        /// NSEC3
        /// </summary>
        [EnumMember]
        NSEC3 = 50,

        /// <summary>
        /// NSEC3PARAM
        /// </summary>
        [EnumMember]
        NSEC3PARAM = 51,

        /// <summary>
        /// HIP 
        /// </summary>
        [EnumMember]
        HIP = 55,

        /// <summary>
        /// The numbers jump from 55 to 99 and then to 249 because these members follow the standard
        /// type codes, not a count. Each value must be set explicitly.
        /// </summary>
        [EnumMember]
        SPF = 99,

        [EnumMember]
        UINFO = 100,

        [EnumMember]
        UID = 101,

        [EnumMember]
        GID = 102,

        [EnumMember]
        UNSPEC = 103,

        [EnumMember]
        TKEY = 249,

        [EnumMember]
        TSIG = 250,

        /// <summary>
        /// This value is above 32767, which still fits because the enum is ushort. It would not fit
        /// in short.
        /// </summary>
        [EnumMember]
        TA = 32768,

        [EnumMember]
        DLV = 32769,
    }

    /// <summary>
    /// This is the class type.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity"), SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames")]
    public enum Class : ushort
    {
        /// <summary>
        /// Unknown is zero, and IN is set to 1 explicitly. CS, CH and HS count up from there to 2,
        /// 3 and 4. QClass copies these values, so reordering the members would change QClass too.
        /// </summary>
        Unknown = 0,
        ///<summary>
        /// the Internet 
        ///</summary> 
        IN = 1,
        ///<summary>
        /// the CSNET class (Obsolete 
        /// - used only for examples in 
        /// some obsolete RFCs)
        ///</summary> 
        CS,
        ///<summary>
        ///the CHAOS class 
        ///</summary>
        CH,
        ///<summary>
        ///Hesiod 
        ///</summary>
        HS
    }

    /// <summary>
    /// This is the Zone Transfer Types.
    /// </summary>
    public enum ZoneTransferTypes
    {
        /// <summary>
        /// Default is -1 so that it stays separate from zero, which is ToAnyServer. A
        /// zero-initialized value therefore means any server, not default.
        /// </summary>
        Default = -1,
        ToAnyServer = 0,
        ServersListedOntheNameServersTab =1,
        FollowingServers = 2,
        NotAllowed = 3, 
       
    }

    /// <summary>
    /// This is the DNS transport type.
    /// </summary>
    public enum TransportType
    {
        /// <summary>
        /// Udp is zero, so a TransportType that was never set means UDP.
        /// </summary>
        Udp = 0,
        Tcp
    }
}
