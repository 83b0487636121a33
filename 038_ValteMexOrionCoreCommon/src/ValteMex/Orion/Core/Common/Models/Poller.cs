using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// A poller assigned to a managed object (row of the Pollers table).
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class Poller
    {
        [DataMember]
        public int PollerID { get; set; }

        [DataMember]
        public string PollerType { get; set; }

        [DataMember]
        public string NetObjectType { get; set; }

        [DataMember]
        public int NetObjectID { get; set; }

        [DataMember]
        public bool Enabled { get; set; }
    }
}
