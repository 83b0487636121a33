/*
 * Builds the SNMP requests and interval for a node and job type, and exposes the poll job manager
 * and endpoint address.
 */
using System;
using ValteMex.Orion.Core.Jobs2;

namespace ValteMex.Orion.NetFlow.SNMP
{
    public interface ISnmpPoller : IDisposable
    {
        SnmpJobRequestDescription GetSnmpRequestDescriptionForNodeAndType(int nodeId, int jobTypeId);
        ISnmpPollJobManager PollJobManager { get; }
        string GetEndpointAddress();
    }
}
