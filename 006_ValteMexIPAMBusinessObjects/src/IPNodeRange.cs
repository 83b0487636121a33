/*
 * Pairs an IP address, kept as text, with a ulong Size in a serializable value struct that checks
 * neither field.
 */
using System.Runtime.Serialization;

namespace ValteMex.IPAM.BusinessObjects
{
    [DataContract(Name="IPNodeRange", Namespace=ProtoNamespaces.ProtoNamespace)]
    public struct IPNodeRange
    {
        [DataMember]
        public string IPAddress;
        [DataMember]
        public ulong Size;

        public IPNodeRange(string ipAddress, ulong size)
        {
            IPAddress = ipAddress;
            Size = size;
        }
    }
}
