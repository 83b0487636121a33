/*
 * Two immutable data contracts: JobProgress reports a job id with state and progress strings, and
 * ExecutionEngineInfo pairs an engine Uri with an enabled flag. Both mark private fields as data
 * members, so the serializer fills the fields directly while the public properties stay read-only.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
    [DataContract(Name="JobProgress", Namespace="http://schemas.valtemex.com/2009/03/jobengine")]
    public class JobProgress
    {
        [DataMember(Name = "JobId", Order = 1)]
        private Guid jobId;

        [DataMember(Name = "State", Order = 1)]
        private string state;

        [DataMember(Name = "Progress", Order = 1)]
        private string progress;

        /// <summary>
        /// No argument is checked; state and progress may be null.
        /// </summary>
        public JobProgress(Guid jobId, string state, string progress)
        {
            this.jobId = jobId;
            this.state = state;
            this.progress = progress;
        }

        public Guid JobId
        {
            get
            {
                return jobId;
            }
        }

        public string State
        {
            get
            {
                return state;
            }
        }

        public string Progress
        {
            get
            {
                return progress;
            }
        }
    }

    /// <summary>
    /// Uses a different XML namespace from JobProgress, so the two are written under separate
    /// schema namespaces.
    /// </summary>
    [DataContract(Name = "ExecutionEngineInfo", Namespace = "http://schemas.valtemex.com/2008/03/jobengine")]
    public class ExecutionEngineInfo
    {
        [DataMember(Name = "uri", Order = 1)]
        private Uri uri;

        [DataMember(Name = "enabled", Order = 1)]
        private bool enabled;

        /// <summary>
        /// Only the Uri is validated; the flag accepts either value.
        /// </summary>
        public ExecutionEngineInfo(Uri uri, bool enabled)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }
            this.uri = uri;
            this.enabled = enabled;
        }

        public Uri Uri
        {
            get
            {
                return uri;
            }
        }

        public bool Enabled
        {
            get
            {
                return enabled;
            }
        }
    }
}
