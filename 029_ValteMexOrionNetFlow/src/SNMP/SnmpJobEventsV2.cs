/*
 * Receives SNMP job results, cancellations and failures as a WCF service. It raises each one as an
 * instance event that carries the job id and its last execution time. StartListening must be
 * called before any callback can arrive, and it throws if the host is already open. StopListening
 * and Dispose close the host, and repeat calls do nothing. The address it reports is a named pipe
 * on the main engine and TCP to the primary engine otherwise.
 */
using System;
using System.ServiceModel;

using ValteMex.JobEngine.Security;
using ValteMex.Netflow.Common;
using ValteMex.Orion.Core.Jobs2;
using ValteMex.Orion.NetFlow.Interfaces;
using ValteMex.Orion.NetFlow.JobEngineSupport;
using ValteMex.Logging;

namespace ValteMex.Orion.NetFlow.SNMP
{
	internal partial class SnmpJobEventsV2 : EventsService<SnmpJobResults>
	{
        public event Action<Guid, DateTime, SnmpJobResults> SnmpJobResultsReceived;
		public event Action<Guid, DateTime> SnmpJobCanceled;
		public event Action<Guid, DateTime, string> SnmpJobFailed;

		internal SnmpJobEventsV2(IEngineHelper engineHelper, IJobSchedulerHostProvider jobSchedulerHostProvider)
		{
			this.engineHelper = engineHelper;
			this.jobSchedulerHostProvider = jobSchedulerHostProvider;
			// A null host means "not listening". StartListening and StopListening both depend on
			// this.
			serviceHost = null;
		}

		protected override string JobResultStreamName { get { return DefaultStreamName; } }
        protected override IJobSchedulerHostProvider JobSchedulerHostProvider { get { return jobSchedulerHostProvider; } }

        protected override void OnJobResults(Guid scheduledJobId, DateTime lastExecution, SnmpJobResults jobResults)
		{
            // The handler is copied to a local first, so a concurrent unsubscribe can't null it
            // between the check and the call.
            Action<Guid, DateTime, SnmpJobResults> e = SnmpJobResultsReceived;
            if (e != null)
				e(scheduledJobId, lastExecution, jobResults);
		}

		protected override void OnJobCanceled(Guid scheduledJobId, DateTime lastExecution)
		{
			// The base handling runs before subscribers are told, and so does the same step in
			// OnJobFailed.
			base.OnJobCanceled(scheduledJobId, lastExecution);

			Action<Guid, DateTime> e = SnmpJobCanceled;
			if (e != null)
				e(scheduledJobId, lastExecution);
		}

		protected override void OnJobFailed(Guid scheduledJobId, DateTime lastExecution, string errorMessage)
		{
			base.OnJobFailed(scheduledJobId, lastExecution, errorMessage);

			Action<Guid, DateTime, string> e = SnmpJobFailed;
			if (e != null)
				e(scheduledJobId, lastExecution, errorMessage);
		}

		public void StartListening()
		{
			if (serviceHost != null)
				throw new InvalidOperationException("Already listening.");

			serviceHost = new ServiceHost(this);

			IntPtr p;
			System.Security.Cryptography.X509Certificates.X509Certificate2 certificate = null;
			// If no self-signed certificate is created for the allowed machine name, certificate
			// stays null and the host is given no service certificate.
			if (UnsafeNativeMethods.CreateSelfSignedCertificateAny(JobEngineCertVerifier.AllowedMachineName, false, out p))
				certificate = new System.Security.Cryptography.X509Certificates.X509Certificate2(p);

			serviceHost.Credentials.ServiceCertificate.Certificate = certificate;

			try
			{
				serviceHost.Open();
			}
			catch
			{
				// Clearing the field after a failed Open lets a later StartListening call try
				// again instead of throwing "Already listening."
				serviceHost = null;
				throw;
			}
		}

		public void StopListening()
		{
			if (serviceHost == null)
				return;

			serviceHost.Close();
			serviceHost = null;
		}

		public override string GetEndpointAddress()
		{
			return engineHelper.IsThisMainEngine ? LocalEndpointAddress : TcpEndpointAddress;
		}

        string LocalEndpointAddress { get { return "net.pipe://localhost/orion/nta/snmpjobeventsv2"; } }
        /// <summary>
        /// The port and path are fixed. Only the primary engine's IP changes from one setup to
        /// another.
        /// </summary>
        string TcpEndpointAddress { get { return string.Format("net.tcp://{0}:17777/orion/nta/snmpjobeventsv2", engineHelper.PrimaryEngineIP); } }

		public void Dispose()
		{
			StopListening();
		}

		static readonly Log Log = new Log();
	}
}
