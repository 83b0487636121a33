using System;
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
    /// <summary>
    /// ScheduledJob configuration
    /// </summary>
    [DataContract(Name = "ScheduledJobInfo", Namespace = "http://schemas.valtemex.com/2007/10/jobengine")]
    public class ScheduledJobInfo
    {
        /// <summary>
        /// Scheduling information for Scheduled Job feature
        /// </summary>
        /// <param name="id">id of scheduled job</param>
        /// <param name="scheduledJob">description of the scheduled job</param>
        /// <param name="lastExecution">datetime when job was last executed</param>
        /// <param name="nextExecution">datetime of next job execution</param>
        /// <param name="executionId">id of scheduled job execution</param>
        /// <param name="timestamp">data version</param>
        public ScheduledJobInfo(Guid id, ScheduledJob scheduledJob, DateTime lastExecution, DateTime nextExecution, Guid executionId, long timestamp)
        {
            // Only this constructor rejects a null ScheduledJob. The setter accepts null, and
            // deserialization does not run constructors.
            if (scheduledJob == null)
            {
                throw new ArgumentNullException("scheduledJob");
            }

            this.id = id;
            this.scheduledJob = scheduledJob;
            this.lastExecution = lastExecution;
            this.nextExecution = nextExecution;
            this.executionId = executionId;
            this.timestamp = timestamp;
        }

        /// <summary>
        /// Gets and sets Id of the scheduled job
        /// </summary>
        [DataMember(Name = "Id", Order = 1)]
        public Guid Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Gets and sets Scheduled Job
        /// </summary>
        [DataMember(Name = "ScheduledJob", Order = 1)]
        public ScheduledJob ScheduledJob
        {
            get { return scheduledJob; }
            set { scheduledJob = value; }
        }

        /// <summary>
        /// Gets and sets Date when last execution occured
        /// </summary>
        [DataMember(Name = "LastExecution", Order = 1)]
        public DateTime LastExecution
        {
            get { return lastExecution; }
            set { lastExecution = value; }
        }

        /// <summary>
        /// Gets and sets date when next execution occurs
        /// </summary>
        [DataMember(Name = "NextExecution", Order = 1)]
        public DateTime NextExecution
        {
            get { return nextExecution; }
            set { nextExecution = value; }
        }

        /// <summary>
        /// Gets and sets Id of Scheduled Job Execution
        /// </summary>
        [DataMember(Name = "ExecutionId", Order = 1)]
        public Guid ExecutionId
        {
            get { return executionId; }
            set { executionId = value; }
        }

        /// <summary>
        /// Gets or sets Timestamp of Scheduled Job
        /// </summary>
        [DataMember(Name = "Timestamp", Order = 1)]
        public long Timestamp
        {
            get { return timestamp; }
            set { timestamp = value; }
        }

        /// <summary>
        /// Members are serialized through the properties. With one shared Order they appear
        /// alphabetically: ExecutionId, Id, LastExecution, NextExecution, ScheduledJob, Timestamp.
        /// </summary>
        private Guid id;
        private ScheduledJob scheduledJob;
        private DateTime lastExecution;
        private DateTime nextExecution;
        private Guid executionId;
        private long timestamp;
    }

    /// <summary>
    /// Scheduled Job data structure
    /// </summary>
    [DataContract(Name = "ScheduledJob", Namespace = "http://schemas.valtemex.com/2007/10/jobengine")]
    public class ScheduledJob
    {

        /// <summary>
        /// Data members sort by Order, then name: Frequency, Job, NotificationAddress, State, then
        /// InitialWait, IsOneShot, RunAtTime. Deserialization sets RunAtTime after IsOneShot, so
        /// when RunAtTime is present its setter recomputes isOneShot and the IsOneShot value read
        /// from the XML is replaced.
        /// </summary>
        private TimeSpan frequency;
        private DateTime runAtTime;
        private TimeSpan initialWait;
        private JobDescription job;
        private string notificationAddress;
        private string state;
        /// <summary>
        /// The parameterless constructor leaves frequency at zero and runAtTime at
        /// DateTime.MinValue, yet isOneShot stays false. Only the other constructors or the
        /// Frequency and RunAtTime setters derive it.
        /// </summary>
        private bool isOneShot;
        /// <summary>
        /// Creates new instance of ScheduledJob
        /// </summary>
        public ScheduledJob()
        {
        }

        /// <summary>
        /// Creates new instance of ScheduledJob
        /// </summary>
        /// <param name="job">job description</param>
        /// <param name="frequency">frequency</param>
        /// <param name="notificationAddress">URI on which results of the job are expected</param>
        /// <param name="state">string associated with the scheduled job</param>
        public ScheduledJob(JobDescription job, TimeSpan frequency, string notificationAddress, string state)
        {
            if (job == null)
            {
                throw new ArgumentNullException("job");
            }
            if (notificationAddress == null)
            {
                throw new ArgumentNullException("notificationAddress");
            }
            if (notificationAddress.Length == 0)
            {
                throw new ArgumentException("The notification address can't be empty", "notificationAddress");
            }
            // An empty state is accepted; only null is rejected.
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }

            this.job = job;
            this.frequency = frequency;
            // RunAtTime stays DateTime.MinValue, so isOneShot below is true exactly when frequency
            // is TimeSpan.Zero.
            this.runAtTime = DateTime.MinValue;
            this.notificationAddress = notificationAddress;
            this.state = state;
            // alias for the compatibility with the UcJobEngine fix that released bad versions of delayed replication agent
            this.isOneShot = this.Frequency.Equals(TimeSpan.Zero) && this.RunAtTime.Equals(DateTime.MinValue);
        }

        
        /// <summary>
        /// Creates scheduled job that is designed to run once, without rescheduling. Job will be executed at specified
        /// DateTime (first Job Engine collection server that accepts the job will execute it).
        /// </summary>
        /// <param name="job">job taht needs to be executed</param>
        /// <param name="runAtTime">run job once</param>
        /// <param name="notificationAddress">URI on which results of the job are expected</param>
        /// <param name="state">string associated with the scheduled job</param>
        public ScheduledJob(JobDescription job, DateTime runAtTime, string notificationAddress, string state)
        {
            if (job == null)
            {
                throw new ArgumentNullException("job");
            }
            if (notificationAddress == null)
            {
                throw new ArgumentNullException("notificationAddress");
            }
            if (notificationAddress.Length == 0)
            {
                throw new ArgumentException("The notification address can't be empty", "notificationAddress");
            }
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }

            this.job = job;
            this.frequency = TimeSpan.Zero;
            // Any runAtTime other than DateTime.MinValue makes isOneShot false below. This
            // constructor therefore marks the job one-shot only when given DateTime.MinValue.
            this.runAtTime = runAtTime;
            this.notificationAddress = notificationAddress;
            this.state = state;
            // alias for the compatibility with the UcJobEngine fix that released bad versions of delayed replication agent
            this.isOneShot = this.Frequency.Equals(TimeSpan.Zero) && this.RunAtTime.Equals(DateTime.MinValue);
        }
        
        /// <summary>
        /// Gets and sets frequency
        /// </summary>
        [DataMember(Name = "Frequency", Order = 1)]
        public TimeSpan Frequency
        {
            get { return frequency; }
            set 
            {
                // Setting Frequency or RunAtTime overwrites any value previously assigned through
                // IsOneShot.
                frequency = value;
                // alias for the compatibility with the UcJobEngine fix that released bad versions of delayed replication agent
                this.isOneShot = this.Frequency.Equals( TimeSpan.Zero ) && this.RunAtTime.Equals( DateTime.MinValue );
            }
        }

        /// <summary>
        /// Gets and sets datetime that defines when to execute the job
        /// </summary>
        [DataMember(Name = "RunAtTime", Order = 2, IsRequired = false)]
        public DateTime RunAtTime
        {
            get { return runAtTime; }
            set 
            { 
                runAtTime = value;
                // alias for the compatibility with the UcJobEngine fix that released bad versions of delayed replication agent
                this.isOneShot = ( this.Frequency.Equals( TimeSpan.Zero ) && this.RunAtTime.Equals( DateTime.MinValue ) );
            }
        }

        /// <summary>
        /// Gets or sets whether the job is one shot job or not. If this is set to true, then Scheduled Job will be deleted
        /// after its execution is complete.
        /// </summary>
        [DataMember(Name = "IsOneShot", Order = 2)]
        public bool IsOneShot
        {
            get { return isOneShot; }
            // Assigns the flag alone, without touching Frequency or RunAtTime; a later set of
            // either recomputes and replaces it.
            set { isOneShot = value; }
        }
        /// <summary>
        /// Gets and sets initial wait time before initial execution.
        /// This is used only towards UCJE, jobs not scheduled via UCJE will ignore this.
        /// </summary>
        [DataMember(Name = "InitialWait", Order = 2, IsRequired = false)]
        public TimeSpan InitialWait
        {
            get { return initialWait; }
            set { initialWait = value; }
        }

        /// <summary>
        /// Gets and sets job description
        /// </summary>
        [DataMember(Name = "Job", Order = 1)]
        public JobDescription Job
        {
            get { return job; }
            set { job = value; }
        }

        /// <summary>
        /// Gets and sets notification address of job
        /// </summary>
        [DataMember(Name = "NotificationAddress", Order = 1)]
        public string NotificationAddress
        {
            get { return notificationAddress; }
            set { notificationAddress = value; }
        }

        /// <summary>
        /// For backwards compatibility only
        /// </summary>
        [Obsolete]
        public string ResultHandlerType
        {
            // Always empty and not a data member, so it never appears on the wire.
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets and sets the state
        /// </summary>
        [DataMember(Name = "State", Order = 1)]
        public string State
        {
            get { return state; }
            set
            {
                state = value;
            }
        }
    }
}
