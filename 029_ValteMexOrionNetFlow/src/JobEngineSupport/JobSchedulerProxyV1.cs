using System.ServiceModel;
using ValteMex.JobEngine;

namespace ValteMex.Orion.NetFlow.JobEngineSupport
{
    /// <summary>
    /// A proxy to the JobEngine v1 scheduler; all instances share one factory built from the
    /// JEv1SchedulerClient endpoint of the configuration.
    /// </summary>
    public sealed class JobSchedulerProxyV1 : JobSchedulerProxyBase
    {
        private static readonly ChannelFactory<IJobScheduler> jobFactory;

        static JobSchedulerProxyV1()
        {
            jobFactory = new ChannelFactory<IJobScheduler>(@"JEv1SchedulerClient");
            jobFactory.Open();
        }

        internal JobSchedulerProxyV1()
        {
        }

        protected override ChannelFactory<IJobScheduler> JobFactory
        {
            get { return jobFactory; }
        }
    }
}
