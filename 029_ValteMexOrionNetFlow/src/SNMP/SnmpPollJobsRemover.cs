/*
 * Waits for the job scheduler connection, then asks a poll job manager, built without a poller, to
 * remove all poll jobs. It waits at most ten times, 10 seconds each, and the removal runs whether
 * or not the scheduler ever answered.
 */
using System;
using System.Threading;
using ValteMex.Logging;
using ValteMex.Orion.NetFlow.Interfaces;
using ValteMex.Orion.NetFlow.JobEngineSupport;

namespace ValteMex.Orion.NetFlow.SNMP
{
    public static class SnmpPollJobsRemover
    {

        private static readonly Log log = new Log();

        public static void RemoveAllPollJobs(ServiceContainer container, IEngineHelper engineHelper)
        {
            SnmpPollJobManager snmpPollJobManager = new SnmpPollJobManager((ISnmpPoller)null, container.GetService<IJobSchedulerFactory>(), engineHelper);
            
            log.Debug("Waiting until Job Engine becomes ready...");
            // The loop stops at the first successful check; in the worst case it sleeps ten times,
            // about 100 seconds, before the check below.
            for (int i = 0; !snmpPollJobManager.CheckConnectionWithJobScheduler() && i < 10; i++)
            {
                log.DebugFormat("Job Engine is not ready, waiting 10s. Try {0} out of {1}.", i + 1, 10);
                Thread.Sleep(TimeSpan.FromSeconds(10));
            }
            
            if (snmpPollJobManager.CheckConnectionWithJobScheduler())
            {
                log.Debug("Job Engine is ready.");
            }
            else
            {
                log.Error("Job Engine is not available. Proceeding with removal anyway.");
            }
            
            // This line is reached in both branches, so an unreachable scheduler only changes what
            // is logged.
            snmpPollJobManager.RemoveAllPollJobs();
        }
    }
}
