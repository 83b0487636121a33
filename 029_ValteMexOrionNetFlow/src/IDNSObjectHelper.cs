/*
 * Extracts the domain part from a host name string.
 */
namespace ValteMex.Orion.NetFlow
{
    internal interface IDNSObjectHelper
    {
        string ParseDomain(string hostName);
    }
}
