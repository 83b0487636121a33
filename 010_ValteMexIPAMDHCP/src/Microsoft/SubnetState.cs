/*
 * Zero, the enum default, means SubnetEnabled, and InvalidState is 2.
 */
namespace ValteMex.IPAM.DHCP.Microsoft
{
    public enum SubnetState
    {
        SubnetEnabled = 0,
        SubnetDisabled = 1,
        InvalidState = 2
    }
}
