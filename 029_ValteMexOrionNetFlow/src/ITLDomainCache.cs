/*
 * Refreshes the top-level domain list and finds one in a string, returning the match and its
 * offset.
 */
namespace ValteMex.Orion.NetFlow
{
    internal interface ITLDomainCache
    {
        void Refresh();
        int TryFind(string str, out string tldStr, out int offset);
    }
}
