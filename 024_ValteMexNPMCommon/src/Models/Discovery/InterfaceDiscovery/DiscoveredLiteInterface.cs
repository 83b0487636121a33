using System;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models.Discovery.InterfaceDiscovery
{
    /// <summary>
    /// An interface that the per-node ("lite") discovery found, as the verbs hand it out and back.
    /// </summary>
    [Serializable]
    [DataContract(Name = "DiscoveredLiteInterface", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class DiscoveredLiteInterface
    {
        /// <summary>The managed interface's ID; 0 while the interface is not managed.</summary>
        [DataMember] public int InterfaceID { get; set; }
        [DataMember] public int ifIndex { get; set; }
        [DataMember] public int ifType { get; set; }
        [DataMember] public double ifSpeed { get; set; }
        [DataMember] public string Caption { get; set; }
        /// <summary>True when the interface is to be polled (managed), false when it is only recorded.</summary>
        [DataMember] public bool Manageable { get; set; }
    }
}
