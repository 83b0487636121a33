/*
 * Carries four values for a finished job run (scheduled job id, time of last execution, a state
 * string and a JobResult) as a data contract with read-write properties.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
    /// <summary>
    /// There is no parameterless constructor; the DataContractSerializer creates instances without
    /// running one and fills the four properties.
    /// </summary>
    [DataContract(Name="FinishedJobInfo", Namespace="http://schemas.valtemex.com/2007/10/jobengine")]
    public class FinishedJobInfo
    {
        private Guid scheduledJobId;
        private DateTime lastExecution;
        private string state;
        private JobResult result;

        public FinishedJobInfo(Guid scheduledJobId, DateTime lastExecution, string state, JobResult result)
        {
            this.scheduledJobId = scheduledJobId;
            this.lastExecution = lastExecution;
            // Nothing here validates the arguments; state may be null.
            this.state = state;
            this.result = result;
        }

        [DataMember(Name = "ScheduledJobId", Order = 1)]
        public Guid ScheduledJobId
        {
            get { return scheduledJobId; }
            set { scheduledJobId = value; }
        }

        [DataMember(Name = "LastExecution", Order = 1)]
        public DateTime LastExecution
        {
            get { return lastExecution; }
            set { lastExecution = value; }
        }

        [DataMember(Name = "State", Order = 1)]
        public string State
        {
            get { return state; }
            set { state = value; }
        }

        [DataMember(Name = "Result", Order = 1)]
        public JobResult Result
        {
            get { return result; }
            set { result = value; }
        }
    }

}
