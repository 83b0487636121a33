using System;
using System.Xml;
using System.ServiceModel;
using System.Collections.Generic;
using System.IO;

namespace ValteMex.JobEngine
{
    /// <summary>
    /// The service interface used by the JobEngine host.
    /// </summary>
    [ServiceContract(Name="JobScheduler", Namespace="http://schemas.valtemex.com/2007/10/jobengine")]
    public interface IJobScheduler
    {
        /// <summary>
        /// Adds a scheduled job.
        /// </summary>
        /// <param name="jobConfiguration">The configured job.</param>
        /// <returns>The ID of the new job.</returns>
        [FaultContract(typeof(InvalidScheduledJobFault))]
        [OperationContract(Name = "AddJob")]
        Guid AddJob(ScheduledJob jobConfiguration);
        
        /// <summary>
        /// Removes a scheduled job.
        /// </summary>
        /// <param name="jobId">The ID of the new job.</param>
        [OperationContract(Name = "RemoveJob")]
        void RemoveJob(Guid jobId);

        /// <summary>
        /// Removes multiple scheduled jobs.
        /// </summary>
        /// <param name="jobIds">An array of job IDs.</param>
		[OperationContract(Name = "RemoveJobs")]
        void RemoveJobs(Guid[] jobIds);

        /// <summary>
        /// Updates an existing job and optionally executes the job.
        /// </summary>
        /// <param name="jobId">The ID of the job to update.</param>
        /// <param name="job">The new job data.</param>
        /// <param name="executeImmediately">Indicates if the job should also execute.</param>
        [FaultContract(typeof(JobNotFoundFault))]
        [FaultContract(typeof(InvalidScheduledJobFault))]
        [OperationContract(Name = "UpdateJob")]
        void UpdateJob(Guid jobId, ScheduledJob job, bool executeImmediately);

        /// <summary>
        /// Declares no fault contract, so any failure reaches the client as an untyped fault.
        /// </summary>
        [OperationContract(Name = "Clear")]
        void Clear(string productNamespace);

        /// <summary>
        /// Declares no fault contract; the key is returned as a plain string.
        /// </summary>
        [OperationContract(Name = "GetPublicKey")]
        string GetPublicKey();

        /// <summary>
        /// Returns a plain array; declares no fault contract.
        /// </summary>
        [OperationContract(Name = "EnumerateScheduledJobs")]
        ScheduledJobInfo[] EnumerateScheduledJobs();

        /// <summary>
        /// Adds a new execution engine endpoint.
        /// </summary>
        /// <param name="executionEngineUri">The URI to add.</param>
        /// <param name="enabled">Indicates if the endpoint is enabled.</param>
        [OperationContract(Name = "AddExecutionEngine")]
        void AddExecutionEngine(Uri executionEngineUri, bool enabled);

        /// <summary>
        /// Removes an execution engine endpoint.
        /// </summary>
        /// <param name="executionEngineUri">The URI to remove.</param>
        [OperationContract(Name = "RemoveExecutionEngine")]
        [FaultContract(typeof(ExecutionEngineNotFoundFault))]
        void RemoveExecutionEngine(Uri executionEngineUri);

        /// <summary>
        /// Returns the list of known execution engines.
        /// </summary>
        /// <returns>The list of execution engines.</returns>
        [OperationContract(Name = "EnumerateExecutionEngine")]
        IList<ExecutionEngineInfo> EnumerateExecutionEngines();

        /// <summary>
        /// Suspends an execution engine endpoint.
        /// </summary>
        /// <param name="executionEngineUri">The URI to suspend.</param>
        [FaultContract(typeof(ExecutionEngineNotFoundFault))]
        [OperationContract(Name = "SuspendExecutionEngine")]
        void SuspendExecutionEngine(Uri executionEngineUri);
        
        /// <summary>
        /// Resumes an execution engine endpoint.
        /// </summary>
        /// <param name="executionEngineUri">The URI to resume.</param>
        [FaultContract(typeof(ExecutionEngineNotFoundFault))]
        [OperationContract(Name = "ResumeExecutionEngine")]
        void ResumeExecutionEngine(Uri executionEngineUri);

        /// <summary>
        /// Checks to see if a given execution engine exists.
        /// </summary>
        /// <param name="executionEngineUri">The execution engine URI to lookup.</param>
        /// <returns>True if the URI exists.</returns>
        [OperationContract(Name = "ExecutionEngineExists")]
        bool ExecutionEngineExists(Uri executionEngineUri);

        /// <summary>
        /// Adds a job execution policy
        /// </summary>
        /// <param name="policy">Job execution policy to add</param>
        [OperationContract(Name = "AddPolicy")]
        void AddPolicy(XmlElement policy);

        /// <summary>
        /// Removes a job execution policy by the id
        /// </summary>
        /// <param name="policyId">the policy id</param>
        [OperationContract(Name = "RemovePolicy")]
        void RemovePolicy(string policyId);

        /// <summary>
        /// Updates an existing policy
        /// </summary>
        /// <param name="policy">Policy to update</param>
        [OperationContract(Name = "UpdatePolicy")]
        void UpdatePolicy(XmlElement policy);

        /// <summary>
        /// Enumerate known policies
        /// </summary>
        /// <returns>List of policies</returns>
        [OperationContract(Name = "EnumeratePolicies")]
        IList<XmlElement> EnumeratePolicies();

        /// <summary>
        /// Query if a policy exists
        /// </summary>
        /// <param name="policyId">Policy id</param>
        /// <returns>true if policy exists</returns>
        [OperationContract(Name = "PolicyExists")]
        bool PolicyExists(string policyId);

		/// <summary>
		/// Gets a stream for the given JobResult.
		/// </summary>
		/// <param name="jobId">The job to retrieve the stream for.</param>
		/// <param name="streamName">The descriptive name for what the stream should contain.</param>
		/// <returns>A readable stream for the job</returns>
		[OperationContract(Name = "GetJobResultStream")]
		Stream GetJobResultStream(Guid jobId, string streamName);
    
        /// <summary>
        /// Deletes the job result and performs any clean up needed for the job.
        /// </summary>
        /// <param name="jobId">The ID of the job to delete.</param>
        [OperationContract(IsOneWay = true, Name = "DeleteJobResult")]
        void DeleteJobResult(Guid jobId);

        /// <summary>
        /// Like RemoveJob, declares no JobNotFoundFault, unlike UpdateJob.
        /// </summary>
        [OperationContract(Name = "CancelJob")]
        void CancelJob(Guid jobId);
    }
}
