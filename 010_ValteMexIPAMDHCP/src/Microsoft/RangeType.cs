/*
 * Labels an address range as available, excluded or reserved, numbered 0 to 2.
 */
namespace ValteMex.IPAM.DHCP.Microsoft
{
    public enum RangeType
    {
        Available = 0,
        Excluded = 1,
        Reserved = 2,
    }
}
