using System.Runtime.Serialization;
using ValteMex.NPM.Common.Models.Discovery.InterfaceDiscovery;

namespace ValteMex.Data.Providers.NPM.v3.Verbs
{
    /// <summary>
    /// What the interface verbs return: how it went and the interfaces concerned.
    /// </summary>
    [DataContract(Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class LiteDiscoveryResult
    {
        [DataMember]
        public LiteDiscoveryResultCode Result { get; set; }

        [DataMember]
        public DiscoveredLiteInterface[] DiscoveredInterfaces { get; set; }
    }
}
