/*
 * Declares an empty public class that has only a parameterless constructor and holds no state.
 */
namespace ValteMex.IPAM.DHCP.Microsoft
{
    public class OptionBase
    {
        public OptionBase()
        {
        }
    }
}
