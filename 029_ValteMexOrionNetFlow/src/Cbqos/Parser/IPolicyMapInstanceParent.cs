using System;

namespace ValteMex.Orion.NetFlow.CBQoS.Parser
{
    /// <summary>
    /// Which structure can have a PolicyMapInstance attached
    /// </summary>
    internal interface IPolicyMapInstanceParent
    {
        /// <summary>
        /// Object Index (aka instanceIndex)
        /// </summary>
        uint ObjectsIndex { get; }
        /// <summary>
        /// Returns the root of this tree
        /// </summary>
        PolicyRoot GetPolicyRoot();
        /// <summary>
        /// Attaches a policy map instance
        /// </summary>
        /// <param name="policyMapInstance">The policy map instance</param>
        void AttachPolicyMapInstance(PolicyMapInstanceInfo policyMapInstance);
    }
}
