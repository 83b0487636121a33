using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// A resource found on a node (a volume, an interface, ...): its name, kind, subtype and its index on the
    /// device (Data).
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion")]
    [KnownType(typeof(ResourceInterface))]
    public class Resource
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public ResourceType ResourceType { get; set; }
        [DataMember] public string SubType { get; set; }
        [DataMember] public int Data { get; set; }
    }
}
