/*
 * Client kinds served, where zero and the enum default mean Dhcp.
 */
namespace ValteMex.IPAM.DHCP.Microsoft
{
    public enum ClientType
    {
        Dhcp = 0,
        Bootp = 1,
        DhcpAndBootp = 2
    }

}
