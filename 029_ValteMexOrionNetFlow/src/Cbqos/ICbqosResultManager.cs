/*
 * Takes SNMP results per node id and raises ResultProcessed with that node id and a flag.
 */
using System;
using ValteMex.Orion.Core.Jobs2;

namespace ValteMex.Orion.NetFlow.Cbqos
{
    internal interface ICbqosResultManager
    {
        void AddResult(int nodeId, SnmpJobResults results);
        event Action<int, bool> ResultProcessed;
    }
}
