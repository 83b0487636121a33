using System.Collections.Generic;
using ValteMex.NPM.Common.Models.Discovery;

namespace ValteMex.NPM.Common.Discovery
{
    /// <summary>
    /// Discovers and imports the interfaces of one node.
    /// </summary>
    public interface INpmDiscovery
    {
        IEnumerable<DiscoveredInterface> DoDiscovery(NpmDiscoveryConfiguration cfg);

        void DoImport(DiscoveredInterface[] ifaces, int nodeId, string nodeCaption);
    }
}
