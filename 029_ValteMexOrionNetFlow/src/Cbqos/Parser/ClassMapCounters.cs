namespace ValteMex.Orion.NetFlow.CBQoS.Parser
{
    /// <summary>
    /// The byte counters of a class map instance: before the policy, after it, and dropped.
    /// </summary>
    internal class ClassMapCounters
    {
        public ClassMapCounters(ClassMapInstanceInfo classMapInfo, ulong prePolicyByte, ulong postPolicyByte, ulong dropByte)
        {
            ClassMapInfo = classMapInfo;
            PrePolicyByte = prePolicyByte;
            PostPolicyByte = postPolicyByte;
            DropByte = dropByte;
        }

        public ClassMapInstanceInfo ClassMapInfo { get; private set; }
        public ulong PrePolicyByte { get; private set; }
        public ulong PostPolicyByte { get; private set; }
        public ulong DropByte { get; private set; }
    }
}
