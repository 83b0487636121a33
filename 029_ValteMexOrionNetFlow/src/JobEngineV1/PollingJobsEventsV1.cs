/*
 * Listens through a WCF service host for Job Engine V1 callbacks and, for every finished job
 * reported, removes that job from the V1 scheduler without reading its results; progress callbacks
 * are ignored. The ServiceBehavior attribute fixes the configuration name and lets one instance
 * serve all calls concurrently, which passing this object to ServiceHost needs.
 */
using System;
using System.ServiceModel;
using ValteMex.JobEngine;
using ValteMex.Logging;
using ValteMex.Orion.NetFlow.JobEngineSupport;

namespace ValteMex.Orion.NetFlow.JobEngineV1
{
    [ServiceBehavior(ConfigurationName = "ValteMex.Orion.NetFlow.JobEngineV1.PollingJobsEventsV1",
        InstanceContextMode = InstanceContextMode.Single,
        IncludeExceptionDetailInFaults = true,
        AutomaticSessionShutdown = true,
        ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class PollingJobsEventsV1 : IJobSchedulerEvents, IDisposable
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// Null when not listening; the start and stop methods use it as the listening flag.
        /// </summary>
        private ServiceHost serviceHost;

        public void StartListening()
        {
            Log.InfoFormat("Starting legacy Job Engine V1 listener.");

            if (serviceHost != null)
            {
                throw new InvalidOperationException("Already listening.");
            }

            serviceHost = new ServiceHost(this);

            try
            {
                serviceHost.Open();
            }
            catch
            {
                // Resetting on a failed Open allows StartListening to be retried.
                serviceHost = null;
                throw;
            }

            Log.InfoFormat("Legacy Job Engine V1 listener started.");
        }

        public void StopListening()
        {
            Log.InfoFormat("Stopping legacy Job Engine V1 listener.");

            // Not listening is no error; the stopping message is still logged, but not the stopped
            // one.
            if (serviceHost == null)
            {
                return;
            }

            serviceHost.Close();
            serviceHost = null;

            Log.InfoFormat("Legacy Job Engine V1 listener stopped.");
        }

        public void Dispose()
        {
            StopListening();
        }

        private void RemoveLegacyJob(Guid scheduledJobId)
        {
            Log.InfoFormat("Removing legacy Job Engine V1 job, GUID={0}.", scheduledJobId);

            // An empty GUID is logged but skipped, so no proxy is created for it.
            if (scheduledJobId == Guid.Empty)
            {
                return;
            }

            // Each removal builds its own factory and proxy, and the using block disposes the
            // proxy even when RemoveJob throws.
            var factory = new JEv1JobSchedulerFactory();

            using (IJobSchedulerProxy proxy = factory.CreateProxy())
            {
                try
                {
                    proxy.RemoveJob(scheduledJobId);
                }
                catch (Exception ex)
                {
                    // The failure is rethrown, which ends the loop in OnJobFinished, so later jobs
                    // in the same array are not removed.
                    Log.Error(string.Format("Legacy (Job Engine V1) poll job remove failed for job with GUID={0}.", scheduledJobId), ex);

                    throw;
                }
            }

            Log.InfoFormat("Legacy job removed.");
        }

        /// <summary>
        /// Whatever an entry's State, it only triggers removal of its scheduled job.
        /// </summary>
        public void OnJobFinished(FinishedJobInfo[] jobFinishedInfo)
        {
            foreach (FinishedJobInfo jobInfo in jobFinishedInfo)
            {
                Log.InfoFormat("Received legacy job result on Job Engine V1 endpoint, GUID={0}, State={1}.", jobInfo.ScheduledJobId, jobInfo.State);

                RemoveLegacyJob(jobInfo.ScheduledJobId);
            }
        }

        public void OnJobProgress(JobProgress[] jobProgress)
        {
        }
    }
}
