using System.Collections.Generic;
using ValteMex.Orion.Core.Models.Discovery;

namespace ValteMex.Orion.Discovery.Contract.DiscoveryPlugin
{
    public interface IGetManagedElements
    {
        /// <summary>
        /// How many of the results' elements are already managed, by element name.
        /// </summary>
        Dictionary<string, int> GetAlreadyManagedElements(List<DiscoveryResultBase> results);
    }
}
