/*
 * Defines a named group node in the discovered-object tree that sits under any object of type
 * ParentType and enumerates its children as ObjectType. Membership is decided by type alone:
 * IsChildOf accepts any ParentType instance, and IsMyGroupedObjectType lets callers test whether
 * an object belongs in the group. CopyGroup creates a new instance of the runtime subclass through
 * reflection, so every subclass needs a public constructor that takes a single string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Models.DiscoveredObjects
{
    [DataContract(Name = "DiscoveredObjectGroup", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    [Serializable]
    public class DiscoveredObjectGroup<ObjectType, ParentType> : DiscoveredObjectBase, IEnumerable<ObjectType>, IDiscoveredObjectGroup
                                                                                                where ObjectType : IDiscoveredObject
                                                                                                where ParentType : IDiscoveredObject
    {
        /// <summary>
        /// Set only in the constructor, which rejects null or empty values. It is serialized as a
        /// data member because DisplayName has no setter.
        /// </summary>
        [DataMember]
        string displayName;

        public override string DisplayName
        {
            get { return displayName; }
        }

        public DiscoveredObjectGroup(string displayName)
        {
            if (string.IsNullOrEmpty(displayName))
                throw new ArgumentException("display name can't be null or empty");
            this.displayName = displayName;
        }

        public IDiscoveredObjectGroup CopyGroup()
        {
            // GetType() returns the runtime subclass, so the lookup needs a public instance
            // constructor on that subclass taking exactly one string. Only the display name is
            // passed to it.
            ConstructorInfo ci = GetType().GetConstructor(new Type[] { typeof(string) });
            if (ci == null)
                throw new InvalidOperationException("Unable to construct group copy, missing constructor(string)");

            return (IDiscoveredObjectGroup)ci.Invoke(new object[] { displayName });
        }

        public override bool IsRootObject
        {
            get { return false; }
        }

        public override bool IsListedAsResource
        {
            get
            {
                return true;
            }
        }

        public override bool IsChildOf(IDiscoveredObject parent)
        {
            // Any instance of ParentType counts as a parent, not one specific object, so the group
            // is a child of every such parent.
            return parent is ParentType;
        }

        public bool IsMyGroupedObjectType(IDiscoveredObject discoveredObject)
        {
            return discoveredObject is ObjectType;
        }

        #region IEnumerable<ObjectType> Members

        /// <summary>
        /// Gets enumerator over specified object type discovered objects in this group.
        /// </summary>
        public IEnumerator<ObjectType> GetEnumerator()
        {
            // A null Children yields an empty sequence. Cast throws InvalidCastException during
            // enumeration, not here, if a child is not an ObjectType.
            if (Children == null)
                return Enumerable.Empty<ObjectType>().GetEnumerator();
            return Children.Cast<ObjectType>().GetEnumerator();
        }
        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            if (Children == null)
                return Enumerable.Empty<ObjectType>().GetEnumerator();
            return (Children.Cast<ObjectType>()).GetEnumerator();
        }
        #endregion

        /// <summary>
        /// Gets path to icon representing whole group.
        /// </summary>
        /// <returns>Path to icon representing whole group.</returns>
        public virtual string Icon
        {
            get { return String.Empty; }
        }
    }
}
