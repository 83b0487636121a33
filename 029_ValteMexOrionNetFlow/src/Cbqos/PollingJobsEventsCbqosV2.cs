/*
 * Receives Job Engine callbacks for finished SNMP polling jobs through a WCF service host and
 * re-raises them as .NET events carrying the scheduled job GUID and last execution time. The
 * inherited EventsService sorts each finished job by state and deserializes results; this class
 * hooks the finished, canceled and failed cases. SetJobSchedulerHostProvider must be called before
 * StartListening, because streamed results are fetched through that provider. The _serviceHost
 * field holds the open host and also serves as the listening flag.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using ValteMex.JobEngine.Security;
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.Orion.NetFlow.JobEngineSupport;
using ValteMex.Orion.Core.Jobs2;

namespace ValteMex.Orion.NetFlow.Cbqos
{
    internal class PollingJobsEventsCbqosV2 : EventsService<SnmpJobResults>, ISnmpJobResultsListener, IDisposable
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// Null whenever not listening; StartListening and StopListening test it to decide whether
        /// a host is open.
        /// </summary>
        private ServiceHost _serviceHost;
        private readonly ISnmpJobResultsFileSerializer _resultsSerializer;
        private IJobSchedulerHostProvider _jobSchedulerHostProvider;

        internal PollingJobsEventsCbqosV2(ISnmpJobResultsFileSerializer resultsSerializer)
        {
            _serviceHost = null;
            _resultsSerializer = resultsSerializer;
        }
        
        public event Action<Guid, DateTime, SnmpJobResults> SnmpJobResultsReceived;
        public event Action<Guid, DateTime> SnmpJobCanceled;
        public event Action<Guid, DateTime, string> SnmpJobFailed;

        protected override string JobResultStreamName
        {
            get { return DefaultStreamName; }
        }

        protected override IJobSchedulerHostProvider JobSchedulerHostProvider
        {
            get { return _jobSchedulerHostProvider; }
        }

        /// <summary>
        /// Reached from the base OnJobFinished only for jobs in the Finished state whose results
        /// deserialized to a non-null value.
        /// </summary>
        protected override void OnJobResults(Guid scheduledJobId, DateTime lastExecution, SnmpJobResults jobResults)
        {
            // Results are written out only when debug logging is on and a serializer was supplied,
            // and this happens before subscribers see them.
            if (Log.IsDebugEnabled)
            {
                if (_resultsSerializer != null)
                {
                    _resultsSerializer.Serialize(jobResults, scheduledJobId, true);
                }
            }
            if (SnmpJobResultsReceived != null)
            {
                SnmpJobResultsReceived(scheduledJobId, lastExecution, jobResults);
            }
        }

        protected override void OnJobCanceled(Guid scheduledJobId, DateTime lastExecution)
        {
            // The base call logs a warning before subscribers are told.
            base.OnJobCanceled(scheduledJobId, lastExecution);

            if (SnmpJobCanceled != null)
            {
                SnmpJobCanceled(scheduledJobId, lastExecution);
            }
        }

        protected override void OnJobFailed(Guid scheduledJobId, DateTime lastExecution, string errorMessage)
        {
            base.OnJobFailed(scheduledJobId, lastExecution, errorMessage);

            if (SnmpJobFailed != null)
            {
                SnmpJobFailed(scheduledJobId, lastExecution, errorMessage);
            }
        }

        public void SetJobSchedulerHostProvider(IJobSchedulerHostProvider jobSchedulerHostProvider)
        {
            if (jobSchedulerHostProvider == null)
                throw new ArgumentNullException("jobSchedulerHostProvider");

            _jobSchedulerHostProvider = jobSchedulerHostProvider;
        }

        public void StartListening()
        {
            if (_serviceHost != null)
            {
                throw new InvalidOperationException("Already listening.");
            }

            // Checked here so a missing provider fails at startup rather than when the first
            // streamed result arrives.
            if (_jobSchedulerHostProvider == null)
            {
                throw new InvalidOperationException("Cannot start listening if RemoteJobSchedulerHostProvider is not set");
            }

            // The singleton-instance constructor serves every callback with this object, matching
            // the base class's InstanceContextMode.Single; with ConcurrencyMode.Multiple, handlers
            // and events can run on several threads at once.
            _serviceHost = new ServiceHost(this);

            IntPtr cert;
            X509Certificate2 cert2 = null;
            // The certificate is created for the machine name JobEngineCertVerifier allows; if
            // creation fails, cert2 stays null and no certificate is set.
            if (UnsafeNativeMethods.CreateSelfSignedCertificateAny(JobEngineCertVerifier.AllowedMachineName, false, out cert))
            {
                cert2 = new X509Certificate2(cert);
            }

            _serviceHost.Credentials.ServiceCertificate.Certificate = cert2;

            try
            {
                _serviceHost.Open();
            }
            catch
            {
                // Clearing the field on a failed Open lets a later StartListening retry instead of
                // throwing "Already listening."
                _serviceHost = null;
                throw;
            }
        }

        public void StopListening()
        {
            // Returns quietly when not listening, so Dispose after StopListening, or a second
            // Dispose, does nothing.
            if (_serviceHost == null)
            {
                return;
            }

            _serviceHost.Close();
            _serviceHost = null;
        }

        /// <summary>
        /// Replaces the base configuration-file lookup with a fixed local named-pipe address; the
        /// base overloads taking parameters still read configuration.
        /// </summary>
        public override string GetEndpointAddress()
        {
            return LocalEndpointAddress;
        }

        private string LocalEndpointAddress
        {
            get
            {
                return "net.pipe://localhost/orion/nta/pollingjobseventscbqosv2";
            }
        }

        public void Dispose()
        {
            StopListening();
        }
    }
}
