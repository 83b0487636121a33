/*
 * Numeric codes for sFlow flow record types, sampled header protocols and sample kinds.
 */
namespace ValteMex.Orion.NetFlow
{
    // From InMon sflow.h
    #region sFlow basic types

    public enum FlowRecordType
    {
        SFLFLOW_HEADER = 1,
        SFLFLOW_ETHERNET = 2,
        SFLFLOW_IPV4 = 3,
        SFLFLOW_IPV6 = 4,
        /// <summary>
        /// Codes from 1001 upward tag extended records with switch, router, gateway, user, URL,
        /// MPLS, NAT or VLAN tunnel data; the base records are numbered 1 to 4.
        /// </summary>
        SFLFLOW_EX_SWITCH = 1001,
        SFLFLOW_EX_ROUTER = 1002,
        SFLFLOW_EX_GATEWAY = 1003,
        SFLFLOW_EX_USER = 1004,
        SFLFLOW_EX_URL = 1005,
        SFLFLOW_EX_MPLS = 1006,
        SFLFLOW_EX_NAT = 1007,
        SFLFLOW_EX_MPLS_TUNNEL = 1008,
        SFLFLOW_EX_MPLS_VC = 1009,
        SFLFLOW_EX_MPLS_FTN = 1010,
        SFLFLOW_EX_MPLS_LDP_FEC = 1011,
        SFLFLOW_EX_VLAN_TUNNEL = 1012,
    };

    /// <summary>
    /// Gives the link or network protocol of a sampled packet header, numbered 1 to 13.
    /// </summary>
    public enum SFLHeader_protocol
    {
        SFLHEADER_ETHERNET_ISO8023 = 1,
        SFLHEADER_ISO88024_TOKENBUS = 2,
        SFLHEADER_ISO88025_TOKENRING = 3,
        SFLHEADER_FDDI = 4,
        SFLHEADER_FRAME_RELAY = 5,
        SFLHEADER_X25 = 6,
        SFLHEADER_PPP = 7,
        SFLHEADER_SMDS = 8,
        SFLHEADER_AAL5 = 9,
        SFLHEADER_AAL5_IP = 10,
        SFLHEADER_IPv4 = 11,
        SFLHEADER_IPv6 = 12,
        SFLHEADER_MPLS = 13,
    };

    /// <summary>
    /// Codes 1 and 3 are flow samples and 2 and 4 are counter samples; 3 and 4 are the expanded
    /// forms.
    /// </summary>
    internal enum SampleType
    {
        SFLFLOW_SAMPLE = 1,
        SFLCOUNTERS_SAMPLE = 2,
        SFLFLOW_SAMPLE_EXPANDED = 3,
        SFLCOUNTERS_SAMPLE_EXPANDED = 4,
    };

#endregion // basic sFlow types
}
