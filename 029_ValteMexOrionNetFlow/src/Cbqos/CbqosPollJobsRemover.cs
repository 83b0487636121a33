/*
 * Clears every CBQoS poll job recorded for the current engine. It builds the poll job factory and
 * its collaborators by hand, takes the job scheduler factory from the service container, and lets
 * a PollJobManager do the removal.
 */
using ValteMex.Logging;
using ValteMex.Orion.NetFlow.Interfaces;
using ValteMex.Orion.NetFlow.JobEngineSupport;
using ValteMex.Orion.NetFlow.SNMP;

namespace ValteMex.Orion.NetFlow.Cbqos
{
    internal static class CbqosPollJobsRemover
    {
        private static Log log = new Log();

        internal static void RemoveAllPollJobs(ServiceContainer container, IEngineHelper engineHelper)
        {
            log.InfoFormat("Removing all poll jobs on engine ID: {0}", engineHelper.CurrentEngineID);

            var snmpCbqosRequests = new SnmpCbqosRequests();
            var npmNodeProvider = new NpmNodeProvider();
            var snmpJobResultsFileSerializer = new SnmpJobResultsFileSerializer();
            var pollingJobsEventsCbqosV2 = new PollingJobsEventsCbqosV2(snmpJobResultsFileSerializer);
            var cbqosDal = new DAL.CBQoSDAL();
            var cbqosPollJobFactory = new CbqosPollJobFactory(
                pollingJobsEventsCbqosV2, snmpCbqosRequests, npmNodeProvider);

            // This is the only dependency taken from the container, so it must be registered there
            // before this runs.
            var jobSchedulerFactory = container.GetService<IJobSchedulerFactory>();

            // The PollJobManager constructor already loads this engine's stored jobs, so removal
            // can follow right away.
            var pollJobManager = new PollJobManager(jobSchedulerFactory, cbqosPollJobFactory, cbqosDal, engineHelper);
            pollJobManager.RemoveAllPollJobs();
            log.InfoFormat("All jobs removed.");
        }
    }
}
