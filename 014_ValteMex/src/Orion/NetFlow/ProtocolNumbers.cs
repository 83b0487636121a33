/*
 * TCP 6 and UDP 17 are the standard IP protocol numbers. SpecialValues holds two sentinel numbers.
 */
namespace ValteMex.Orion.NetFlow
{
	internal enum ProtocolNumbers
	{
		TCP = 6,
		UDP = 17
	}

	internal enum SpecialValues
	{
		RandomHigh = 0,
		NotMonitored = -1
	}
}
