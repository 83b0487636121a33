/*
 * Abstract base for a class in a CBQoS policy, holding the policy id, name and object index, with
 * subclasses supplying the nested policies.
 */
using System;

namespace ValteMex.Netflow.Web.DAL.CBQoS {
    using System.Collections.Generic;
    public abstract class CBQoSClassBase:IEquatable<CBQoSClassBase> 
    {
        public CBQoSClassBase(int policyId, string name, uint cmObjectIndex) {
            PolicyId = policyId;
            CMObjectIndex = cmObjectIndex;
            Name = name;
        }

        public int PolicyId { get; private set; }

        public string Name { get; protected set; }

        public uint CMObjectIndex { get; private set; }

        public abstract IEnumerable<CBQoSPolicyBase> NestedPoliciesBase { get; }

        public abstract void AddNestedPolicy(CBQoSPolicyBase nestedPolicy);

        public override bool Equals(object obj) {
            if (!(obj is CBQoSClassBase)) {
                return base.Equals(obj);
            }
            return Equals(obj as CBQoSClassBase);
        }

        /// <summary>
        /// Equality looks only at PolicyId, so two classes under policy 5 with different Name or
        /// CMObjectIndex compare equal.
        /// </summary>
        public bool Equals(CBQoSClassBase other) {
            return PolicyId == other.PolicyId;
        }
    }
}
