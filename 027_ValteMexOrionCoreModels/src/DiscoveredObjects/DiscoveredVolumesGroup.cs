/*
 * Groups discovered volumes under a discovered node, passing a caller-supplied display name to the
 * base group. It adds a fixed icon and a tree order of 200, compared with 100 for the CPU and
 * memory and layer 2 objects.
 */
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Models.DiscoveredObjects
{
	[System.Serializable]
	[System.Runtime.Serialization.DataContractAttribute(Name = "DiscoveredVolumesGroup", Namespace = "http://schemas.example/2008/Orion")]
	public class DiscoveredVolumesGroup : DiscoveredObjectGroup<DiscoveredVolume, DiscoveredNode>, IDiscoveredObjectWithIcon, IDiscoveredObjectTreeOrder
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="displayName">Group display name</param>
		public DiscoveredVolumesGroup(string displayName)
			: base(displayName)
		{ }

		/// <summary>
		/// Gets icon for discovered Volumes group
		/// </summary>
		public override string Icon
		{
			get { return "/NetPerfmon/images/Volumes/Other.gif"; }
		}

		#region IDiscoveredObjectTreeOrder Members

		public int DisplayOrder
		{
			get { return 200; }
		}

		#endregion
	}
}
