using System.Linq;
using ValteMex.Orion.NetFlow.CBQoS.Parser;
using System.Collections.Generic;

namespace ValteMex.Orion.NetFlow.CBQoS.Parser
{
    /// <summary>
    /// Snapshot of the parsed class maps, policy maps and policy roots, plus a flattened list of
    /// every QoS object reachable from the roots.
    /// </summary>
    internal class QosConfiguration
    {
        public QosConfiguration(IEnumerable<ClassMapInfo> classMaps, IEnumerable<PolicyMapInfo> policyMaps, IEnumerable<PolicyRoot> policyRoots)
        {
            if (classMaps == null)
                throw new System.ArgumentNullException("classMaps");
			
			if (policyMaps == null)
                throw new System.ArgumentNullException("policyMaps");

			if (policyRoots == null)
                throw new System.ArgumentNullException("policyRoots");

            ClassMaps = classMaps;
            PolicyMaps = policyMaps;
            PolicyRoots = policyRoots;

            // Each root contributes its root policy first, then its nested policies, each followed
            // by its class map instances, so the sequence runs policy, its class maps, next policy, and so on.
            QosObjects = policyRoots
                            .SelectMany(root => root.AllPolicies)
                            .SelectMany(policyInstance => new QosObject[] { policyInstance }.Concat(policyInstance.ClassMapInstances))
                            .ToArray();
        }

        public IEnumerable<ClassMapInfo> ClassMaps { get; internal set; }
        public IEnumerable<PolicyMapInfo> PolicyMaps { get; internal set; }
        public IEnumerable<PolicyRoot> PolicyRoots{ get; internal set; }

        public IEnumerable<QosObject> QosObjects { get; private set; }
    }
}
