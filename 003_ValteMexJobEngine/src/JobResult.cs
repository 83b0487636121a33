/*
 * Carries a job's id, state and outcome between scheduler and caller, together with two fault
 * contracts used by the scheduler service. Every constructor chains to the first one, which sets
 * the content to Heartbeat. Each overload that adds output, a streamed flag or an error switches
 * the content to FinalResult. All setters throw once readOnly is set, which in this code only the
 * shared Unknown instance does. The flag is serialized, so a deserialized copy of Unknown stays
 * read-only.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
    [DataContract(Name = "JobResult", Namespace = "http://schemas.valtemex.com/2007/10/jobengine")]
    public class JobResult
    {
        public JobResult(Guid jobId, JobState state)
        {
            this.jobId = jobId;
            this.state = state;
            content = ResultContent.Heartbeat;
        }

        /// <summary>
        /// A null output still gives FinalResult content.
        /// </summary>
        public JobResult(Guid jobId, JobState state, byte[] output)
            : this(jobId, state)
        {
            this.output = output;
            content = ResultContent.FinalResult;
        }

        /// <summary>
        /// Passing false still marks the content FinalResult, with Output left null.
        /// </summary>
        public JobResult(Guid jobId, JobState state, bool isStreamed)
            : this(jobId, state)
        {
            streamedResult = isStreamed;
            content = ResultContent.FinalResult;
        }

        public JobResult(Guid jobId, JobState state, string error)
            : this(jobId, state)
        {
            this.error = error;
            content = ResultContent.FinalResult;
        }

        public Guid JobId
        {
            get { return jobId; }
        }

        public JobState State
        {
            get { return state; }
            set
            {
                if (readOnly)
                    throw new NotSupportedException("This instance is read-only");
                state = value;
            }
        }

        public byte[] Output
        {
            get { return output; }
            set
            {
                if (readOnly)
                    throw new NotSupportedException("This instance is read-only");
                output = value;
            }
        }

        public string Error
        {
            get { return error; }
            set
            {
                if (readOnly)
                    throw new NotSupportedException("This instance is read-only");
                error = value;
            }
        }

        public string Progress
        {
            get { return progress; }
            set
            {
                if (readOnly)
                    throw new NotSupportedException("This instance is read-only");
                progress = value;
            }
        }

        public ResultContent ResultContent
        {
            get { return content; }
            set
            {
                if (readOnly)
                    throw new NotSupportedException("This instance is read-only");
                content = value;
            }
        }

        public bool IsReadOnly
        {
            get { return readOnly; }
        }

        public static JobResult Unknown
        {
            get
            {
                // Built on first access with an empty Guid and Unknown state and then frozen;
                // later reads return the same instance.
                if (unknown == null)
                {
                    unknown = new JobResult(Guid.Empty, JobState.Unknown);
                    unknown.readOnly = true;
                }

                return unknown;
            }
        }

        public bool IsComplete
        {
            // Only the terminal states count; Canceling, for example, returns false until the job
            // reaches Canceled.
            get { return state == JobState.Finished || state == JobState.Failed || state == JobState.Canceled; }
        }

        public bool IsResultStreamed
        {
            get { return streamedResult; }
        }

        /// <summary>
        /// Members sharing an Order are written alphabetically, so the order is Error, JobId,
        /// Output, ReadOnly, State, then IsResultStreamed, then Progress and ResultContent.
        /// </summary>
        [DataMember(Name = "JobId", Order = 1)]
        private Guid jobId;
        [DataMember(Name = "State", Order = 1)]
        private JobState state;
        [DataMember(Name = "Output", Order = 1)]
        private byte[] output;
        [DataMember(Name = "Error", Order = 1)]
        private string error;
        [DataMember(Name = "ReadOnly", Order = 1)]
        private bool readOnly;
        [DataMember(Name = "IsResultStreamed", Order = 2)]
        private bool streamedResult;

        [DataMember(Name = "Progress", Order = 3)]
        private string progress;

        [DataMember(Name = "ResultContent", Order = 3)]
        private ResultContent content;

        private static JobResult unknown;
    }

    /// <summary>
    /// Fault detail naming the job id that was not found, declared on the scheduler's UpdateJob.
    /// </summary>
    [DataContract(Name = "JobNotFoundFault", Namespace = "http://schemas.valtemex.com/2007/10/jobengine")]
    public class JobNotFoundFault
    {
        public JobNotFoundFault(Guid jobId)
        {
            this.jobId = jobId;
        }

        public Guid JobId
        {
            get { return jobId; }
        }

        [DataMember(Name = "JobId", Order = 1)]
        private Guid jobId;
    }

    /// <summary>
    /// Fault detail carrying the execution engine URI that was not found, declared on the suspend,
    /// resume and remove operations.
    /// </summary>
    [DataContract(Name = "ExecutionEngineNotFoundFault", Namespace = "http://schemas.valtemex.com/2008/03/jobengine")]
    public class ExecutionEngineNotFoundFault
    {
        public ExecutionEngineNotFoundFault(Uri uri)
        {
            this.uri = uri;
        }

        public Uri EngineUri
        {
            get { return uri; }
        }

        [DataMember(Name = "Uri", Order = 1)]
        private Uri uri;
    }

}
