/*
 * Serves as the top of a parsed policy tree for one policy index, interface index and traffic
 * direction. It answers the parent interface by returning itself as root and reporting objects
 * index zero. AttachPolicyMapInstance sets the single root and also records it in the flat
 * AllPolicies list. AddNestedPolicyMapInstance only appends, so the root comes first in the list
 * only if it is attached before any nested instance.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.NetFlow.CBQoS.Parser {
    internal class PolicyRoot : IPolicyMapInstanceParent {
        private readonly List<PolicyMapInstanceInfo> allPolicies;

        public PolicyRoot(uint policyIndex, int interfaceIndex, QosTrafficDirection direction) {
            PolicyIndex = policyIndex;
            InterfaceIndex = interfaceIndex;
            Direction = direction;

            allPolicies = new List<PolicyMapInstanceInfo>();
        }

        public uint PolicyIndex { get; private set; }
        public int InterfaceIndex { get; private set; }
        public QosTrafficDirection Direction { get; private set; }

        public PolicyMapInstanceInfo RootPolicy { get; private set; }

        public uint ObjectsIndex { get { return 0; } }

        public PolicyRoot GetPolicyRoot() {
            return this;
        }

        public IEnumerable<PolicyMapInstanceInfo> AllPolicies {
            get { return allPolicies; }
        }

        public void AttachPolicyMapInstance(PolicyMapInstanceInfo policyMapInstance) {
            if (policyMapInstance == null) {
                throw new ArgumentNullException("policyMapInstance");
            }
            // A second attach throws, so RootPolicy is set once and never replaced.
            if (RootPolicy != null) {
                throw new InvalidOperationException("root policy is already attached");
            }

            RootPolicy = policyMapInstance;
            allPolicies.Add(policyMapInstance);
        }

        public void AddNestedPolicyMapInstance(PolicyMapInstanceInfo policyMapInstance) {
            if (policyMapInstance == null) {
                throw new ArgumentNullException("policyMapInstance");
            }

            // Duplicates are not checked; adding the same instance twice lists it twice.
            allPolicies.Add(policyMapInstance);
        }

        /// <summary>
        /// Hashes only PolicyIndex; in an unchecked context, values above int.MaxValue wrap
        /// negative, e.g. 4294967295 gives -1.
        /// </summary>
        public override int GetHashCode() {
            return (int) PolicyIndex;
        }
    }
}
