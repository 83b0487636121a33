#region Using Statements

using System.Collections.Generic;
using System.Linq;

using ValteMex.NPM.Common.Models.Discovery;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Common;
using System.Data.SqlClient;
using System.Data;

#endregion

namespace ValteMex.NPM.DiscoveryPlugin
{
    /// <summary>
    /// Drops discovered interfaces of nodes or interfaces that an earlier discovery run of the same
    /// profile marked as ignored.
    /// </summary>
    internal class IgnoreListFilterHelper
    {
        /// <summary>
        /// Defaults to loading ignore data from the database; the internal constructor lets another
        /// loader be supplied.
        /// </summary>
        public IgnoreListFilterHelper() : this(new IgnoreInfoLoader()){ }

        /// <summary>
        /// Constructor with the possibility to override the source of ignore lists
        /// </summary>
        /// <param name="infoLoader">Source of ignore lists</param>
        internal IgnoreListFilterHelper(IIgnoreInfoLoader infoLoader)
        {
            this.infoLoader = infoLoader;
        }

        /// <summary>
        /// Filters out interfaces and nodes from discovery results transfer object according to results of previous discovery
        /// </summary>
        /// <param name="input">Transfer object with results to be filtered</param>
        /// <returns>Transfer object with results managed by discovery</returns>
        public NPMDiscoveryPluginResult Filter(NPMDiscoveryPluginResult input)
        {
            // Works on a copy of the input; only its DiscoveredInterfaces list is replaced, so
            // other data in the result passes through unfiltered.
            NPMDiscoveryPluginResult dpr = new NPMDiscoveryPluginResult(input);

            // get node and its ignored state according to the last discovery result
            Dictionary<int, NodeIgnoreInfo> nodesIgnorance = GetNodeStatusesForProfile(input.ProfileId.Value);

            // filter out interfaces which were ignored before and are still collected -> we should not import them again
            List<DiscoveredInterface> remainingInterfaces = FilterInterfaces(dpr, nodesIgnorance);

            // Nodes with no interfaces left are not removed from the result, only their
            // interfaces.
            dpr.DiscoveredInterfaces = remainingInterfaces;

            return dpr;
        }

        /// <summary>
        /// Filters out interfaces that need not to be imported according to information from previous discovery.
        /// </summary>
        /// <param name="res">Transfer object with all data</param>
        /// <param name="nodeStatusInfo">Database data about node ignore state</param>
        /// <returns>List of interfaces that should be imported</returns>
        private List<DiscoveredInterface> FilterInterfaces(NPMDiscoveryPluginResult res, Dictionary<int, NodeIgnoreInfo> nodeStatusInfo)
        {
            // Decisions are made per discovered node, so all interfaces of one node follow the
            // same path: dropped whole, kept whole, or checked one by one.
            List<DiscoveredInterface> remainingInterfaces = new List<DiscoveredInterface>();

            // Interfaces are assigned according to Nodes. All interfaces belonging to the same node in discovery results must be processed in same way.

            var interfacesIgnorance = 
                infoLoader.GetInterfaceIgnoreInfoForProfile(res.ProfileId.Value)
                .GroupBy(item => item.DiscoveredNodeID)
                .ToDictionary(item => item.Key);

            // Remember that interface from discovery results has reference to id of discovered node, not to a real id of Orion Node.
            
            // For each discovered node
            var interfacesByNode = res.DiscoveredInterfaces.GroupBy(item => item.DiscoveredNodeID);

            // A node found and ignored matches no branch below, so none of its interfaces are
            // kept.
            foreach (IGrouping<int, DiscoveredInterface> ifaces in interfacesByNode)
            {
                int discoveredNodeID = ifaces.Key;

                // node was found in database
                if (nodeStatusInfo.TryGetValue(discoveredNodeID, out NodeIgnoreInfo ngi))
                {
                    // node is managed by NPM  
                    if (!ngi.IsIgnored)
                    {
                        // do we have interface ignore info for this node?
                        if (interfacesIgnorance.ContainsKey(discoveredNodeID))
                        {
                            // create lookup table for interfaces ignorance
                            var interfacesPerNode = interfacesIgnorance[discoveredNodeID]
                                .Select(item => item)
                                .ToDictionary(item => new KeyValuePair<int, int>(item.InterfaceIndex, item.InterfaceSubType));

                            // Interfaces are matched on the pair (InterfaceIndex,
                            // InterfaceSubType); ToDictionary above throws if the loader returns
                            // that pair twice for one node, which the grouped query prevents.
                            foreach (var i in ifaces)
                            {
                                // find interface ignore state according to ifindex
                                if (interfacesPerNode.TryGetValue(new KeyValuePair<int, int>(i.InterfaceIndex, i.InterfaceSubType), out InterfaceIgnoreInfo ii))
                                {
                                    // if the interface is managed -> add it to filtered results
                                    // (We want discover again already managed interfaces from managed node)
                                    if (!ii.IsIgnored)
                                        remainingInterfaces.Add(i);
                                }
                                else  // interface ignore state not found, add the interface
                                    remainingInterfaces.Add(i);
                            }
                        }
                        else
                            remainingInterfaces.AddRange(ifaces);   
                    }
                }
                else // node not found in database, add all interfaces!!!
                    remainingInterfaces.AddRange(ifaces);   
            }

            // Order follows the groups of the input, so interfaces of one node end up adjacent
            // even if they were interleaved before.
            return remainingInterfaces;
        }

        /// <summary>
        /// Gets the database state of discovery ignore settings for each node
        /// </summary>
        private Dictionary<int, NodeIgnoreInfo> GetNodeStatusesForProfile(int profileId)
        {
            // Keyed by NodeID; ToDictionary throws on a duplicate NodeID, which the GROUP BY in
            // the loader query rules out. FilterInterfaces looks these keys up by
            // DiscoveredNodeID, so both must refer to the same id.
            return infoLoader.GetNodeIgnoreInfoForProfile(profileId).ToDictionary(item => item.NodeID);
        }


        /// <summary>
        /// Ignore state of one discovered node as stored for a profile.
        /// </summary>
        internal class NodeIgnoreInfo
        {
            public readonly int NodeID;
            public readonly bool IsIgnored;
            
            public NodeIgnoreInfo(int nodeID, bool isIgnored)
            {
                NodeID = nodeID;
                IsIgnored = isIgnored;
            }
        }

        /// <summary>
        /// Contains states of Ignore flags for each interface.
        /// </summary>
        internal class InterfaceIgnoreInfo
        {
            public readonly int DiscoveredNodeID;
            public readonly int InterfaceIndex;
            public readonly int InterfaceSubType;
            public readonly bool IsIgnored;

            public InterfaceIgnoreInfo(int discoveredNodeID, int interfaceIndex, int interfaceSubType, bool isIgnored)
            {
                DiscoveredNodeID = discoveredNodeID;
                InterfaceIndex = interfaceIndex;
                InterfaceSubType = interfaceSubType;
                IsIgnored = isIgnored;
            }
        }

        /// <summary>
        /// Reads ignore state from the discovery tables for one profile.
        /// </summary>
        internal class IgnoreInfoLoader : IIgnoreInfoLoader
        {
            public List<NodeIgnoreInfo> GetNodeIgnoreInfoForProfile(int profileId)
            {
                // A node counts as ignored if any of its rows links to an ignore record; ISNULL
                // turns unmatched LEFT JOIN rows into 0, so a node with no ignore record reads as
                // not ignored.
                string sql = @"
SELECT	
	NODE.NodeID,
	CASE SUM(CAST(ISNULL(IGNORED.IsIgnored, 0) AS int)) 
		WHEN 0 THEN 
			CAST(0 AS BIT) 
		ELSE 
			CAST(1 AS BIT)
	END AS IsIgnored
FROM dbo.DiscoveredNodes AS NODE
LEFT JOIN dbo.DiscoveryIgnoredNodes AS IGNORED
ON
	NODE.IgnoredNodeID = IGNORED.ID
WHERE
	NODE.ProfileID = @profileId
GROUP BY
	NODE.NodeID
";

                List<NodeIgnoreInfo> res = new List<NodeIgnoreInfo>();

                using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
                {
                    cmd.Parameters.AddWithValue("@profileId", profileId);

                    using (IDataReader dr = SqlHelper.ExecuteReader(cmd))
                    {
                        while (dr.Read())
                        {
                            int nodeID = dr.GetInt32(0);
                            bool isIgnored = dr.GetBoolean(1);

                            NodeIgnoreInfo info = new NodeIgnoreInfo(nodeID, isIgnored);
                            res.Add(info);
                        }
                    }
                }

                return res;
            }

            public List<InterfaceIgnoreInfo> GetInterfaceIgnoreInfoForProfile(int profileId)
            {
                // An interface counts as ignored when any of its rows has a non-null
                // IgnoredInterfaceID, even if the joined ignore record itself is absent.
                string sql = @"
SELECT 
	INTERFACE.InterfaceIndex,
	INTERFACE.InterfaceSubType,
	INTERFACE.DiscoveredNodeID,
	CASE SUM(CASE WHEN INTERFACE.IgnoredInterfaceID IS NULL THEN 0 ELSE 1 END) 
		WHEN 0 THEN CAST(0 AS BIT)
		ELSE CAST(1 AS BIT) END
	AS IsIgnored
FROM DiscoveredInterfaces AS INTERFACE
LEFT JOIN dbo.DiscoveryIgnoredInterfaces AS IGNORED
ON
	INTERFACE.IgnoredInterfaceID = IGNORED.ID
WHERE
	INTERFACE.ProfileID = @profileId
GROUP BY
	INTERFACE.InterfaceIndex,
	INTERFACE.InterfaceSubType,
	INTERFACE.DiscoveredNodeID
";

                List<InterfaceIgnoreInfo> res = new List<InterfaceIgnoreInfo>();

                using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
                {
                    cmd.Parameters.AddWithValue("@profileId", profileId);

                    using (IDataReader dr = SqlHelper.ExecuteReader(cmd))
                    {
                        while (dr.Read())
                        {
                            int interfaceIndex = dr.GetInt32(0);
                            int interfaceSubType = dr.GetInt32(1);
                            int discoveredNodeID = dr.GetInt32(2);
                            bool isIgnored = dr.GetBoolean(3);

                            InterfaceIgnoreInfo info = new InterfaceIgnoreInfo(discoveredNodeID, interfaceIndex, interfaceSubType, isIgnored);
                            res.Add(info);
                        }
                    }
                }

                return res;
            }
        }

        /// <summary>
        /// Source of ignore data; both methods return lists for the given profile id and an empty
        /// list when nothing is stored.
        /// </summary>
        internal interface IIgnoreInfoLoader
        {
            List<NodeIgnoreInfo> GetNodeIgnoreInfoForProfile(int profileId);

            List<InterfaceIgnoreInfo> GetInterfaceIgnoreInfoForProfile(int profileId);
           
        }

        internal readonly IIgnoreInfoLoader infoLoader;
    }
}
