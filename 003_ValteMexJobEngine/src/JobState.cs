/*
 * Lists the lifecycle states of a job, each serialized by name. JobResult.IsComplete treats
 * Canceled, Failed and Finished as terminal, and Canceling as not yet finished. Unknown is the
 * state of the shared JobResult.Unknown instance.
 */
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
    /// <summary>
    /// Represents the state of a job.
    /// </summary>
    [DataContract(Name = "JobState", Namespace = "http://schemas.valtemex.com/2007/10/jobengine")]
    public enum JobState
    {
        [EnumMember(Value = "Created")]
        Created,
        [EnumMember(Value = "Queued")]
        Queued,
        [EnumMember(Value = "Running")]
        Running,
        [EnumMember(Value = "Canceling")]
        Canceling,
        [EnumMember(Value = "Canceled")]
        Canceled,
        [EnumMember(Value = "Failed")]
        Failed,
        [EnumMember(Value = "Finished")]
        Finished,
        [EnumMember(Value = "Unknown")]
        Unknown
    }
}
