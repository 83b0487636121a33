using System.Collections.Generic;
using System.Net;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.Orion.Discovery.Contract.DiscoveryPlugin
{
    /// <summary>
    /// A plug-in that takes part in one-off discoveries of one node.
    /// </summary>
    public interface IOneTimeJobSupport
    {
        DiscoveryPluginConfigurationBase GetOneTimeJobConfiguration(int? nodeId, IPAddress ip, List<Credential> credentials);
    }
}
