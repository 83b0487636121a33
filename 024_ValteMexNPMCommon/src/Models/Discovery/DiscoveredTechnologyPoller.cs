/*
 * Wraps a node-level discovered poller so it is listed under its node, named by its poller type.
 * It can also become an enabled poller assignment.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.NPM.Common.Models.Discovery
{
    /// <summary>
    /// A node-level poller of an NPM technology (wireless, EnergyWise, Fibre Channel), shown under its node.
    /// </summary>
    [Serializable]
    [DataContract(Name = "DTP", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class DiscoveredTechnologyPoller : DiscoveredPoller
    {
        public DiscoveredTechnologyPoller()
        {
        }

        /// <summary>
        /// GetDiscoveredObjects uses this copy constructor to replace plain pollers in the result's
        /// list with this type, leaving items that are already wrapped alone.
        /// </summary>
        public DiscoveredTechnologyPoller(DiscoveredPoller poller) : base(poller)
        {
        }

        public override bool IsListedAsResource
        {
            get { return true; }
        }

        public override bool IsChildOf(IDiscoveredObject parent)
        {
            // The poller's NetObjectID is taken as the node ID. A parent that is not a
            // DiscoveredNode never matches.
            return parent is DiscoveredNode && ((DiscoveredNode)parent).NodeID == NetObjectID;
        }

        public override string DisplayName
        {
            get { return PollerType; }
        }

        /// <summary>
        /// Each read builds a new, always enabled assignment from the poller's current type and
        /// object.
        /// </summary>
        public PollerAssignment ToPollerAssignment
        {
            get { return new PollerAssignment { PollerType = PollerType, NetObjectType = NetObjectType, NetObjectID = NetObjectID, Enabled = true }; }
        }
    }
}
