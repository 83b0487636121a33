using System.Collections.Generic;
using ValteMex.NPM.Common.Models.Discovery;

namespace ValteMex.NPM.Common.Discovery
{
    /// <summary>
    /// One inventory step of the discovery of one node's interfaces.
    /// </summary>
    public interface INpmDiscoveryStep
    {
        bool ShouldRun(NpmDiscoveryConfiguration cfg);

        List<DiscoveredInterface> DoNpmDiscovery(NpmDiscoveryConfiguration cfg);
    }
}
