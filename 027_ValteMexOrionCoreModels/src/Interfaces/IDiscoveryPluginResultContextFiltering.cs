/*
 * Derives a filtered plugin result from a whole discovery result's context.
 */
using ValteMex.Orion.Core.Models.Discovery;

namespace ValteMex.Orion.Core.Models.Interfaces
{
  public interface IDiscoveryPluginResultContextFiltering
  {
    DiscoveryPluginResultBase GetFilteredPluginResultFromContext(DiscoveryResultBase result);
  }
}
