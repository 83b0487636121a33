/*
 * Reports whether flow limits exist or are needed, gives a global minimum flow count and per-node
 * limits, and rebalances the limits on request.
 */
using System.Collections.Concurrent;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.NetFlow
{
    internal interface INetflowPDULimiterManager
    {
        bool ExistLimitation { get; }
        int GlobalLimitationMinimumFlows { get; }
        bool IsNodeLimited(int nodeid);
        bool NeedLimitation { get; }
        int NodeLimitation(int nodeid);
        void RefreshBalance();
    }
}
