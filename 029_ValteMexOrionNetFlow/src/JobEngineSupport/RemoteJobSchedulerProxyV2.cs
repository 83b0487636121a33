using System;
using System.ServiceModel;
using ValteMex.JobEngine;

namespace ValteMex.Orion.NetFlow.JobEngineSupport
{
    /// <summary>
    /// A proxy to the JobEngine v2 scheduler of another host: the JEv2SchedulerClient endpoint of the
    /// configuration with that host in its address. The proxy owns its channel factory.
    /// </summary>
    public sealed class RemoteJobSchedulerProxyV2 : JobSchedulerProxyBase
    {
        private readonly ChannelFactory<IJobScheduler> _factory;

        public RemoteJobSchedulerProxyV2(string host)
        {
            if (string.IsNullOrEmpty(host))
                throw new ArgumentNullException("host");
            _factory = new ChannelFactory<IJobScheduler>("JEv2SchedulerClient");
            EndpointAddress local = _factory.Endpoint.Address;
            var remote = new UriBuilder(local.Uri) { Host = host };
            _factory.Endpoint.Address = new EndpointAddress(remote.Uri, local.Identity, local.Headers);
            _factory.Open();
        }

        protected override ChannelFactory<IJobScheduler> JobFactory
        {
            get { return _factory; }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
                _factory.Abort();
        }
    }
}
