using System;
using ValteMex.Orion.NetFlow.CBQoS.Parser;

namespace ValteMex.Orion.NetFlow.CBQoS.Model {
    internal class PolicyMap : IEquatable<PolicyMap> {
        /// <summary>
        /// Unique ID for a newly created policy, we determine unique properties in db, when we are save all again.
        /// </summary>
        public int? Id { get; set; }

        public int NodeId { get; private set; }

        public PolicyMapInfo PolicyMapInfo { get; internal set; }

        /// <summary>
        /// New policies start with a null Id until one is assigned.
        /// </summary>
        public PolicyMap(int nodeId, PolicyMapInfo policyMap) : this(null, nodeId, policyMap) {
        }


        public PolicyMap(int? id, int nodeId, PolicyMapInfo policyMap) {
            Id = id;
            NodeId = nodeId;
            PolicyMapInfo = policyMap;
        }

        public bool Equals(PolicyMap other) {
            // Ids compare as nullable values, so two maps with null Id, the same node and equal
            // PolicyMapInfo are equal.
            return other != null && other.Id.Equals(Id) && other.NodeId == NodeId && other.PolicyMapInfo.Equals(PolicyMapInfo);
        }
    }
}
