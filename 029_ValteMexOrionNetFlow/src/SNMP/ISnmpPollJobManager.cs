/*
 * Manages SNMP poll jobs per job type: lists them, adds or updates one per node returning its
 * GUID, removes all.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.Core.Jobs2;

namespace ValteMex.Orion.NetFlow.SNMP
{
    public interface ISnmpPollJobManager
    {
        IEnumerable<SnmpJobEntry> GetJobsForProcessor(int jobTypeId);
        Guid AddOrUpdatePollJob(int nodeId, int jobTypeId, bool executeIfExists);
        void RemoveAllPollJobs(int jobTypeId);
    }
}
