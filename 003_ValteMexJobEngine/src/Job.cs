/*
 * Gives job implementations a stored JobDescription and a cancellation signal: Cancel sets a
 * manual-reset event that a running Execute can wait on or poll through CancelEvent.
 */
using System;
using System.Threading;
using ValteMex.JobEngine.Streaming;

namespace ValteMex.JobEngine
{
    public abstract class Job : IJob
    {
        private JobDescription jobConfiguration;

        /// <summary>
        /// The configuration is required and fixed for the job's lifetime; there is no setter.
        /// </summary>
        public Job(JobDescription jobConfiguration)
        {
            if (jobConfiguration == null)
            {
                throw new ArgumentNullException("jobConfiguration");
            }
            this.jobConfiguration = jobConfiguration;
        }

        public abstract void Execute(IJobResultStorage output);

        /// <summary>
        /// Overrides must call this base method, or CancelEvent is never signaled.
        /// </summary>
        public virtual void Cancel()
        {
            cancel.Set();
        }

        protected System.Threading.WaitHandle CancelEvent
        {
            get
            {
                return cancel;
            }
        }

        protected JobDescription Configuration
        {
            get
            {
                return jobConfiguration;
            }
        }

        /// <summary>
        /// Manual reset and created unsignaled; nothing here resets it, so a cancelled Job stays
        /// cancelled.
        /// </summary>
        System.Threading.ManualResetEvent cancel =
            new ManualResetEvent(false);
    }
}
