// Stand-in for SmartThreadPool's WorkItemResultException (third-party, not served).
using System;

namespace Amib.Threading
{
    /// <summary>Thrown when the result of a work item that failed is read; InnerException is what it threw.</summary>
    [Serializable]
    public class WorkItemResultException : Exception
    {
        public WorkItemResultException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
