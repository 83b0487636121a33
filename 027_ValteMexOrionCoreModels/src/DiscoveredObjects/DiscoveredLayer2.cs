/*
 * Describes a discovered layer 2 topology resource that is listed under a discovered node. It
 * supplies a fixed display name, icon path and tree order.
 */
using System;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Models.DiscoveredObjects
{
	[Serializable]
	[System.Runtime.Serialization.DataContractAttribute(Name = "L2", Namespace = "http://schemas.example/2008/Orion")]
	public class DiscoveredLayer2 : DiscoveredObjectBase, IDiscoveredObjectWithIcon, IDiscoveredObjectTreeOrder
	{
		/// <summary>
		/// Serialized as PID and compared with DiscoveredNode.NodeID in IsChildOf. It must hold the
		/// parent node's ID for this object to attach to that node.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute(Name = "PID")]
		public int ParentNodeId { 
			get; set; 
		} // NodeID

		public override Boolean IsRootObject
		{
			get { return false; }
		}

		public override bool IsListedAsResource
		{
			get { return true; }
		}

		public override bool IsChildOf(IDiscoveredObject parent)
		{
            return parent is DiscoveredNode && (parent as DiscoveredNode).NodeID == ParentNodeId;
		}

		public override string DisplayName
		{
			get { return "Topology: Layer 2"; }
		}

		public string Icon
		{
			get { return "/Orion/images/TopologyItems/icon_direct.png"; }
		}

		#region IDiscoveredObjectTreeOrder Members
		public int DisplayOrder
		{
			get { return 100; }
		}
		#endregion
	}
}
