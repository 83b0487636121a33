using System.ServiceModel;

namespace ValteMex.JobEngine
{
    /// <summary>
    /// Client callback events.
    /// </summary>
    [ServiceContract(Name = "JobSchedulerEvents", Namespace = "http://schemas.valtemex.com/2007/10/jobengine")]
    public interface IJobSchedulerEvents
    {
        /// <summary>
        /// Called when a job is completed.
        /// </summary>
        /// <param name="jobFinishedInfo">An array of job result information.</param>
        [NetDataContractFormat]
        [OperationContract(Name = "OnJobFinished", IsOneWay = true)]
        void OnJobFinished(FinishedJobInfo[] jobFinishedInfo);

        /// <summary>
        /// Called when a job updates it's progress.
        /// </summary>
        /// <param name="jobProgress">An array of job progress, one element per job.</param>
        [NetDataContractFormat]
        [OperationContract(Name = "OnJobProgress", IsOneWay = true)]
        void OnJobProgress(JobProgress[] jobProgress);
    }
}
