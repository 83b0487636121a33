/*
 * A serializable data contract for a task's outcome, error text and optional table of results.
 */
using System;
using System.ServiceModel;
using System.Runtime.Serialization;
using System.Data;

namespace ValteMex.Orion.Web.Model
{
    [Serializable]
    [DataContract(Name = "TaskResult")]
    public class TaskResult
    {
        /// <summary>
        /// A single shared instance with an empty error message; every caller that uses Success
        /// gets this same object.
        /// </summary>
        public static readonly TaskResult Success = new TaskResult() { Outcome = TaskOutcome.Success, ErrorMessage = string.Empty };

        [DataMember]
        public TaskOutcome Outcome { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }

        [DataMember]
        public DataTable Data { get; set; }
    }
}
