/*
 * Registers the orion.nta distribution policy, with a legacy-engine rule added, with the job
 * scheduler. It adds the policy when the scheduler has no policy of that name, or replaces it when
 * it does.
 */
using System.ServiceModel;
using ValteMex.JobEngine;
using ValteMex.Logging;

namespace ValteMex.Orion.NetFlow.JobEngineSupport
{
    internal static class JobEngineConfiguration
    {
        private static readonly Log log = new Log();
        public const string NtaJobNamespace = "orion.nta";

        public static void ConfigureJobEngine()
        {
            string policyName = "OrionNtaPolicy";
            DistributionPolicySpecBuilder distributionPolicy = new DistributionPolicySpecBuilder(policyName, NtaJobNamespace);
            distributionPolicy.AddLegacyEngineRule();

            // The using block disposes the proxy once the policy call returns.
            using (IJobSchedulerProxy jobSchedulerProxy = ServiceLocator.GetService<IJobSchedulerFactory>().CreateProxy())
            {
                if (jobSchedulerProxy.PolicyExists(policyName))
                    jobSchedulerProxy.UpdatePolicy(distributionPolicy.RootElement);
                else
                    jobSchedulerProxy.AddPolicy(distributionPolicy.RootElement);
            }
        }
    }
}
