/*
 * Base for nodes in a discovered-object tree, holding selection state, a parent link and an
 * optional child list; subclasses supply the root, resource and parentage rules and the display
 * name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;
using ValteMex.Orion.Core.Models.Interfaces;


namespace ValteMex.Orion.Core.Models.DiscoveredObjects
{

    /// <summary>
    /// Base implementation of IDiscoveredObject with common properties and behavior
    /// </summary>
    [Serializable]
    [DataContract(Name = "DOB", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public abstract class DiscoveredObjectBase : IDiscoveredObject
    {
        #region Constructors and Initializers
        public DiscoveredObjectBase()
        {
            this.IsSelected = true;
            this.Parent = null;
            this.Children = null;
        }

        /// <summary>
        /// Makes a shallow copy: Parent and the child objects are shared with the source, but
        /// Children gets a new list, so adding or removing entries on the copy leaves the source's
        /// list unchanged.
        /// </summary>
        public DiscoveredObjectBase(DiscoveredObjectBase discoveredObject)
        {
            this.IsSelected = discoveredObject.IsSelected;
            this.Parent = discoveredObject.Parent;

            if (discoveredObject.Children != null)
            {
                this.Children = discoveredObject.Children.ToList();
            }
        }

        /// <summary>
        /// Creates the list only when it is missing, so repeated calls keep existing children;
        /// because the setter is private, this is how outside code obtains a list.
        /// </summary>
        public void InitChildren()
        {
            if (this.Children == null)
            {
                this.Children = new List<IDiscoveredObject>();
            }
        }

        #endregion

        #region Properties

        [DataMember(EmitDefaultValue = false)]   
        public List<IDiscoveredObject> Children { get; private set; }

        [DataMember(EmitDefaultValue = false)]
        public IDiscoveredObject Parent { get; set; }

        /// <summary>
        /// A false value is not written to the output, and a missing "IS" value reads back as
        /// false.
        /// </summary>
        [DataMember(EmitDefaultValue = false,Name="IS")]
        public bool IsSelected { get; set; }

        #endregion
        #region IDiscoveredObject Members

        public abstract bool IsRootObject { get; }

        public abstract bool IsListedAsResource { get; }

        public abstract bool IsChildOf(IDiscoveredObject parent);


        #endregion

        public abstract string DisplayName { get; }
    }

}
