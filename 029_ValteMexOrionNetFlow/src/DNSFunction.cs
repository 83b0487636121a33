/*
 * Three name-resolution actions, numbered zero to two: Refresh, Scan and Check.
 */
namespace ValteMex.Orion.NetFlow
{
    internal enum DNSFunction
    {
        Refresh = 0,
        Scan = 1,
        Check = 2
    }
}
