/*
 * Stores and removes each node's poll job Guid per engine, and returns one engine's PollerJob
 * entries keyed by Guid.
 */
using System;
using System.Collections.Generic;
using static ValteMex.Orion.NetFlow.DAL.CBQoSDAL;

namespace ValteMex.Orion.NetFlow.Cbqos
{
    internal interface ICbqosDAL
    {
        void StorePollJob(int nodeId, int engineId, Guid pollJobGuid);
        void RemovePollJob(int nodeId, int engineId);
        Dictionary<Guid, PollerJob> GetAllPollJobs(int engineId);
    }
}
