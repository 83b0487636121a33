/*
 * Gives the IPAM namespace a second name, equal to ProtoNamespaces.ProtoNamespace.
 */
namespace ValteMex.IPAM.BusinessObjects
{
    public static class DataConstants
    {
        public const string IPAMNamespace = ProtoNamespaces.ProtoNamespace;
    }
}
