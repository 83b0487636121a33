/*
 * Declares data access for discovery configurations: creating, loading and storing one by profile
 * ID, listing every profile ID, and asking whether a profile is scheduled.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Discovery.DAL
{
    public interface IDiscoveryDAL
    {
        int CreateNewConfiguration(DiscoveryConfiguration configuration, out List<int> affectedCredentials);
        DiscoveryConfiguration GetDiscoveryConfiguration(int profileID);
        List<int> StoreDiscoveryConfiguration(DiscoveryConfiguration configuration);
        List<int> GetAllProfileIDs();
        bool IsProfileScheduled(int profileID);
    }
}
