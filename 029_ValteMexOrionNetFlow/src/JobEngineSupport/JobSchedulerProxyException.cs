/*
 * An ApplicationException subclass whose constructors pass a message, and optionally a cause, to
 * the base class.
 */
using System;

namespace ValteMex.Orion.NetFlow.JobEngineSupport
{
    public class JobSchedulerProxyException : ApplicationException
    {
        public JobSchedulerProxyException(string message)
            : base(message)
        {}

        /// <summary>
        /// The wrapped exception is kept as InnerException, so the original failure stays
        /// inspectable.
        /// </summary>
        public JobSchedulerProxyException(string message, Exception innerException)
            : base(message, innerException)
        {}
    }
}
