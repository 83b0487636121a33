/*
 * Abstract base for a CBQoS policy that holds its map id, name, direction and parent CM object
 * index, all fixed at construction, with equality defined over a subset of those values.
 */
using System;

namespace ValteMex.Netflow.Web.DAL.CBQoS
{
    public abstract class CBQoSPolicyBase : IEquatable<CBQoSPolicyBase>
    {
        public abstract System.Collections.Generic.IEnumerable<CBQoSClassBase> ClassesBase { get; }

        public CBQoSPolicyBase(int policyMapId, string name, CBQoSPolicyDirection direction, uint parentCMObjectIndex)
        {
            PolicyMapId = policyMapId;
            Name = name;
            Direction = direction;
            ParentCMObjectIndex = parentCMObjectIndex;
        }

        public int PolicyMapId { get; private set; }
        public string Name { get; private set; }
        public CBQoSPolicyDirection Direction { get; private set; }
        public uint ParentCMObjectIndex { get; private set; }


        public override bool Equals(object obj)
        {
            // Arguments that are not policies fall back to the inherited Object equality.
            if (!(obj is CBQoSPolicyBase))
                return base.Equals(obj);

            return Equals(obj as CBQoSPolicyBase);
        }

        public bool Equals(CBQoSPolicyBase other)
        {
            if (ReferenceEquals(other, null))
                return false;

            // Name is left out, so two policies with the same map id, parent index and direction
            // are equal even if their names differ.
            return (PolicyMapId == other.PolicyMapId) &&
                (ParentCMObjectIndex == other.ParentCMObjectIndex) &&
                (Direction == other.Direction);
        }
    }
}
