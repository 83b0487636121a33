/*
 * Finds a job's scheduler host; EventsService treats false as unknown and falls back locally.
 */
using System;

namespace ValteMex.Orion.NetFlow.JobEngineSupport
{
    public interface IJobSchedulerHostProvider
    {
        bool TryGetJobSchedulerHost(Guid jobGuid, out bool local, out string host);
    }
}
