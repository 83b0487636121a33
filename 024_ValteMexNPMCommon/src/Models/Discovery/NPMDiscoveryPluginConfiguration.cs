using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Discovery;

namespace ValteMex.NPM.Common.Models.Discovery
{
    /// <summary>
    /// NPM's part of a discovery profile; it needs no settings of its own.
    /// </summary>
    [Serializable]
    [DataContract(Name = "NPMDiscoveryPluginConfiguration", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class NPMDiscoveryPluginConfiguration : DiscoveryPluginConfigurationBase
    {
    }
}
