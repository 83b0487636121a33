/*
 * Models one instance of a policy map in a parsed CBQoS tree. It points at its policy map
 * definition, holds a list of class map instances, and can link back to the class map instance
 * that contains it. Adding a class map instance also sets that instance's parent to this object,
 * so the two links stay in step.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.NetFlow.CBQoS.Parser
{
    internal class PolicyMapInstanceInfo : QosObject
    {
        private readonly List<ClassMapInstanceInfo> classMapInstances;

        public IEnumerable<ClassMapInstanceInfo> ClassMapInstances { get { return classMapInstances; } }

        public PolicyMapInfo PolicyMap {get; private set; }

        /// <summary>
        /// The config index is taken from the referenced policy map definition, not stored on the
        /// instance.
        /// </summary>
        public override uint ConfigIndex
        {
            get { return PolicyMap.ConfigIndex; }
        }

        public override uint ParentObjectsIndex
        {
            get
            {
                // With no parent class map set, 0 is returned in place of a parent objects index.
                if (ParentClassMap == null)
                {
                    return 0;
                }
                return ParentClassMap.ObjectsIndex;
            }
        }

        public ClassMapInstanceInfo ParentClassMap { get; set; }


        public PolicyMapInstanceInfo(PolicyRoot policyRoot, uint objectsIndex, PolicyMapInfo policyMap) : base(policyRoot, objectsIndex)
        {
            if (policyMap == null)
            {
                throw new ArgumentNullException("policyMap");
            }
            
            PolicyMap = policyMap;
            classMapInstances = new List<ClassMapInstanceInfo>();
        }


        /// <summary>
        /// Duplicates are not checked, so adding the same instance twice lists it twice.
        /// </summary>
        public void AddClassMapInstance(ClassMapInstanceInfo classMap)
        {
            classMapInstances.Add(classMap);
            classMap.ParentPolicyMapInstance = this;
        }

        public void AddClassMapInstances(IEnumerable<ClassMapInstanceInfo> classMaps)
        {
            foreach (ClassMapInstanceInfo classMap in classMaps)
            {
                AddClassMapInstance(classMap);
            }
        }
    }
}
