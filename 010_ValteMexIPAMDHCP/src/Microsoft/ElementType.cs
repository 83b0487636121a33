namespace ValteMex.IPAM.DHCP.Microsoft
{
    /// <summary>
    /// Illegal type is not defined here like enum DHCP_SUBNET_ELEMENT_TYPE in C++.
    /// </summary>
    public enum ElementType
    {
        /// <summary>
        /// Starts at zero because no illegal member exists; a cast from an illegal native value
        /// gives an undefined member.
        /// </summary>
        IpRange = 0,
        DhcpIpRange = 1,
        BootpIpRange = 2,
        DhcpAndBootpIpRange = 3,
    }
}
