using System;
using System.Collections.Generic;

using ValteMex.Netflow.Common;
using ValteMex.Netflow.DataBaseMaintenance;

namespace ValteMex.Orion.NetFlow
{
	internal interface INetFlowSourcesDAL
	{
        /// <summary>
        /// Gets all the monitored nodes and interfaces.
        /// </summary>
        /// <param name="monitoredNodeIds">all monitored nodes</param>
        /// <param name="monitoredInterfaceIds">all monitored interfaces, mapped to if monitored</param>
        /// <param name="monitoredCBQoSNodeIds">all monitored CBQoS nodes</param>
        /// <param name="monitoredCBQoSInterfaceIds">all monitored CBQoS interfaces, mapped to if monitored</param>
        /// <param name="nodeIdsToEngineIds">NodeID mapped to engine</param>
        /// <param name="nodeInterfaceIndexToInterfaceIds">NodeID-InterfaceIndex based caching</param>
        void GetAllMonitoredInterfaces(out IDictionary<int, bool> monitoredNodeIds,
            out IDictionary<int, bool> monitoredInterfaceIds, out IDictionary<int, bool> monitoredCBQoSNodeIds,
            out IDictionary<int, bool> monitoredCBQoSInterfaceIds, out IDictionary<int, int> nodeIdsToEngineIds,
            out IDictionary</*<nodeId, interfaceindex>*/Tuple<int,int>, int> nodeInterfaceIndexToInterfaceIds);


        /// <summary>
        /// Updates the time of the specified interfaces.
        /// </summary>
        List<NodeInterfaceID> UpdateTime(IList<NodeInterfaceID> interfaceIds);
    }
}
