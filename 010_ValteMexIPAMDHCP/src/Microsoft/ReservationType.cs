using System;

namespace ValteMex.IPAM.DHCP.Microsoft
{
    /// <summary>
    /// Enum for DHCP_FLAGS_ENUM
    /// </summary>
    public enum ReservationType
    {
        /// <summary>
        /// Zero is Unknown, so an unset reservation type never reads as DhcpOnly; Both equals
        /// DhcpOnly plus BootpOnly.
        /// </summary>
        Unknown = 0,
        DhcpOnly = 1,
        BootpOnly = 2,
        Both = 3,
    }
}
