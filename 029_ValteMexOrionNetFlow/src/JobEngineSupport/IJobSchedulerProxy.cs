using System;
using ValteMex.JobEngine;

namespace ValteMex.Orion.NetFlow.JobEngineSupport
{
    /// <summary>
    /// A connection to a JobEngine scheduler; disposing it closes the connection.
    /// </summary>
    public interface IJobSchedulerProxy : IJobScheduler, IDisposable
    {
    }
}
