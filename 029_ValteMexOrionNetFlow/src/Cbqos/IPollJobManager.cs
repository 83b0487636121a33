/*
 * Adds poll jobs per node and returns their Guid, removes them by node id or Guid, updates one or
 * all of them, and looks up a node's job or a PollerJob on the current engine.
 */
using System;
using static ValteMex.Orion.NetFlow.DAL.CBQoSDAL;

namespace ValteMex.Orion.NetFlow.Cbqos
{
    internal interface IPollJobManager
    {
        Guid AddPollJob(int nodeId);
        Guid AddPollJob(int nodeId, bool availability);
        void RemovePollJob(int nodeId);
        void RemovePollJob(Guid guid);
        void RemoveAllPollJobs();
        void UpdatePollJob(int nodeId);
        void UpdatePollJob(int nodeId, TimeSpan pollInterval);
        void UpdateAvailabilityPollJob(int nodeId);
        void UpdateAllPollJobs();
        bool TryGetPollJobOnCurrentEngine(Guid guid, out PollerJob pollerJob);
        bool ContainsPollJobForNode(int nodeId);
    }
}
