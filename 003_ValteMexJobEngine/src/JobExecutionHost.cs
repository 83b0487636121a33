namespace ValteMex.JobEngine
{
    /// <summary>
    /// This interface is provided by the JobEngine to enable jobs to retrieve
    /// services.
    /// </summary>
    public interface IJobExecutionHost
    {
        /// <summary>
        /// Returns the specified host service.
        /// </summary>
        /// <typeparam name="T">The type of service to return.</typeparam>
        /// <returns>The service.</returns>
        T GetHostService<T>();
    }

    /// <summary>
    /// Read-only view of a job's JobDescription; a job cannot replace the description through this
    /// interface.
    /// </summary>
    public interface IJobDescriptionService
    {
        JobDescription JobDescription { get; }
    }

    /// <summary>
    /// This interface is provided by the JobEngine host to allow jobs to report
    /// status.
    /// </summary>
    public interface IJobProgressService
    {
        /// <summary>
        /// Updates the progress of a job.
        /// </summary>
        /// <param name="progress">The progress complete.</param>
        void UpdateProgress(string progress);
    }
}
