/*
 * Supplies one ChannelFactory built from the endpoint configuration named JEv2SchedulerClient and
 * opened once in the static constructor, so every instance shares that factory while each keeps
 * its own channel.
 */
using System.ServiceModel;
using ValteMex.JobEngine;
using ValteMex.JobEngine.ServiceModel;

namespace ValteMex.Orion.NetFlow.JobEngineSupport
{
    public sealed class JobSchedulerProxyV2 : JobSchedulerProxyBase
    {
        private static readonly ChannelFactory<IJobScheduler> jobFactory;

        protected override ChannelFactory<IJobScheduler> JobFactory
        {
            get { return jobFactory; }
        }

        internal JobSchedulerProxyV2()
        {
            
        }

        static JobSchedulerProxyV2()
        {
            jobFactory = new ChannelFactory<IJobScheduler>(@"JEv2SchedulerClient");
            jobFactory.Open();
        }
    }
}
