using ValteMex.JobEngine.Streaming;

namespace ValteMex.JobEngine
{
    /// <summary>
    /// The basic interface that jobs must implement.
    /// </summary>
    public interface IJob
    {
        /// <summary>
        /// Executes a job.
        /// </summary>
        /// <param name="output">The location where the job should save its output.</param>
		void Execute(IJobResultStorage output);

        /// <summary>
        /// Cancels a job.
        /// </summary>
        void Cancel();
    }

    /// <summary>
    /// The interface that jobs can implement to receive host services.
    /// </summary>
    public interface IJob2 : IJob
    {
        /// <summary>
        /// Executes a job.
        /// </summary>
        /// <param name="host">The execution host interface provided to the job.</param>
        void Execute(IJobExecutionHost host);
    }
}
