/*
 * Describes a discovered CPU and memory resource that sits under a discovered node. It supplies a
 * fixed display name, icon path and tree order for listing it.
 */
using System;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Models.DiscoveredObjects
{
	[Serializable]
	[System.Runtime.Serialization.DataContractAttribute(Name = "DCM", Namespace = "http://schemas.example/2008/Orion")]
	public class DiscoveredCpuAndMemory : DiscoveredObjectBase, IDiscoveredObjectWithIcon, IDiscoveredObjectTreeOrder
	{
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

		/// <summary>
		/// Matches only a DiscoveredNode whose NodeID equals ParentNodeId. A null parent or any
		/// other parent type fails the is test and yields false.
		/// </summary>
		public override bool IsChildOf(IDiscoveredObject parent)
		{
            return parent is DiscoveredNode && (parent as DiscoveredNode).NodeID == ParentNodeId;
		}

		public override string DisplayName
		{
			get { return "CPU & Memory"; }
		}

		public string Icon
		{
			get { return "/NetPerfmon/images/Volumes/RAM.gif"; }
		}

		#region IDiscoveredObjectTreeOrder Members
		public int DisplayOrder
		{
			get { return 100; }
		}
		#endregion
	}
}
