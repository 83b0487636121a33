using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// An interface found on a node, with the values of its ifTable row.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class ResourceInterface : Resource
    {
        [DataMember] public string ifDescr { get; set; }
        [DataMember] public int ifType { get; set; }
        [DataMember] public string ifTypeName { get; set; }
        [DataMember] public string ifTypeDescription { get; set; }
        [DataMember] public int ifMTU { get; set; }
        [DataMember] public string ifSpeed { get; set; }
        [DataMember] public int ifOperStatus { get; set; }
    }
}
