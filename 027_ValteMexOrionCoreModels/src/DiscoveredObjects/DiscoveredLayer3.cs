using System;
using ValteMex.Orion.Core.Models.Interfaces;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.DiscoveredObjects
{
    /// <summary>
    /// Represents container for discovered Layer 3 data.
    /// </summary>
    [DataContract(Name = "L3", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    [Serializable]
    public class DiscoveredLayer3 : DiscoveredObjectBase, IDiscoveredObjectWithIcon, IDiscoveredObjectTreeOrder
    {
        /// <summary>
        /// Gets or sets Node Id to which this object belongs.
        /// </summary>
        [DataMember(Name = "PID")]
        public int ParentNodeId { get; set; }

        /// <summary>
        /// Gets a value indicating whether this object is root.
        /// </summary>
        public override bool IsRootObject
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether this object is listed as resource.
        /// </summary>
        public override bool IsListedAsResource
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Indicates whether this object is child-of parent object.
        /// </summary>
        /// <param name="parent">Discovered object we are checking for child-to-parent relation.</param>
        /// <returns>True if is child-of given parent object.</returns>
        public override bool IsChildOf(IDiscoveredObject parent)
        {
            // Only a DiscoveredNode whose NodeID equals ParentNodeId is a parent, so an unset
            // ParentNodeId of 0 matches only a node with id 0.
            return parent is DiscoveredNode && ((DiscoveredNode)parent).NodeID == ParentNodeId;
        }

        /// <summary>
        /// Gets a string representing the local diplay name of the discovered object.
        /// </summary>
        public override string DisplayName
        {
            get { return "Topology: Layer 3"; }
        }

        public string Icon
        {
            get { return "/Orion/images/TopologyItems/icon_indirect.png"; }
        }

        /// <summary>
        /// Fixed tree ordering weight shared by all Layer 3 entries.
        /// </summary>
        public int DisplayOrder
        {
            get { return 100; }
        }
    }
}
