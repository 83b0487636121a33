using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// A poller type to assign to a managed object.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class PollerAssignment
    {
        [DataMember] public string PollerType { get; set; }
        [DataMember] public string NetObjectType { get; set; }
        [DataMember] public int NetObjectID { get; set; }
        [DataMember] public bool Enabled { get; set; }
    }
}
