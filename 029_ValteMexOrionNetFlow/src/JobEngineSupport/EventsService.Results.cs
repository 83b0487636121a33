using System;

namespace ValteMex.Orion.NetFlow.JobEngineSupport
{
    public abstract partial class EventsService<TJobResults>
    {
        /// <summary>The stream the JobEngine jobs write their results to when the results are streamed.</summary>
        protected const string DefaultStreamName = "NPM.Job.resultInfo";

        /// <summary>The stream to read streamed results from.</summary>
        protected abstract string JobResultStreamName { get; }

        /// <summary>Tells on which JobEngine a job runs, so its streamed results are read from there.</summary>
        protected abstract IJobSchedulerHostProvider JobSchedulerHostProvider { get; }

        /// <summary>Receives the results of a job that finished, once they are read.</summary>
        protected virtual void OnJobResults(Guid scheduledJobId, DateTime lastExecution, TJobResults jobResults)
        {
        }
    }
}
