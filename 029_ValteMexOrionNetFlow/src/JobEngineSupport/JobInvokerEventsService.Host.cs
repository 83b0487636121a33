using System.ServiceModel;
using ValteMex.Logging;

namespace ValteMex.Orion.NetFlow.JobEngineSupport
{
    internal partial class JobInvokerEventsService<TJobResults>
    {
        /// <summary>Name of the configured endpoint whose address the jobs report their events to.</summary>
        private const string DefaultEndpointName = "Default";

        private static Log log;
        private static ServiceHost serviceHost;

        /// <summary>The address of the default endpoint, or null when there is none.</summary>
        public static string EndpointAddress { get; private set; }
    }
}
