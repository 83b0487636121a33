/*
 * Represents one volume found on a discovered node, holding its node ID, index, type and
 * description under short data member names. IsChildOf links the volume to its node by ID.
 * DisplayName shows the description, and Icon builds an image path from the type.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Common.Snmp;
using ValteMex.Orion.Core.Models.Interfaces;
using System.Linq;

namespace ValteMex.Orion.Core.Models.DiscoveredObjects
{
	[System.Serializable]
	[System.Runtime.Serialization.DataContractAttribute(Name = "DV", Namespace = "http://schemas.example/2008/Orion")]
	public class DiscoveredVolume : DiscoveredObjectBase, IDiscoveredObjectWithIcon
	{
		[System.Runtime.Serialization.DataMemberAttribute(Name = "NID")]
		public Int32 DiscoveredNodeID { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute(Name = "I")]
		public Int32 VolumeIndex { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute(Name = "T")]
		public VolumeType VolumeType { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute(Name = "D")]
		public string VolumeDescription { get; set; }

		/// <summary>
		/// Constructor
		/// </summary>
		public DiscoveredVolume()
		{
			this.DiscoveredNodeID = 0;
			this.VolumeIndex = 0;
			this.VolumeType = default(VolumeType);
			this.VolumeDescription = String.Empty;
            // New volumes start selected, whereas the copy constructor carries over the source's
            // selection instead.
            this.IsSelected = true;
		}
		
		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="volume">Volume instance to copy data from</param>
		public DiscoveredVolume(DiscoveredVolume volume)
			: base(volume)
		{
			DiscoveredNodeID = volume.DiscoveredNodeID;
			VolumeIndex = volume.VolumeIndex;
			VolumeType = volume.VolumeType;
			VolumeDescription = volume.VolumeDescription;
			IsSelected = volume.IsSelected;
		}

		/// <summary>
		/// A null or non-node parent fails the as cast and returns false. Otherwise the node's
		/// NodeID must equal DiscoveredNodeID.
		/// </summary>
		public override bool IsChildOf(IDiscoveredObject parent)
		{
			var parentNode = parent as DiscoveredNode;
			if (parentNode == null) return false;

			return parentNode.NodeID == DiscoveredNodeID;
		}

		public override bool IsRootObject
		{
			get { return false; }
		}

		public override bool IsListedAsResource
		{
			get { return true; }
		}

		public override string DisplayName
		{
			get { return VolumeDescription; }
		}

		public string Icon
		{
			// The enum is formatted by name, so a defined VolumeType member becomes the file name.
			// An undefined numeric value formats as its digits.
			get { return String.Format("/NetPerfmon/images/Volumes/{0}.gif", this.VolumeType); }
		}
	}
}
