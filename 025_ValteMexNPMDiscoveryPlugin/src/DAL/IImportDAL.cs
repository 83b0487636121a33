/*
 * Declares the data access used when importing discovered interfaces into Orion. It covers
 * building Orion interface models, adding interfaces with their polling and rediscovery settings,
 * reading pollers per node and the imported WMI nodes, finding managed group keys and already
 * managed elements, resetting statistics, and updating technology polling for a node.
 */
#region Using Statements

using System.Collections.Generic;

using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.NPM.BusinessLayer;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.NPM.Common.Models.Discovery;

#endregion

namespace ValteMex.NPM.DiscoveryPlugin.DAL
{
    public interface IImportDAL
    {
        Interface GetOrionInterfaceModel(DiscoveredInterface di);
        bool AddInterface(DiscoveredInterface di, IInterfaceDAL interfaceDAL, IPollersDAL pollersDAL, int polInterval, short statCollection, int rediscoveryInterval, string nodeCaption, Dictionary<int, Orion.Core.Common.Models.Interfaces> unmanagedInterfaces);
        Dictionary<int, List<string>> InterfacePollersForNode(int nodeID);
        List<int> ImportedWMINodes();
        void SetStatisticsToUnknown(Interface i);
        List<string> GetManagedInterfacesGroupKeys(int profileId, int engineId);
        Dictionary<string, int> GetAlreadyManagedNPMElements(List<DiscoveryResultBase> results);
        void UpdateTechnologyPolling(int? nodeID, IFiberChannelDAL fiberchannelDAL, int engineID);
    }
}
