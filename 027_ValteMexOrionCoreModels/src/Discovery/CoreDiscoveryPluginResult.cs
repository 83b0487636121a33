using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Orion.Core.Models.DiscoveredObjects;

namespace ValteMex.Orion.Core.Models.Discovery
{
    /// <summary>
    /// Contains results of core discovery plugin.
    /// </summary>
    [DataContract(Name = "CoreDiscoveryPluginResult", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    [Serializable]
    public class CoreDiscoveryPluginResult : DiscoveryPluginResultBase
    {
        /// <summary>
        /// Keys that both count dictionaries passed to CheckLicensingStatusForImport must contain.
        /// </summary>
        private const string NodesElementName = "Nodes";
        private const string VolumesElementName = "Volumes";

        /// <summary>
        /// Gets/sets discovered nodes.
        /// </summary>
        [DataMember]
        public List<DiscoveredNode> DiscoveredNodes { get; set; }

        /// <summary>
        /// Gets/sets discovered volumes.
        /// </summary>
        [DataMember]
        public List<DiscoveredVolume> DiscoveredVolumes { get; set; }

        /// <summary>
        /// Gets/sets discovered pollers.
        /// </summary>
        [DataMember]
        public List<DiscoveredPoller> DiscoveredPollers { get; set; }

        /// <summary>
        /// Creates instance of CoreDiscoveryPluginResult with empty lists of things.
        /// </summary>
        public CoreDiscoveryPluginResult()
        {
            DiscoveredNodes = new List<DiscoveredNode>();
            DiscoveredVolumes = new List<DiscoveredVolume>();
            DiscoveredPollers = new List<DiscoveredPoller>();
        }

        /// <summary>
        /// Constructs a new instance of the CoreDiscoveryPluginResult that is copy of the source.
        /// </summary>
        /// <param name="source">Source plugin result from which should be this plugin result deep copied.</param>
        public CoreDiscoveryPluginResult(CoreDiscoveryPluginResult source) : base(source)
        {
            DiscoveredNodes = new List<DiscoveredNode>();
            DiscoveredVolumes = new List<DiscoveredVolume>();
            DiscoveredPollers = new List<DiscoveredPoller>();
            // Each item is copied through its copy constructor so filtering the copy cannot change
            // this result's lists.
            source.DiscoveredNodes.ForEach(n => DiscoveredNodes.Add(new DiscoveredNode(n)));
            source.DiscoveredVolumes.ForEach(v => DiscoveredVolumes.Add(new DiscoveredVolume(v)));
            source.DiscoveredPollers.ForEach(p => DiscoveredPollers.Add(new DiscoveredPoller(p)));
        }

        /// <summary>
        /// Gets collection of discovered objects from all known object type groupings.
        /// </summary>
        /// <returns>List of all discovered items.</returns>
        public override IEnumerable<IDiscoveredObject> GetDiscoveredObjects()
        {
            List<IDiscoveredObject> result = new List<IDiscoveredObject>();
            DiscoveredNodes.ForEach(n => result.Add(n));
            DiscoveredVolumes.ForEach(v => result.Add(v));
            DiscoveredPollers.ForEach(p => result.Add(p));

            // Synthetic CPU, Layer 2 and Layer 3 entries are created per node from its pollers;
            // they are not stored, so each call returns new instances.
            foreach (var n in DiscoveredNodes)
            {
                // A substring test, so any poller type containing "Cpu" counts, while the topology
                // checks need an exact match.
                if (DiscoveredPollers.Any(p => p.PollerType.Contains("Cpu") &&
                                               p.NetObjectID == n.NodeID))
                {
                    result.Add(new DiscoveredCpuAndMemory { ParentNodeId = n.NodeID });
                }
                
                if (DiscoveredPollers.Any(p => p.PollerType.Equals("N.Topology.Snmp.Layer2") &&
                                               p.NetObjectID == n.NodeID))
                {
                    result.Add(new DiscoveredLayer2 { ParentNodeId = n.NodeID });
                }

                if (DiscoveredPollers.Any(p => p.PollerType.Equals("N.Topology.Snmp.Layer3") &&
                                               p.NetObjectID == n.NodeID))
                {
                    result.Add(new DiscoveredLayer3 { ParentNodeId = n.NodeID });
                }
            }

            return result;
        }

        /// <summary>
        /// Checks licensing information for purposes of discovery results import and returns true if import is allowed.
        /// </summary>
        /// <param name="elementCounts">Actual counts of provided elements (used to avoid recount).</param>
        /// <param name="elementMaxCounts">Maximum element counts allowed by licensing.</param>
        /// <param name="elementInfos">Out-parameter with more information about license violation.</param>
        /// <returns>True if import is allowed (all validation didn't indicate any license violation).</returns>
        public override bool CheckLicensingStatusForImport(Dictionary<string, int> elementCounts,
                                                          Dictionary<string, int> elementMaxCounts,
                                                          out List<ElementLicenseInfo> elementInfos)
        {
            if (elementCounts == null) { throw new ArgumentNullException("elementCounts"); }
            if (!elementCounts.ContainsKey(NodesElementName)) { throw new InvalidOperationException("Unable to find actual count of managed nodes"); }
            if (!elementCounts.ContainsKey(VolumesElementName)) { throw new InvalidOperationException("Unable to find actual count of managed volumes"); }
            // elementMaxCounts is not null-checked; a null dictionary fails here with
            // NullReferenceException.
            if (!elementMaxCounts.ContainsKey(NodesElementName)) { throw new InvalidOperationException("Unable to get maximal nodes count"); }
            if (!elementMaxCounts.ContainsKey(VolumesElementName)) { throw new InvalidOperationException("Unable to get maximal volumes count"); }
            int maxNodesCount = elementMaxCounts[NodesElementName];
            int maxVolumesCount = elementMaxCounts[VolumesElementName];
            elementInfos = new List<ElementLicenseInfo>();
            // Totals are existing counts plus selected discovered items; for example 95 managed
            // nodes plus 10 selected is 105, which exceeds a limit of 100.
            int nodesCount = elementCounts[NodesElementName] + DiscoveredNodes.Where(n => n.IsSelected).Count();
            int volumesCount = elementCounts[VolumesElementName] + DiscoveredVolumes.Where(v => v.IsSelected).Count();
            if (nodesCount > maxNodesCount)
            {
                elementInfos.Add(new ElementLicenseInfo("nodes", elementCounts[NodesElementName], nodesCount, maxNodesCount));
            }
            if (volumesCount > maxVolumesCount)
            {
                elementInfos.Add(new ElementLicenseInfo("volumes", elementCounts[VolumesElementName], volumesCount, maxVolumesCount));
            }
            // Import is allowed only when neither nodes nor volumes go over their limits; an exact
            // match to the limit passes.
            return elementInfos.Count == 0;
        }

        /// <summary>
        /// Creates a new instance of discovery plugin result that is filtered/adjusted according to user preference
        /// (e.g. user selected only some discovered devices, etc.)
        /// </summary>
        /// <returns>Filtered/adjusted discovery plugin result.</returns>
        public override DiscoveryPluginResultBase GetFilteredPluginResult()
        {
            CoreDiscoveryPluginResult result = new CoreDiscoveryPluginResult(this);
            result.DiscoveredNodes.RemoveAll(n => !n.IsSelected);
            // ToDictionary throws if two selected nodes share a NodeID.
            Dictionary<int, DiscoveredNode> validNodes = result.DiscoveredNodes.ToDictionary(item => item.NodeID);
            // Volumes are kept only if selected and their node survived the node filter.
            result.DiscoveredVolumes.RemoveAll(v => !v.IsSelected || !validNodes.ContainsKey(v.DiscoveredNodeID));
            // Only node-level pollers, NetObjectType "N", are filtered by node; pollers of other
            // object types are all kept.
            result.DiscoveredPollers.RemoveAll(p => p.NetObjectType == "N" && !validNodes.ContainsKey(p.NetObjectID));
            return result;
        }

        /// <summary>
        /// Gets plugin results that must be applied prior to this plugin result.
        /// </summary>
        /// <param name="pluginResults">Collection of available plugin results.</param>
        /// <returns>Collection of plugin results needed to process this plugin result.</returns>
        public override IEnumerable<DiscoveryPluginResultBase> GetPrerequisites(IEnumerable<DiscoveryPluginResultBase> pluginResults)
        {
            // no prerequisites for this plugin result.
            return Enumerable.Empty<DiscoveryPluginResultBase>();
        }
    }
}
