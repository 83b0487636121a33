using System.ServiceModel;
using ValteMex.Orion.NetFlow.Interfaces;
using ValteMex.Orion.NetFlow.JobEngineSupport;

namespace ValteMex.Orion.NetFlow.SNMP
{
    internal partial class SnmpJobEventsV2
    {
        private readonly IEngineHelper engineHelper;
        private readonly IJobSchedulerHostProvider jobSchedulerHostProvider;
        /// <summary>The host of this service while it listens; null otherwise.</summary>
        private ServiceHost serviceHost;
    }
}
