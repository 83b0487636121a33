using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.ServiceModel;
using ValteMex.Orion.NetFlow;
using ValteMex.Orion.NetFlow.DAL;
using ValteMex.Orion.NetFlow.JobEngineSupport;
using ValteMex.Orion.NetFlow.SNMP;
using Xunit;

namespace ValteMex.Tests.RemoveJobEngineJobs
{
    /// <summary>
    /// 016's removal of the SNMP poll jobs from JobEngine v2, with the scheduler played and named by the configuration
    /// of the domain the removal runs in. SnmpPollJobsRemover first builds its SnmpPollJobManager, whose constructor
    /// reads the stored jobs from SQL Server (absent here); that manager is built here with its jobs in memory, and
    /// the remover's steps follow: the readiness check, then RemoveAllPollJobs.
    /// </summary>
    public class JobRemovalTests
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        [Fact]
        public void RemoveAllPollJobs_RemovesThisEnginesJobsFromTheV2Scheduler()
        {
            Guid ours = Guid.NewGuid(), other = Guid.NewGuid();
            var scheduler = new PlayedScheduler();
            string address = "net.tcp://127.0.0.1:" + Played.FreePort() + "/JobEngine/v2/Scheduler";
            using (Played.Host(scheduler, typeof(IPlayedScheduler), address))
            {
                var remover = Played.InDomain<Remover>("<client><endpoint name='JEv2SchedulerClient' address='" + address
                    + "' binding='netTcpBinding' bindingConfiguration='securityOff' contract='ValteMex.JobEngine.IJobScheduler'/></client>");

                // The scheduler has removed the job when the manager goes on to delete its record: no database is configured.
                Assert.Throws<ConfigurationErrorsException>(() => remover.RemoveAllPollJobs(ours, other));
            }
            Assert.Equal(new[] { "GetPublicKey", "RemoveJob " + ours }, scheduler.Calls);
        }

        /// <summary>Builds the manager with a job of this engine (1) and one of engine 2, and runs the remover's steps.</summary>
        public class Remover : MarshalByRefObject
        {
            public void RemoveAllPollJobs(Guid ours, Guid other)
            {
                // Mono's WCF looks the configured contract up among the assemblies this domain has loaded by name.
                Assembly.Load("ValteMex.JobEngine");
                var engine = (EngineHelper)FormatterServices.GetUninitializedObject(typeof(EngineHelper));
                typeof(EngineHelper).GetField("<CurrentEngineID>k__BackingField", Private).SetValue(engine, 1);
                var container = new ServiceContainer();
                container.AddService<IJobSchedulerFactory>(typeof(JEv2JobSchedulerFactory));
                var manager = (SnmpPollJobManager)FormatterServices.GetUninitializedObject(typeof(SnmpPollJobManager));
                var fields = new Dictionary<string, object>
                {
                    { "jobSchedulerFactory", container.GetService<IJobSchedulerFactory>() }, { "engineHelper", engine },
                    { "snmpJobsDal", new NetFlowSnmpJobsDAL() }, { "storedJobsLock", new object() },
                    { "storedJobs", new Dictionary<Guid, SnmpJobEntry> { { ours, new SnmpJobEntry(ours, 3, 1, 2) }, { other, new SnmpJobEntry(other, 4, 2, 2) } } }
                };
                foreach (var field in fields)
                    typeof(SnmpPollJobManager).GetField(field.Key, Private).SetValue(manager, field.Value);

                if (manager.CheckConnectionWithJobScheduler())
                    manager.RemoveAllPollJobs();
            }
        }

        [ServiceContract(Name = "JobScheduler", Namespace = "http://schemas.valtemex.com/2007/10/jobengine")]
        public interface IPlayedScheduler
        {
            [OperationContract]
            void RemoveJob(Guid jobId);

            [OperationContract]
            string GetPublicKey();
        }

        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        private sealed class PlayedScheduler : IPlayedScheduler
        {
            public readonly List<string> Calls = new List<string>();

            public void RemoveJob(Guid jobId)
            {
                Calls.Add("RemoveJob " + jobId);
            }

            public string GetPublicKey()
            {
                Calls.Add("GetPublicKey");
                using (var key = RSA.Create())
                    return key.ToXmlString(false);
            }
        }
    }
}
