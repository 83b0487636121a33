/*
 * Holds one interface from a discovery result as a data contract. The node link is
 * DiscoveredNodeID, and Pollers lists the poller types it gets on import. NPMDiscoveryPluginResult
 * lists each interface with an availability item. It adds a statistics item only when a poller
 * type starts with "I.Statistics". The interface can be tagged "active" for selection filters.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Orion.Core.Models.OldDiscoveryModels;

namespace ValteMex.NPM.Common.Models.Discovery
{
    /// <summary>
    /// An interface found on a discovered node (by its discovery ID), with the poller types that fit it.
    /// </summary>
    [Serializable]
    [DataContract(Name = "DI", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class DiscoveredInterface : DiscoveredObjectBase, IDisoveredObjectSelectionTag
    {
        /// <summary>NetObjectType of interfaces.</summary>
        public const string netObjectType = "I";

        /// <summary>Selection tag of interfaces that are up (ifOperStatus 1).</summary>
        public const string ActiveTag = "active";

        /// <summary>
        /// The strings start empty and Pollers starts as an empty list, so an instance built here
        /// gives no null to callers such as the Pollers.Any check in GetDiscoveredObjects.
        /// </summary>
        public DiscoveredInterface()
        {
            InterfaceName = string.Empty;
            IfName = string.Empty;
            InterfaceAlias = string.Empty;
            InterfaceTypeName = string.Empty;
            InterfaceTypeDescription = string.Empty;
            PhysicalAddress = string.Empty;
            Pollers = new List<string>();
            // Because this is true by default, a new interface's availability item starts with the
            // same selection as the interface.
            CollectAvailability = true;
        }

        [DataMember] public int DiscoveredNodeID { get; set; }
        [DataMember] public int DiscoveredInterfaceID { get; set; }
        [DataMember] public int InterfaceIndex { get; set; }
        [DataMember] public string InterfaceName { get; set; }
        [DataMember] public string IfName { get; set; }
        [DataMember] public string InterfaceAlias { get; set; }
        [DataMember] public int InterfaceType { get; set; }
        [DataMember] public int InterfaceSubType { get; set; }
        [DataMember] public string InterfaceTypeName { get; set; }
        [DataMember] public string InterfaceTypeDescription { get; set; }
        [DataMember] public string PhysicalAddress { get; set; }
        /// <summary>ifOperStatus (1 up, 2 down, ...).</summary>
        [DataMember] public int OperStatus { get; set; }
        /// <summary>ifAdminStatus (1 up, 2 down, 3 testing).</summary>
        [DataMember] public int AdminStatus { get; set; }
        [DataMember] public bool CollectAvailability { get; set; }
        /// <summary>Poller types to assign when the interface is imported.</summary>
        [DataMember] public List<string> Pollers { get; set; }

        /// <summary>
        /// An interface always sits under a node and is never a top-level item.
        /// </summary>
        public override bool IsRootObject
        {
            get { return false; }
        }

        public override bool IsListedAsResource
        {
            get { return true; }
        }

        /// <summary>
        /// A parent counts only if it is a DiscoveredNode whose NodeID equals DiscoveredNodeID. Any
        /// other parent type returns false.
        /// </summary>
        public override bool IsChildOf(IDiscoveredObject parent)
        {
            return parent is DiscoveredNode && ((DiscoveredNode)parent).NodeID == DiscoveredNodeID;
        }

        public override string DisplayName
        {
            get { return DiscoveryInterface.GetInterfaceCaption(InterfaceName, IfName, InterfaceAlias); }
        }

        /// <summary>
        /// The tag is "active" only when OperStatus is 1. For example, a down interface (2) or an
        /// unknown status (0) gets an empty string and is left out of the "active" filter.
        /// </summary>
        public string SelectionTag
        {
            get { return OperStatus == 1 ? ActiveTag : string.Empty; }
        }
    }
}
