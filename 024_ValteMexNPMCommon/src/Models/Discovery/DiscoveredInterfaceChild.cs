/*
 * Base class for the items listed under one discovered interface. Each child copies the
 * interface's node ID, interface ID and selection when it is built. After that, it finds its
 * parent only by matching both IDs.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.NPM.Common.Models.Discovery
{
    /// <summary>
    /// Something shown under one discovered interface, linked to it by node and interface ID.
    /// </summary>
    [Serializable]
    [DataContract(Name = "DIC", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public abstract class DiscoveredInterfaceChild : DiscoveredObjectBase
    {
        /// <summary>
        /// The values are copied once. Later changes to the interface's IDs or selection do not
        /// reach a child that already exists.
        /// </summary>
        protected DiscoveredInterfaceChild(DiscoveredInterface parent)
        {
            DiscoveredNodeID = parent.DiscoveredNodeID;
            DiscoveredInterfaceID = parent.DiscoveredInterfaceID;
            IsSelected = parent.IsSelected;
        }

        [DataMember] public int DiscoveredNodeID { get; set; }
        [DataMember] public int DiscoveredInterfaceID { get; set; }

        public override bool IsRootObject
        {
            get { return false; }
        }

        public override bool IsListedAsResource
        {
            get { return true; }
        }

        /// <summary>
        /// Both IDs must match. Matching the interface ID alone could link the child to an
        /// interface with the same ID on another node.
        /// </summary>
        public override bool IsChildOf(IDiscoveredObject parent)
        {
            var discoveredInterface = parent as DiscoveredInterface;
            return discoveredInterface != null && discoveredInterface.DiscoveredNodeID == DiscoveredNodeID
                   && discoveredInterface.DiscoveredInterfaceID == DiscoveredInterfaceID;
        }
    }
}
