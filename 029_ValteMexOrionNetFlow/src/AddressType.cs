/*
 * Lists the address families a value can hold, with zero meaning unknown.
 */
namespace ValteMex.Orion.NetFlow
{
	internal enum AddressType
	{
		UNKNOWN = 0,
		IP_V4 = 1,
		IP_V6 = 2
    }
}
