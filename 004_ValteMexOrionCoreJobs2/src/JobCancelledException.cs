using System;

namespace ValteMex.Orion.Core.Jobs2
{
    /// <summary>
    /// Thrown by a job that was asked to stop through Cancel.
    /// </summary>
    public class JobCancelledException : Exception
    {
        public JobCancelledException() { }
    }
}
