namespace ValteMex.Orion.NetFlow.CBQoS.Parser
{
    /// <summary>
    /// An object of a CBQoS policy tree (cbQosObjectsTable): a policy map or class map instance, known by
    /// its policy index and objects index.
    /// </summary>
    internal abstract class QosObject
    {
        protected QosObject(PolicyRoot policyRoot, uint objectsIndex)
        {
            PolicyRoot = policyRoot;
            ObjectsIndex = objectsIndex;
        }

        /// <summary>The tree the object belongs to.</summary>
        public PolicyRoot PolicyRoot { get; private set; }

        public uint ObjectsIndex { get; private set; }

        /// <summary>The policy index of the object's tree.</summary>
        public uint PolicyIndex
        {
            get { return PolicyRoot.PolicyIndex; }
        }

        /// <summary>The index of the object's definition (policy map or class map configuration).</summary>
        public abstract uint ConfigIndex { get; }

        /// <summary>The objects index of the parent object, 0 for a top-level one.</summary>
        public abstract uint ParentObjectsIndex { get; }
    }
}
