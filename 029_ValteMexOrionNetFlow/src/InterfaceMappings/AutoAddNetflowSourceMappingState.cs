using System.Collections.Concurrent;
using ValteMex.InformationService.Contract2;
using System.Data.SqlClient;
using ValteMex.Orion.Common;

using System.ServiceModel;
using ValteMex.Orion.Core.Common;
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using Packet = ValteMex.Netflow.Common.NetFlowPacketHeaderSpec_v5;

namespace ValteMex.Orion.NetFlow.InterfaceMappings
{
    /// <summary>
    /// Per-node state of an index mapping lookup, so that the same node is not asked again while a
    /// request is pending or after one came back empty.
    /// </summary>
    internal enum AutoAddNetflowSourceMappingState
    {
        // mapping for nodeid currently asking
        AskingInProgress,
        // mapping for nodeid already asked, but no results there
        AlreadyAsked,
    }
}
