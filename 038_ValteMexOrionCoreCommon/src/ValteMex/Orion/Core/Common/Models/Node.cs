using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// A managed node (row of the Nodes table).
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class Node
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public int EngineID { get; set; }
        [DataMember] public string Status { get; set; }
    }
}
