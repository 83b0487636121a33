/*
 * A discovery preview plugin that summarizes which kinds of volume were selected on one node. It
 * takes the core plugin result, keeps the selected volumes whose discovered node id matches,
 * groups them by volume type and joins one description per type. Name returns a localized resource
 * string.
 */
using System.Collections.Generic;
using System.Linq;

using ValteMex.Common.Snmp;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Strings;
using ValteMex.Orion.Web.Discovery;
using Resources = ValteMex.Orion.Core.Strings.Resources;

namespace ValteMex.Orion.Web.Discovery.Results
{
	public class DiscoveryPreviewResultsVolumePlugin : IDiscoveryPreviewResultsPlugin
	{
        #region IDiscoveryPreviewResultsPlugin Members

        public string Name
		{
			 get 
			 { 
				 return Resources.DiscoveryWizardResultsStep_2; 
			 }
		}

		/// <summary>
		/// Returns the descriptions of the selected volumes of a node, grouped by volume type
		/// </summary>
		public string DiscoveredObjectNames(DiscoveryResultBase discoveryPluginResult, int nodeId)
		{
            var corePluginResult = discoveryPluginResult.GetPluginResultOfType<CoreDiscoveryPluginResult>();

		    var volumeNames = new List<string>();

		    var volumes = corePluginResult.DiscoveredVolumes.Where(v => v.IsSelected && v.DiscoveredNodeID == nodeId);

		    // Groups appear in order of first occurrence. For example, two volumes of one type and
		    // one of another give "DescA (2), DescB"; no matching volumes give an empty string.
		    foreach (var volumeType in volumes.GroupBy(v => v.VolumeType))
		    {
                var count = volumeType.Count();
                if (count > 1)
                {
                    volumeNames.Add(string.Format("{0} ({1})", VolumeTypeHelper.GetVolumeTypeDescription(volumeType.First().VolumeType), count));
                }
                else
                {
                    volumeNames.Add(VolumeTypeHelper.GetVolumeTypeDescription(volumeType.First().VolumeType));
                }
		    }

		    return string.Join(", ", volumeNames.ToArray());		    
		}

		#endregion
	}
}
