/*
 * Imports discovered SNMP interfaces into the Orion interface tables and keeps the related NPM
 * polling data in step. GetOrionInterfaceModel turns a discovered interface into an Interface
 * model and derives its statuses from the owning node's status. It fetches each node once and
 * caches it in loadedNodes for the life of the instance. AddInterface builds on that model, then
 * either updates a matching subtype 2 row or inserts a new row, and then registers the interface's
 * pollers. The query helpers read pollers per node, WMI node IDs, and keys of interfaces already
 * in the database; GetAlreadyManagedNPMElements uses those keys to count selected interfaces that
 * are already managed. UpdateTechnologyPolling refreshes fiber channel pollers, NPM_Nodes rows and
 * scheduled job watchers, logging each step's failure and going on to the next.
 */
using ValteMex.Logging;
using System;
using System.Collections.Generic;
using ValteMex.Orion.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Data;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.NPM.Common;
using ValteMex.NPM.BusinessLayer;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.NPM.Common.Discovery;
using ValteMex.NPM.Common.Models.Discovery;
using ValteMex.NPM.Common.Helpers;
using ValteMex.NPM.Strings;

namespace ValteMex.NPM.DiscoveryPlugin.DAL
{
    public class ImportDAL : IImportDAL
    {
        /// <summary>
        /// SetStatisticsToUnknown writes this into each traffic statistic so that a value not yet
        /// polled reads as unknown rather than as zero.
        /// </summary>
        public const int STAT_UNKNOWN = -2;
        /// <summary>
        /// These are the length limits, in characters, that TruncateStrings applies to the matching
        /// model strings when NPMDiscoveryPlugin.TruncateStringData is set.
        /// </summary>
        internal const int DBInterfaceNameLength = 512;
        internal const int DBInterfaceAliasLength = 100;
        internal const int DBIfNameLength = 100;
        internal const int DBCaptionLength = 768;
        internal const int DBFullNameLength = 1024;

        /// <summary>
        /// The constructor sets this to a NodeDALProxy; the internal setter lets other code in the
        /// assembly put a different INodeDALProxy in its place.
        /// </summary>
        internal INodeDALProxy NodeDal { get; set; }

        /// <summary>
        /// Node cache keyed by discovered node ID. A null lookup result is cached too, so a missing
        /// node is queried only once. The cache is never cleared, so statuses reflect each node as
        /// it was at its first lookup.
        /// </summary>
        private Dictionary<int, Node> loadedNodes = new Dictionary<int, Node>();

        public ImportDAL()
        {
            this.NodeDal = new NodeDALProxy();
        }

        public Interface GetOrionInterfaceModel(DiscoveredInterface di)
        {
            string strNodeStatus = "";

            Node n;
            if (loadedNodes.ContainsKey(di.DiscoveredNodeID))
            {
                n = loadedNodes[di.DiscoveredNodeID];
            }
            else
            {
                // On a cache miss, the node is read once and stored, so later interfaces on the
                // same node reuse it; the ContainsKey check keeps Add from throwing on a duplicate
                // key.
                n = this.NodeDal.GetNode(di.DiscoveredNodeID);

                loadedNodes.Add(di.DiscoveredNodeID, n);
            }

            // When the node is not found, strNodeStatus stays empty and is still passed to the
            // status calculation.
            if (n != null)
            {
                strNodeStatus = n.Status;
            }

            // The order matters: admin status is derived from the oper status, and the overall
            // interface status is derived from both.
            var iStatus = StatusHelper.CalculateOperStatusFromString(false, di.OperStatus, strNodeStatus);
            var adminStatus = StatusHelper.CalculateAdminStatusFromInt(iStatus, di.AdminStatus);
            var interfaceStatus = StatusHelper.CalculateInterfaceStatusFromInt(adminStatus, iStatus);

            // InterfaceIcon comes from the type number, so an InterfaceType of 6 gives "6.gif".
            return new Interface
            {
                NodeID = di.DiscoveredNodeID,
                InterfaceIndex = di.InterfaceIndex,
                InterfaceName = di.InterfaceName,
                Caption = di.DisplayName,
                InterfaceType = di.InterfaceType,
                InterfaceSubType = di.InterfaceSubType,
                InterfaceIcon = di.InterfaceType.ToString() + ".gif",
                InterfaceTypeName = di.InterfaceTypeName,
                InterfaceTypeDescription = di.InterfaceTypeDescription,
                PhysicalAddress = di.PhysicalAddress,
                IfName = di.IfName,
                InterfaceAlias = di.InterfaceAlias,
                CollectAvailability = di.CollectAvailability,
                OperStatus = (short)iStatus,
                AdminStatus = (short)adminStatus,
                Status = interfaceStatus.ToString(),
                StatusLED = StatusHelper.GetStatusLED(interfaceStatus),
                OperStatusLED = StatusHelper.GetStatusLED(iStatus),
                AdminStatusLED = StatusHelper.GetStatusLED(adminStatus),
                Severity = InterfaceHelper.InterfaceStatusIntToSeverity(interfaceStatus)
            };
        }

        /// <summary>
        /// Null or empty values, and values that already fit, come back unchanged. For example,
        /// "GigabitEthernet0/1" with length 7 has 18 &gt; 7 characters, so Substring(0, 7) returns
        /// "Gigabit".
        /// </summary>
        internal static string TruncateString(string value, int length)
        {
            if (!string.IsNullOrEmpty(value) && (value.Length > length))
            {
                int maxIndex = length;
                return value.Substring(0, maxIndex);
            }
            return value;
        }

        private void TruncateStrings(Interface i)
        {
            if (i == null) throw new ArgumentNullException("i");

            i.InterfaceName = TruncateString(i.InterfaceName, DBInterfaceNameLength);
            i.InterfaceAlias = TruncateString(i.InterfaceAlias, DBInterfaceAliasLength);
            i.IfName = TruncateString(i.IfName, DBIfNameLength);
            i.Caption = TruncateString(i.Caption, DBCaptionLength);
            i.FullName = TruncateString(i.FullName, DBFullNameLength);
        }

        /// <summary>
        /// Returns false only when the insert reports no new ID, and in that case no pollers are
        /// added; the update path and a successful insert return true. unmanagedInterfaces is a
        /// per-node cache owned by the caller. It is filled lazily here and reused across calls for
        /// the same node.
        /// </summary>
        public bool AddInterface(DiscoveredInterface di, IInterfaceDAL interfaceDAL, IPollersDAL pollersDAL, int polInterval, short statCollection, int rediscoveryInterval, string nodeCaption, Dictionary<int, Interfaces> unmanagedInterfaces)
        {
            if (di == null) throw new ArgumentNullException("di");
            if (interfaceDAL == null) throw new ArgumentNullException("interfaceDAL");
            if (pollersDAL == null) throw new ArgumentNullException("pollersDAL");

            var i = GetOrionInterfaceModel(di);
            // FullName is set only when a node caption is given; otherwise it keeps the model's
            // default.
            if (!string.IsNullOrEmpty(nodeCaption))
            {
                i.FullName = InterfaceHelper.GetFullName(nodeCaption, i.Caption);
            }

            // Both the next poll and the next rediscovery are due at once, in local time.
            i.NextPoll = DateTime.Now;
            i.NextRediscovery = DateTime.Now;
            i.PollInterval = polInterval;
            i.StatCollection = statCollection;
            i.RediscoveryInterval = rediscoveryInterval;
            i.ObjectSubType = "SNMP";

            // Truncation runs after FullName is built, so the combined name is cut as well.
            if (NPMDiscoveryPlugin.TruncateStringData)
                TruncateStrings(i);

            Interfaces interfaces = null;
            Interface managedInterface = null;
            
            // Only interfaces of subtype 0 are matched, by InterfaceIndex, against the node's
            // existing subtype 2 rows; other subtypes, or a null dictionary, go straight to
            // insert.
            if ((unmanagedInterfaces != null) && (i.InterfaceSubType == 0))
            {
                // The first interface of a node triggers the query and stores the result. Later
                // calls for that node reuse the stored collection, which is not refreshed after
                // inserts or updates.
                if (!unmanagedInterfaces.TryGetValue(di.DiscoveredNodeID, out interfaces))
                {
                    // NPM.Discovery doesnt discover up-link interfaces and so should not return any unmanaged up-link interface.
                    // If the NPM und device templates are not used the CCL will report and unmanaged up-link and so there is no need for to insert/update an up-link port.
                    unmanagedInterfaces[di.DiscoveredNodeID] = interfaces = interfaceDAL.GetNodeInterfacesBySubType(di.DiscoveredNodeID, 2);
                }
                managedInterface = interfaces.FirstOrDefault(x => x.InterfaceIndex == di.InterfaceIndex);
            }

            int interfaceID;
            if (managedInterface != null)
            {
                // The existing row keeps its ID and its caption. FullName is set to that bare
                // caption, which replaces any node-prefixed name built above.
                interfaceID = i.InterfaceID = managedInterface.InterfaceID;
                i.FullName = i.Caption = managedInterface.Caption;

                // A null Counter64 is replaced by an empty string before the update.
                if ( i.Counter64 == null )
                {
                    i.Counter64 = "";
                }
                interfaceDAL.UpdateInterface(i);
            }
            else
            {
                // This filter is prefixed to the insert, so nothing is inserted when a row with
                // the same node, index and subtype already exists.
                string idFilter = "IF NOT EXISTS (SELECT * FROM Interfaces WHERE NodeID = @NodeID AND InterfaceIndex = @InterfaceIndex AND InterfaceSubType = @InterfaceSubType) ";
                interfaceID = interfaceDAL.InsertInterface(i, idFilter);
                // Any ID below 1 is treated as nothing inserted.
                if (interfaceID < 1)
                {
                    return false;
                }
            }

            // Pollers are attached under interfaceID on both the update and insert paths.
            if (di.Pollers.Count > 0)
            {
                pollersDAL.Insert(DiscoveredInterface.netObjectType, interfaceID, di.Pollers.ToArray());
            }

            return true;
        }

        /// <summary>
        /// Groups poller types by interface ID for one node. Interfaces without pollers are absent
        /// because of the inner join. Each list is sorted, because rows arrive ordered by poller
        /// type. For example, rows (10,"A"), (10,"B"), (12,"A") give {10:[A,B], 12:[A]}.
        /// </summary>
        public Dictionary<int, List<string>> InterfacePollersForNode(int nodeID)
        {
            string cmdText = @"
SELECT i.InterfaceID, p.PollerType FROM Interfaces i
INNER JOIN Pollers p  ON (p.NetObjectType='I' AND p.NetObjectID=i.InterfaceID)
WHERE i.NodeID = @NodeID
ORDER BY i.InterfaceID, p.PollerType ASC";
            
            Dictionary<int, List<string>> result = new Dictionary<int, List<string>>();
            using (SqlCommand cmd = SqlHelper.GetTextCommand(cmdText))
            {
                cmd.Parameters.AddWithValue("NodeID", nodeID);

                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        int interfaceID = reader.GetInt32(0);

                        string pollerType = reader.GetString(1);

                        // The first row for an interface creates its list.
                        if (!result.ContainsKey(interfaceID))
                        {
                            result[interfaceID] = new List<string>();
                        }
                        result[interfaceID].Add(pollerType);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the IDs of nodes whose ObjectSubType equals the name of NodeSubType.WMI, or an
        /// empty list when there are none.
        /// </summary>
        public List<int> ImportedWMINodes()
        {
            string cmdText = @"SELECT NodeID FROM Nodes n WHERE n.ObjectSubType=@SubType";

            List<int> result = new List<int>();
            using (SqlCommand cmd = SqlHelper.GetTextCommand(cmdText))
            {
                cmd.Parameters.AddWithValue("SubType", Orion.Core.Common.Models.NodeSubType.WMI.ToString());

                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        int nodeID = reader.GetInt32(0);
                        result.Add(nodeID);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Only the twelve traffic fields below change, six inbound and six outbound.
        /// </summary>
        public void SetStatisticsToUnknown(Interface i)
        {
            #region adjust all incoming values to '-2' because we don't want to display zero,
            // as there is a prob to setting stats later and we don't have a valid zero
            i.InBps = STAT_UNKNOWN;
            i.InMcastPps = STAT_UNKNOWN;
            i.InPercentUtil = STAT_UNKNOWN;
            i.InPktSize = STAT_UNKNOWN;
            i.InPps = STAT_UNKNOWN;
            i.InUcastPps = STAT_UNKNOWN;

            // out packets
            i.OutBps = STAT_UNKNOWN;
            i.OutMcastPps = STAT_UNKNOWN;
            i.OutPercentUtil = STAT_UNKNOWN;
            i.OutPktSize = STAT_UNKNOWN;
            i.OutPps = STAT_UNKNOWN;
            i.OutUcastPps = STAT_UNKNOWN;
            #endregion
        }

        public List<string> GetManagedInterfacesGroupKeys(int profileId, int engineId)
        {
            const string sqlQuery =
@"SELECT DISTINCT N.IP_Address, I.InterfaceIndex, I.InterfaceSubType 
FROM DiscoveredInterfaces AS DI 
INNER JOIN DiscoveredNodes AS DN ON DI.DiscoveredNodeID = DN.NodeID
INNER JOIN Nodes AS N ON N.IP_Address = DN.IPAddress 
INNER JOIN Interfaces AS I ON I.NodeId = N.NodeID AND DI.InterfaceIndex = I.InterfaceIndex AND DI.InterfaceSubType = I.InterfaceSubType
WHERE DI.ProfileID = @ProfileID AND N.EngineID = @EngineID AND DI.IgnoredInterfaceID IS NULL";
            var keys = new List<string>();
            using (SqlCommand cmd = SqlHelper.GetTextCommand(sqlQuery))
            {
                cmd.Parameters.AddWithValue("ProfileID", profileId);
                cmd.Parameters.AddWithValue("EngineID", engineId);
                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        // The IP is trimmed so the key can equal the one
                        // GetAlreadyManagedNPMElements builds from node.IP.
                        keys.Add(string.Format("{0}_{1}_{2}_{3}", 
                                               engineId, 
                                               reader.GetString(0).Trim(), 
                                               reader.GetInt32(1), 
                                               reader.GetInt32(2)));
                    }
                }
            }

            return keys;
        }

        /// <summary>
        /// Counts the selected discovered interfaces whose key is among the managed keys and
        /// returns the total under the single key "Interfaces". Results lacking either plugin
        /// result are skipped, and a null NPM profile ID throws.
        /// </summary>
        public Dictionary<string, int> GetAlreadyManagedNPMElements(List<DiscoveryResultBase> results)
        {
            int numberOfManagedInterfaces = 0;
            List<string> groupKeys = new List<string>();
            foreach (var discoveredNodes in results)
            {
                var cpdPluginResult = discoveredNodes.GetPluginResultOfType<CoreDiscoveryPluginResult>();
                var npmDiscoveryPluginResult = discoveredNodes.GetPluginResultOfType<NPMDiscoveryPluginResult>();

                if (cpdPluginResult != null && npmDiscoveryPluginResult != null)
                {
                    if (npmDiscoveryPluginResult.ProfileId == null )
                    {
                        throw new ArgumentNullException( "profile id is null" );
                    }
                    var profileId = cpdPluginResult.ProfileId.Value;
                    // The managed keys are queried once per result. Duplicates are dropped with
                    // List.Contains, which scans the whole list.
                    foreach (var groupKey in GetManagedInterfacesGroupKeys(profileId, discoveredNodes.EngineId))
                    {
                        if (!groupKeys.Contains(groupKey))
                        {
                            groupKeys.Add(groupKey);
                        }
                    }

                    foreach (var node in cpdPluginResult.DiscoveredNodes)
                    {
                        var interfaces = npmDiscoveryPluginResult.DiscoveredInterfaces;
                        foreach (var iface in interfaces.Where(ii => ii.DiscoveredNodeID == node.NodeID && ii.IsSelected))
                        {
                            // This must use the same format as GetManagedInterfacesGroupKeys, or
                            // no key will match.
                            var groupKey = string.Format("{0}_{1}_{2}_{3}", discoveredNodes.EngineId, 
                                                                            node.IP, 
                                                                            iface.InterfaceIndex,
                                                                            iface.InterfaceSubType);
                            if (groupKeys.Contains(groupKey))
                            {
                                numberOfManagedInterfaces++; 
                            }
                        }
                    }
                }
            }

            return new Dictionary<string, int> { { INTERFACES_DISCOVERED_OBJECT_NAME, numberOfManagedInterfaces } };
        }
 
        /// <summary>
        /// The first batch sets RowStatus to 2 on NPM_Nodes rows that are stale: rows with
        /// State&lt;=3 or a missing node, module 1 rows without a wireless poller, and module 3
        /// rows without an EnergyWise poller. The second batch then inserts rows for nodes that
        /// have those pollers but no active row, and adds ViewsByDeviceType entries for wireless
        /// machine types that have none.
        /// </summary>
        private void UpdateNPMNodes(int? nodeID)
        {
            // A value for nodeID narrows every statement. For example, 42 appends " AND
            // nn.OrionNodeID=42" here and " AND n.NodeID=42" in the insert batch; null applies the
            // statements to all nodes.
            string cmdText = string.Format(@"
UPDATE nn SET nn.[RowStatus]=2 FROM NPM_Nodes nn 
LEFT JOIN Nodes n ON (n.NodeID=nn.OrionNodeID)
WHERE nn.[RowStatus]=0 AND (nn.[State]<=3 OR n.NodeID IS NULL){0};

UPDATE nn SET nn.[RowStatus]=2 FROM NPM_Nodes nn 
LEFT JOIN Pollers p ON (p.NetObjectType='N' AND p.NetObjectID=nn.OrionNodeID AND p.PollerType LIKE 'N.Wireless%')
WHERE nn.ModuleType=1 AND nn.RowStatus=0 AND nn.[State]>3 AND p.PollerID IS NULL{0};

UPDATE nn SET nn.[RowStatus]=2 FROM NPM_Nodes nn 
LEFT JOIN Pollers p ON (p.NetObjectType='N' AND p.NetObjectID=nn.OrionNodeID AND p.PollerType LIKE 'N.EnergyWise.SNMP.%')
WHERE nn.ModuleType=3 AND nn.RowStatus=0 AND nn.[State]>3 AND p.PollerID IS NULL{0};",
                                                 nodeID.HasValue ? string.Format(" AND nn.OrionNodeID={0}", nodeID.Value) : string.Empty);

            string insertCmdText = string.Format(
@"
INSERT INTO NPM_NODES([OrionNodeID], [PollerJobID], [SecondaryPollerJobID], [Reschedule], [ModuleType], [State], [RowStatus], [TimeStamp])
(
	SELECT n.NodeID, @JobID, @JobID, 0, 1, 5, 0, @Created
	FROM Nodes n
	INNER JOIN Pollers p ON (p.NetObjectType='N' AND p.NetObjectID=n.NodeID AND p.PollerType LIKE 'N.Wireless%')
	LEFT JOIN NPM_NODES nn ON (n.NodeID=nn.OrionNodeID AND nn.ModuleType=1 AND nn.RowStatus=0 AND nn.[State]>3)
	WHERE nn.ID IS NULL{0}
);

INSERT INTO NPM_NODES([OrionNodeID], [PollerJobID], [SecondaryPollerJobID], [Reschedule], [ModuleType], [State], [RowStatus], [TimeStamp])
(
	SELECT n.NodeID, @JobID, @JobID, 0, 3, 7, 0, @Created
	FROM Nodes n
	INNER JOIN Pollers p ON (p.NetObjectType='N' AND p.NetObjectID=n.NodeID AND p.PollerType LIKE 'N.EnergyWise.SNMP.%')
	LEFT JOIN NPM_NODES nn ON (n.NodeID=nn.OrionNodeID AND nn.ModuleType=3 AND nn.RowStatus=0 AND nn.[State]>3)
	WHERE nn.ID IS NULL{0}
);

DECLARE @ControllerViewID int
DECLARE @AutonomousAPViewID int

SELECT @ControllerViewID=ViewID FROM [Views] WHERE ViewKey LIKE 'Wireless Controller%'
SELECT @AutonomousAPViewID=ViewID FROM [Views] WHERE ViewKey LIKE 'Wireless Autonomous AP%'

INSERT INTO ViewsByDeviceType(DeviceType, ObjectType, ViewID)
SELECT DISTINCT n.MachineType,'N', 
	CASE 
		WHEN p.PollerType LIKE 'N.WirelessController%' THEN @ControllerViewID
		ELSE @AutonomousAPViewID
	END ViewID
FROM Pollers p
INNER JOIN Nodes n ON (n.NodeID=p.NetObjectID)
LEFT JOIN ViewsByDeviceType vd ON (vd.DeviceType=n.MachineType)
WHERE p.NetObjectType='N' AND p.PollerType LIKE 'N.Wireless%' AND vd.DeviceType IS NULL{0}",
											nodeID.HasValue ? string.Format(" AND n.NodeID={0}", nodeID.Value) : string.Empty);


            // One command runs both batches in turn. The parameters are cleared because only the
            // second batch uses @JobID and @Created.
            using (SqlCommand cmd = SqlHelper.GetTextCommand(cmdText))
            {
                SqlHelper.ExecuteNonQuery(cmd);

                cmd.CommandText = insertCmdText;
                cmd.Parameters.Clear();
                // Both job ID columns get Guid.Empty, and @Created is the local time.
                cmd.Parameters.Add("@JobID", System.Data.SqlDbType.UniqueIdentifier).Value = Guid.Empty;
                cmd.Parameters.Add("@Created", System.Data.SqlDbType.DateTime).Value = DateTime.Now;

                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        private static readonly Log log = new Log();

        private static readonly string INTERFACES_DISCOVERED_OBJECT_NAME = "Interfaces";

        /// <summary>
        /// Logs the error and then throws it again; it is passed to the business-layer proxy as its
        /// error handler.
        /// </summary>
        private static void HandleExceptions(Exception ex)
        {
            log.Error(ex);
            throw ex;
        }

        /// <summary>
        /// Only a null fiberchannelDAL throws. Each later step has its own try block, so a failure
        /// is logged and the next step still runs. An engineID of -1 skips the watcher update and
        /// logs an error.
        /// </summary>
        public void UpdateTechnologyPolling(int? nodeID, IFiberChannelDAL fiberchannelDAL, int engineID)
        {
            log.InfoFormat("Updating NPM technology polling for {0} on engine {1}", nodeID.HasValue ? "node " + nodeID.Value : "all nodes", engineID);

            if (fiberchannelDAL == null)
            {
                throw new ArgumentNullException("fiberchannelDAL");
            }

            try
            {
                // If UpdateNPMPollers throws, DeleteOrphans is skipped.
                fiberchannelDAL.UpdateNPMPollers(nodeID);
                fiberchannelDAL.DeleteOrphans();
            }
            catch (Exception e)
            {
                log.ErrorFormat("Failed when updating FC polling. {0}", e);
            }

            try
            {
                UpdateNPMNodes(nodeID);
            }
            catch (Exception e)
            {
                log.ErrorFormat("Failed when updating WL/EW polling. {0}", e);
            }

            if (engineID == -1)
            {
                log.Error("Failed when updating scheduled job watchers, unable to get engineID");
                return;
            }

            try
            {
                // The proxy uses a TCP binding with a one-minute timeout and is disposed after the
                // single call.
                using (var businessLayer = NPMBusinessLayerProxy.CreateNPMBusinessLayerProxy(HandleExceptions, engineID:engineID,  createByEngineId: false, binding: NPMBusinessLayerProxy.CreateNPMBusinessLayerTcpBinding( TimeSpan.FromMinutes( 1 ) ) ))
                {
                    businessLayer.UpdateScheduledJobWatchers();
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("Failed when updating scheduled job watchers. {0}", e);
            }
        }
    }
}
