/*
 * Holds a parsed policy map's config index, name and description, all fixed at construction.
 * Equality requires all three to match, while the hash code uses the index alone, so maps sharing
 * an index collide and are then told apart by name and description.
 */
using System;

namespace ValteMex.Orion.NetFlow.CBQoS.Parser
{
    class PolicyMapInfo : IEquatable<PolicyMapInfo>
    {
        public uint ConfigIndex { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }

        public PolicyMapInfo(uint configIndex, string name, string description)
        {
            ConfigIndex = configIndex;
            Name = name;
            Description = description;
        }

        public bool Equals(PolicyMapInfo other)
        {
            return other.ConfigIndex == ConfigIndex
                && other.Name == Name
                && other.Description == Description;
        }

        public override bool Equals(object other)
        {
            var otherPolicyMap = other as PolicyMapInfo;
            return otherPolicyMap != null && Equals(otherPolicyMap);
        }

        public override int GetHashCode()
        {
            // In the default unchecked context, indexes above int.MaxValue wrap: 4294967295
            // becomes -1.
            return (int) ConfigIndex;
        }
    }
}
