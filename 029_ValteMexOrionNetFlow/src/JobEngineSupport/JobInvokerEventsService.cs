/*
 * Hosts one shared WCF endpoint that receives job-engine callbacks for jobs returning TJobResults
 * and rethrows them as static events. The static constructor builds the only instance, derives one
 * listen URI from each matching appSettings entry, opens the host and records the default
 * endpoint's address. Calling any static member, including ForceStaticConstructor, runs that setup
 * first. Result callbacks pass on a getter rather than results, so each subscriber picks the
 * stream to read.
 */
using System;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using System.Text;

using ValteMex.JobEngine;

namespace ValteMex.Orion.NetFlow.JobEngineSupport
{
    [ServiceBehavior(
        ConfigurationName = "ValteMex.Orion.NetFlow.JobEngineSupport.JobInvokerEventsService`1",
        InstanceContextMode = InstanceContextMode.Single,
        IncludeExceptionDetailInFaults = true,
        AutomaticSessionShutdown = true,
        ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal partial class JobInvokerEventsService<TJobResults> : EventsService<TJobResults>, IJobSchedulerHostProvider
    {
        static JobInvokerEventsService()
        {
            // The log name carries the result type's short name, so each closed generic type logs
            // under its own name.
            log = new Logging.Log("JobEngine.Invoker.Events<" + typeof(TJobResults).Name + ">");
            using (log.Block("Initialize"))
            {
                try
                {
                    JobInvokerEventsService<TJobResults> instance = new JobInvokerEventsService<TJobResults>();
                    var appSettings = ConfigurationManager.AppSettings;
                    
                    // The suffix makes each closed generic type listen on its own URI, even when
                    // the same appSettings base addresses are reused.
                    var endpointAddressSuffix = instance.GetEndpointAddressSuffix();

                    // Every appSettings key that starts with "JobInvokerEventsService."
                    // contributes one base address, matched case-insensitively. If no key matches,
                    // the host is opened with no base addresses.
                    var uris = from key in appSettings.AllKeys
                               where key.StartsWith("JobInvokerEventsService.", StringComparison.InvariantCultureIgnoreCase)
                               select new Uri(appSettings[key] + endpointAddressSuffix);
                    // The host is given the instance itself, which fits
                    // InstanceContextMode.Single: all calls go to this one object.
                    serviceHost = new ServiceHost(instance, uris.ToArray());

                    serviceHost.Open();

                    foreach (var endpoint in serviceHost.Description.Endpoints)
                    {
                        // Only the default endpoint's absolute URI is published. If no endpoint
                        // has that name, EndpointAddress keeps its previous value.
                        if (endpoint.Name == DefaultEndpointName)
                        {
                            EndpointAddress = endpoint.Address.Uri.AbsoluteUri;
                            break;
                        }
                    }

                    log.Info("Service started.");
                }
                catch (Exception ex)
                {
                    log.Error("Initialization failed.", ex);
                    // When the exception is rethrown from a static constructor, the runtime wraps
                    // it in TypeInitializationException, and this closed type cannot be used for
                    // the rest of the process.
                    throw;
                }
            }
        }

        /// <summary>
        /// The events are static, so every subscriber to this closed type hears the callbacks of
        /// the single hosted instance.
        /// </summary>
        public static event Action<Guid, Func<string, TJobResults>> ResultsReceived;
        public static event Action<Guid, string> FailureReceived;
        public static event Action<Guid> CancelationReceived;
        
        private JobInvokerEventsService()
        {
        }

        protected override void OnJobResults(Guid scheduledJobId, DateTime lastExecution, JobResult jobResult)
        {
            // The closure delays reading results until a subscriber calls it with a stream name.
            // It uses this overload's scheduledJobId and jobResult.
            Func<string, TJobResults> jobResultsGetter = streamName => GetJobResults(scheduledJobId, jobResult, streamName);
            // The handler is copied to a local before the null check, so an unsubscribe from
            // another thread between the check and the call can't cause a null invocation.
            // ConcurrencyMode.Multiple lets such calls overlap.
            var handler = ResultsReceived;
            if (handler != null)
                handler(scheduledJobId, jobResultsGetter);
        }

        protected override IJobSchedulerHostProvider JobSchedulerHostProvider { get { return this; } }

        protected override void OnJobResults(Guid scheduledJobId, DateTime lastExecution, TJobResults jobResults)
        {
            throw new InvalidOperationException(); // see the overload
        }

        protected override void OnJobFailed(Guid scheduledJobId, DateTime lastExecution, string errorMessage)
        {
            var handler = FailureReceived;
            if (handler != null)
                handler(scheduledJobId, errorMessage);
        }

        protected override void OnJobCanceled(Guid scheduledJobId, DateTime lastExecution)
        {
            var handler = CancelationReceived;
            if (handler != null)
                handler(scheduledJobId);
        }

        protected override string JobResultStreamName { get { throw new InvalidOperationException("Reason: Stream name custom handling"); } }

        private string GetEndpointAddressSuffix()
        {
            var sb = new StringBuilder("(");
            // On a closed type such as JobInvokerEventsService<Ns.Foo>, this returns only
            // TJobResults, so the suffix becomes "(Ns.Foo)".
            var parameters = this.GetType().GetGenericArguments();
            for (int i = 0, parametersCount = parameters.Length; i < parametersCount; ++i)
            {
                if (i > 0) sb.Append(',');
                sb.Append(parameters[i].FullName);
            }
            sb.Append(')');
            return sb.ToString();
        }

        /// <summary>
        /// Every job is reported as scheduled on the local host, and no host name is given.
        /// </summary>
        public bool TryGetJobSchedulerHost(Guid jobGuid, out bool local, out string host)
        {
            local = true;
            host = null;
            return true;
        }

        /// <summary>
        /// The body is empty on purpose. Calling it only makes sure the static constructor has
        /// already run.
        /// </summary>
        internal static void ForceStaticConstructor() { }
    }
}
