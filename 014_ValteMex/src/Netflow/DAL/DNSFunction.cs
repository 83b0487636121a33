/*
 * Names three DNS operations, numbered from 0: refresh, scan and check.
 */
namespace ValteMex.Netflow.DAL
{
    internal enum DNSFunction
    {
        Refresh = 0,
        Scan = 1,
        Check = 2
    }
}
