/*
 * Provides the web application's read-only database queries, each a static method that returns a
 * DataTable. Most methods build SQL text with string.Format, splicing in caller filters passed
 * through CommonHelper.FormatFilter, and pass the text through Limitation.LimitSQL.
 * SqlHelper.GetTextCommand then makes the command and SqlHelper.ExecuteDataTable runs it. Dates,
 * settings and some IDs travel as SqlParameters, while other IDs, row counts, sort clauses and
 * group-by columns go straight into the text. The alert and container methods also query the
 * information service through InformationServiceProxy or the core business layer proxy and merge
 * those rows with SQL results in memory. The only shared state is the static logger and two fixed
 * Version values, and no call order between methods is needed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Web.InformationService;

namespace ValteMex.Orion.Web.DAL
{
    /// <summary>
    /// This class contains all database access calls used in web application.
    /// </summary>
    public static class SqlDAL
    {
        /// <summary>
        /// Shared logger for the class; BusinessLayerExceptionHandler writes every exception it
        /// receives here.
        /// </summary>
        private static readonly Log log = new Log();

        private static readonly Version udtVersion2 = new Version("2.0.0"); 

        private static readonly Version apmVersion43 = new Version("4.3.0");

        /// <summary>
        /// Passed as the error callback when GetActiveAlerts creates the core business layer proxy;
        /// it only logs the exception and does not rethrow it.
        /// </summary>
        private static void BusinessLayerExceptionHandler(Exception ex)
        {
            log.Error(ex);
        }

        #region Interface Polling

        /// <summary>
        /// Returns at most the rows matching one interface ID, joined to its node and polling
        /// engine, so the caller gets poll and rediscovery timing together with the engine's server
        /// name and IP.
        /// </summary>
        public static DataTable GetInterfacePollingDetails(int interfaceId)
        {
            string query = string.Format(@"
 SELECT Engines.ServerName, Engines.IP, Interfaces.InterfaceID, Interfaces.PollInterval, Interfaces.NextPoll, Interfaces.RediscoveryInterval, 
 Interfaces.NextRediscovery, Interfaces.StatCollection, Interfaces.LastSync, Nodes.Allow64BitCounters 
 FROM Nodes WITH (NOLOCK) 
 INNER JOIN Engines ON Nodes.EngineID = Engines.EngineID 
 INNER JOIN Interfaces ON Nodes.NodeID = Interfaces.NodeID 
 WHERE Interfaces.InterfaceID = {0}", interfaceId);

            // The query text passes through Limitation.LimitSQL before the command is built, and
            // the using block disposes the command once the table has been filled.
            using (SqlCommand cmd = SqlHelper.GetTextCommand(Limitation.LimitSQL(query)))
            {
                return SqlHelper.ExecuteDataTable(cmd);
            }
        }

        #endregion Interface Polling

        #region Node Availability

        /// <summary>
        /// Returns one row per node with its average availability over the period. Buckets are
        /// first averaged separately and then averaged again, so each bucket counts once whatever
        /// its row count.
        /// </summary>
        public static DataTable GetNodeAvailability(DateTime periodStart, DateTime periodEnd, string filter)
        {
            #region SQL Query

            // GroupGranule is 24 when any row with Archive 1 or 2 falls in the period, otherwise
            // 0. For Archive=0 rows, a DateTime stored as float 40000.5 gives
            // FLOOR(40000.5*24)=960012, an hour bucket. The outer FLOOR(960012/24)=40000 folds
            // hours into a day. With granule 0, all Archive=0 rows fall into bucket 0. Archive=1
            // rows are multiplied by 24 without FLOOR, and Archive=2 rows are put at 0. The same
            // filter is placed into all three {0} slots, so it must be valid against ResponseTime
            // joined to Nodes.
            string query = string.Format(@"
-- this code calculates the multiplier for grouping from table ResponseTime_Detail (ResponseTime with Archive=0)
-- when returns 24 data will be grouped by hours
-- when returns 1 data will be grouped by days
WITH EarliestDateInDetail (GroupGranule) AS
(
	SELECT 
		CASE
            WHEN EXISTS(SELECT TOP 1 1 FROM ResponseTime WHERE (Archive in (1,2)) AND (DateTime between @periodStart AND @periodEnd)) THEN 24 ELSE 0
		END
	AS GroupGranule
)
 SELECT NodeCaption, NodeID, AVG(Availability) AS Availability 
 FROM ( 
	SELECT NodeCaption, NodeID, FLOOR(DateTime / 24) AS DateTime, AVG(Availability) AS Availability
	FROM (
		SELECT Nodes.Caption AS NodeCaption, Nodes.NodeID as NodeID, FLOOR(CAST(DateTime AS float) * E.GroupGranule) AS DateTime, AVG(Availability) AS Availability
		FROM ResponseTime 
		INNER JOIN Nodes ON Nodes.NodeID = ResponseTime.NodeID
		INNER JOIN EarliestDateInDetail E ON 1=1
        WHERE (DateTime between @periodStart AND @periodEnd) AND (Archive=0) {0}
		GROUP BY Nodes.Caption, Nodes.NodeID, FLOOR(CAST(DateTime AS float) * E.GroupGranule)
		UNION
		SELECT Nodes.Caption AS NodeCaption, Nodes.NodeID as NodeID, CAST(DateTime AS float) * 24 AS DateTime, Availability AS Availability
		FROM ResponseTime 
		INNER JOIN Nodes ON Nodes.NodeID = ResponseTime.NodeID
        WHERE (DateTime between @periodStart AND @periodEnd) AND (Archive=1) {0}
	) AS T1
	GROUP BY NodeCaption, NodeID, FLOOR(DateTime / 24)
	UNION
	SELECT Nodes.Caption AS NodeCaption, Nodes.NodeID as NodeID, 0 AS DateTime, Availability AS Availability
	FROM ResponseTime 
	INNER JOIN Nodes ON Nodes.NodeID = ResponseTime.NodeID
	WHERE (DateTime between @periodStart AND @periodEnd) AND (Archive=2) {0}
 ) AS T2
 GROUP BY NodeCaption, NodeID",
                                       string.IsNullOrEmpty(filter) ? string.Empty : "AND (" + CommonHelper.FormatFilter(filter) + ")");

            #endregion SQL Query

            // The period bounds are bound as parameters and are used both in the EXISTS check of
            // the CTE and in each of the three branches.
            using (SqlCommand cmd = SqlHelper.GetTextCommand(Limitation.LimitSQL(query)))
            {
                cmd.Parameters.Add(new SqlParameter("periodStart", periodStart));
                cmd.Parameters.Add(new SqlParameter("periodEnd", periodEnd));

                return SqlHelper.ExecuteDataTable(cmd);
            }
        }
        
        #endregion Node Availability

        #region TopXX Errors and Discards

        /// <summary>
        /// Returns at most 10 interfaces whose summed in/out errors and discards for today exceed
        /// the warning setting, largest sum first, with ties ordered by node caption and then
        /// interface caption.
        /// </summary>
        public static DataTable GetErrorsDiscardsToday(string filter)
        {
            // The four counters are added in both WHERE and ORDER BY, so the sort key matches the
            // threshold test. The LEFT JOIN keeps nodes whose community has no WebCommunityStrings
            // row, with a NULL GUID.
            string query = string.Format(@"
 SELECT TOP 10 
 Nodes.NodeID, Nodes.VendorIcon, Nodes.Caption as NodeName, Nodes.GroupStatus, 
 Nodes.IP_Address, Nodes.DNS, Nodes.SysName, WebCommunityStrings.GUID, 
 Interfaces.InterfaceID, Interfaces.InterfaceIcon, Interfaces.Caption, Interfaces.StatusLED, 
 Interfaces.InterfaceName, Interfaces.InterfaceIndex,
 Interfaces.InErrorsToday, Interfaces.OutErrorsToday, Interfaces.InDiscardsToday, Interfaces.OutDiscardsToday,
 Nodes.Status as NodeStatus
 FROM Interfaces 
 INNER JOIN Nodes ON Interfaces.NodeID = Nodes.NodeID 
 LEFT OUTER JOIN WebCommunityStrings ON WebCommunityStrings.CommunityString = Nodes.Community
 WHERE (Interfaces.InErrorsToday+Interfaces.OutErrorsToday+Interfaces.InDiscardsToday+Interfaces.OutDiscardsToday) > @errorsDiscardsWarning {0}
 ORDER BY (Interfaces.InErrorsToday+Interfaces.OutErrorsToday+Interfaces.InDiscardsToday+Interfaces.OutDiscardsToday) Desc, Nodes.Caption, Interfaces.Caption", string.IsNullOrEmpty(filter) ? string.Empty : "AND (" + CommonHelper.FormatFilter(filter) + ")");

            using (SqlCommand cmd = SqlHelper.GetTextCommand(Limitation.LimitSQL(query)))
            {
                // The threshold is read from the settings table on every call and bound as a
                // parameter rather than placed in the text.
                cmd.Parameters.Add(new SqlParameter("errorsDiscardsWarning", SettingsDAL.GetSetting("NetPerfMon-ErrorsDiscards-Warning").SettingValue));
                return SqlHelper.ExecuteDataTable(cmd);
            }
        }

        #endregion

        #region Active Alerts

        /// <summary>
        /// Convenience overload for all nodes: a null node ID makes the other overload pass an
        /// empty container object ID.
        /// </summary>
        public static DataTable GetActiveAlerts(bool showAcknowledged)
        {
            return GetActiveAlerts(null, showAcknowledged);
        }

        /// <summary>
        /// Runs the wireless access point alert query and returns the table from
        /// SqlHelper.ExecuteDataTable, which is given the caller's table. The caller must use the
        /// returned reference. thinAP of -1 means no access point filter.
        /// </summary>
        public static DataTable AddActiveWirelessAPAlerts(DataTable table, int? nodeID, long thinAP, bool showAcknowledged)
        {
            // When acknowledged alerts are hidden, this condition goes into the {0} slot right
            // after the fixed State=2 condition.
            string acknowledgedFilter = !showAcknowledged ? "AND AlertStatus.Acknowledged = 0" : string.Empty;

            StringBuilder querySb = new StringBuilder();
            // LimitSQL runs on the format string before AppendFormat fills {0} and {1}, so its
            // output must keep those placeholders intact. {1} becomes the localized label returned
            // in the MonitoredProperty column. InterfaceName is NULL when DeviceType is 1;
            // otherwise it holds RecordID cast to text.
            querySb.AppendFormat(Limitation.LimitSQL(@"
 SELECT TriggerTimeStamp as AlertTime, AlertStatus.ObjectType as ObjectType, Nodes.NodeID as ObjectID, 
	ObjectName, N'{1}' as MonitoredProperty, CAST(NULL AS VARCHAR) as CurrentValue, AlertName as EventMessage,
	Nodes.IP_Address, Nodes.DNS, Nodes.SysName, WebCommunityStrings.GUID, 
    CASE
        WHEN NPM_NV_WL_APS_V.DeviceType = 1 THEN NULL
        ELSE CAST(NPM_NV_WL_APS_V.RecordID AS NVARCHAR)
    END AS InterfaceName,
    NULL as InterfaceIndex
 FROM AlertStatus
 INNER JOIN AlertDefinitions ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='Wireless Access Point' 
 INNER JOIN NPM_NV_WL_APS_V ON AlertStatus.ActiveObject=NPM_NV_WL_APS_V.ID
 INNER JOIN Nodes ON NPM_NV_WL_APS_V.NodeID=Nodes.NodeID
 LEFT OUTER JOIN WebCommunityStrings ON WebCommunityStrings.CommunityString = Nodes.Community
 WHERE AlertStatus.State=2 {0}"),
acknowledgedFilter,
Core.Strings.Resources.AllActiveAlerts_AdvancedAlerts);

            // Optional conditions are appended after the WHERE clause with trailing spaces, so
            // they must come before the ORDER BY added at the end.
            if (nodeID.HasValue)
            {
                querySb.AppendFormat("AND Nodes.NodeID={0} ", nodeID.Value);
            }

            // Only -1 disables this condition; any other value, including 0, restricts to that
            // RecordID.
            if (thinAP != -1)
            {
                querySb.AppendFormat("AND NPM_NV_WL_APS_V.RecordID={0} ", thinAP);
            }

            // The sort is appended last; any condition added after this line would land after
            // ORDER BY and break the statement.
            querySb.Append("ORDER BY MonitoredProperty, AlertTime Desc");

            // Only the base SELECT went through LimitSQL; the node, access point and ORDER BY
            // parts are appended afterwards.
            table = SqlHelper.ExecuteDataTable(SqlHelper.GetTextCommand(querySb.ToString()), table);
            return table;
        }

        /// <summary>
        /// Same pattern as AddActiveWirelessAPAlerts for VSAN alerts: it fills the given table and
        /// returns the table from SqlHelper.ExecuteDataTable. A null vsanID returns alerts for
        /// every VSAN.
        /// </summary>
        public static DataTable AddActiveVSANAlerts(DataTable table, int? vsanID, bool showAcknowledged)
        {
            string acknowledgedFilter = !showAcknowledged ? "AND AlertStatus.Acknowledged = 0" : string.Empty;

            StringBuilder querySb = new StringBuilder();
            // {0} takes the acknowledged condition and {1} the localized MonitoredProperty label.
            // ObjectID is the alert's ActiveObject, which is joined to NPM_VSANs.ID.
            querySb.AppendFormat(Limitation.LimitSQL(
@"
SELECT TriggerTimeStamp as AlertTime, AlertStatus.ObjectType as ObjectType, AlertStatus.ActiveObject as ObjectID, 
	ObjectName, N'{1}' as MonitoredProperty, AlertName as EventMessage, CAST(NULL AS VARCHAR) as CurrentValue
FROM AlertStatus
INNER JOIN AlertDefinitions ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='VSAN' 
INNER JOIN NPM_VSANs vsan ON AlertStatus.ActiveObject=vsan.ID
WHERE AlertStatus.State=2 {0} "),
acknowledgedFilter,
Core.Strings.Resources.AllActiveAlerts_AdvancedAlerts);

            // The VSAN condition is appended before ORDER BY, after the format string has already
            // been filled.
            if (vsanID.HasValue)
            {
                querySb.AppendFormat("AND vsan.ID={0} ", vsanID.Value);
            }

            querySb.Append("ORDER BY MonitoredProperty, AlertTime Desc");

            // As with the wireless query, the caller's table is handed over and the result
            // replaces the local reference before it is returned.
            table = SqlHelper.ExecuteDataTable(
SqlHelper.GetTextCommand(querySb.ToString()), table);
            return table;
        }

        /// <summary>
        /// Delegates to the core business layer proxy rather than building SQL, passing the current
        /// limitation IDs and a sort of MonitoredProperty then AlertName, together with the numeric
        /// argument 250.
        /// </summary>
        public static DataTable GetActiveAlerts(int? nodeID, bool showAcknowledged)
        {
            string containerNetObjectId = string.Empty;
            
            if (nodeID.HasValue)
            {
                // For nodeID 5 this yields "N:5"; without a node the identifier stays empty.
                containerNetObjectId = string.Format("{0}{1}", "N:", nodeID);
            }

            using (CoreBusinessLayerProxy mng = CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(BusinessLayerExceptionHandler))
            {
                // The proxy is disposed by the using block after the table is returned; failures
                // reported through the callback only reach BusinessLayerExceptionHandler.
                return mng.GetSortableAlertTable(containerNetObjectId, string.Empty, string.Empty, " MonitoredProperty, AlertName ", 250, showAcknowledged, Limitation.GetCurrentListOfLimitationIDs(), true);
            }
        }

        /// <summary>
        /// Merges alerts raised on groups, from the information service, with alerts raised on
        /// group members, from SQL. Member alerts whose member is no longer in that group are
        /// dropped, and all rows come back sorted by AlertTime ascending.
        /// </summary>
        public static DataTable GetContainerAlerts(int? containerID, bool showAcknowledged)
        {
            string alertsFilter = string.Empty;
            string containerMemberFilter = string.Empty;
            string acknowledgedFilter = string.Empty;
            
            if (containerID.HasValue)
            {
                // The same container ID filters group alerts by the alerting object and member
                // alerts by the snapshot's ContainerID.
                alertsFilter = string.Format("AND AlertStatus.ActiveObject = {0}", containerID.Value);
                containerMemberFilter = string.Format("AND Groups.ContainerID = {0}", containerID.Value);
            }

            if (!showAcknowledged)
            {
                acknowledgedFilter = "AND AlertStatus.Acknowledged = 0";
            }

            DataTable containerAlerts;
            // Group alerts come from the information service query, which also joins Orion.Groups
            // so only existing groups appear; MemberUri is returned as an empty string so the
            // columns line up with the member query.
            using (InformationServiceProxy proxy = InformationServiceProxy.CreateV3())
            {
                containerAlerts = proxy.Query(string.Format(@"
SELECT 
	AlertStatus.TriggerTimeStamp AS AlertTime, 
	AlertStatus.ObjectType AS ObjectType, 
	AlertStatus.ActiveObject AS ObjectID, 
	AlertStatus.ObjectName, 
	AlertDefinitions.Name AS EventMessage,
	Groups.ContainerID,
	'' AS MemberUri
FROM Orion.AlertStatus AS AlertStatus
JOIN Orion.AlertDefinitions AS AlertDefinitions ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
JOIN Orion.Groups AS Groups ON Groups.ContainerID = AlertStatus.ActiveObject
WHERE AlertStatus.ObjectType = 'Group' {0} {1}
", alertsFilter, acknowledgedFilter));
            }

            // The command is created with empty text and given its text afterwards; this query
            // does not pass through Limitation.LimitSQL.
            using (SqlCommand cmdAlertGroupMembers = SqlHelper.GetTextCommand(string.Empty))
            {
                // Selects the same seven columns in the same order as the group query, because
                // rows are later copied across by ItemArray position.
                cmdAlertGroupMembers.CommandText = string.Format(@"
SELECT 
	AlertStatus.TriggerTimeStamp AS AlertTime, 
	AlertStatus.ObjectType AS ObjectType, 
	AlertStatus.ActiveObject AS ObjectID, 
	AlertStatus.ObjectName, 
	AlertDefinitions.AlertName AS EventMessage,
	Groups.ContainerID,
	Groups.MemberUri AS MemberUri
FROM AlertStatus AS AlertStatus 
JOIN AlertDefinitions AS AlertDefinitions ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
JOIN ContainerMemberSnapshots AS Groups ON Groups.ContainerMemberSnapshotID = AlertStatus.ActiveObject
WHERE AlertStatus.ObjectType = 'Group Member' {0} {1}
", containerMemberFilter, acknowledgedFilter);
                // Member alerts come from ContainerMemberSnapshots, which may still name members
                // that have since left the group; the following block checks them against current
                // membership.
                DataTable groupMembersAlerts = SqlHelper.ExecuteDataTable(cmdAlertGroupMembers);

                //validate existance of these group members in current group memberships
                if (groupMembersAlerts.Rows.Count > 0)
                {
                    // The Rows.Count check above is required because Aggregate without a seed
                    // throws on an empty sequence. With URIs a and b's the list becomes
                    // 'a','b''s', with embedded quotes doubled.
                    string inClause;
                    using (InformationServiceProxy proxy = InformationServiceProxy.CreateV3())
                    {
                        //prepare in clause for informationService query 
                        inClause = groupMembersAlerts.Select().Select(item => string.Format("'{0}'", Convert.ToString(item["MemberUri"]).Replace("'", "''"))).Aggregate((item1, item2) => string.Format("{0},{1}", item1, item2));

                        //get members table from information service 
                        //it is assumed that table is going to be smaller, because it contains only members referenced by alerts
                        DataTable containerMembers = proxy.Query(string.Format(@"
SELECT ContainerMembers.ContainerID, ContainerMembers.MemberUri 
FROM Orion.ContainerMembers AS ContainerMembers 
JOIN Orion.Groups AS Groups ON Groups.ContainerID = ContainerMembers.ContainerID
WHERE ContainerMembers.MemberUri IN ({0})
", inClause));

                        // A composite primary key is needed for Rows.Contains to search by
                        // ContainerID and MemberUri; Contains with an object array throws when no
                        // primary key is set.
                        containerMembers.PrimaryKey = new[]
                        {
                            containerMembers.Columns["ContainerID"],
                            containerMembers.Columns["MemberUri"],
                        };

                        //remove old members alert rows that doesn't match information service
                        for (int i = 0; i < groupMembersAlerts.Rows.Count; i++)
                        {
                            // A row is kept only when the exact pair of group and member is still
                            // current; the same member under another group does not count.
                            DataRow row = groupMembersAlerts.Rows[i];
                            // Rows whose pair is missing from the current members are removed from
                            // the member alert table.
                            if (!containerMembers.Rows.Contains(new object[] { row["ContainerID"], row["MemberUri"] }))
                            {
                                // The index is stepped back before Remove because removal shifts
                                // later rows down one place; without it the row after each removed
                                // one would be skipped.
                                i--;
                                groupMembersAlerts.Rows.Remove(row);
                            }
                        }
                    }

                    // Surviving member alerts are appended to the group alert table; a new row is
                    // created from containerAlerts so it carries that table's schema.
                    foreach (DataRow alert in groupMembersAlerts.Rows)
                    {
                        DataRow containerAlert = containerAlerts.NewRow();
                        // Values are copied by position, which relies on both queries producing
                        // columns in identical order and with compatible types.
                        containerAlert.ItemArray = alert.ItemArray;
                        containerAlerts.Rows.Add(containerAlert);
                    }
                }
            }

            // The DataView sorts on AlertTime ascending and ToTable returns a new table, so the
            // unsorted containerAlerts table is not returned.
            return new DataView(containerAlerts, null, "AlertTime", DataViewRowState.CurrentRows).ToTable();
        }        
        #endregion Active Alerts

        #region Events
        /// <summary>
        /// Returns the newest topRows events raised on groups ('C') or group members ('GM') within
        /// the period. containerId of 0 or less means all groups. Colour and message are adjusted
        /// for display before the table is returned.
        /// </summary>
        public static DataTable GetContainerEvents(int containerId, int topRows, DateTime periodStart, DateTime periodEnd, bool showAcknowledged)
        {
            string filterByContainer = string.Empty;
            string showAcknowledgedCondition = string.Empty;

            // This filter is used only for the information service lookup; it is rebuilt below as
            // an IN list for the SQL query.
            if (containerId > 0)
            {
                filterByContainer = string.Format(@"WHERE result.ContainerID = {0}", containerId);
            }

            if (!showAcknowledged)
            {
                // The condition ends with AND because it is placed directly before the date
                // conditions in the inner WHERE.
                showAcknowledgedCondition = @"(e.Acknowledged <> 1) AND";
            }

            // First we need get containers IDs
            DataTable idTable;
            // Group IDs are taken from the information service first, so the SQL results are
            // limited to groups it returns.
            using (InformationServiceProxy proxy = InformationServiceProxy.CreateV3())
            {
                idTable = proxy.Query(string.Format(@"
                    SELECT 
	                    result.ContainerID
                    FROM 
                        Orion.Groups AS result
                    {0}
                ", filterByContainer));
            }

            // With IDs 3 and 7 the builder holds "3,7," and Trim removes the trailing comma,
            // giving IN (3,7).
            if (idTable.Rows.Count > 0) // Create filter for IDs
            {
                StringBuilder sb = new StringBuilder();
                foreach (DataRow row in idTable.Rows)
                {
                    sb.AppendFormat("{0},", row[0]);
                }
                filterByContainer = string.Format(@"WHERE result.ContainerID IN ({0})", sb.ToString().Trim(new[] { ' ', ',' }));
            }
            else // No groups found!!!
            {
                // No matching group returns a new DataTable with no columns, so callers must not
                // assume the usual schema.
                return new DataTable();
            }

            StringBuilder queryBody = new StringBuilder();
            // A 'C' event maps its NetObjectID straight to ContainerID, while a 'GM' event looks
            // up its snapshot's container, and any other type gives NULL. The inner join to
            // Containers then drops events whose container no longer exists. Ties on EventTime are
            // broken by EventID, both descending.
            queryBody.AppendFormat(@"
                    SELECT TOP {0}
	                    result.EventID,
	                    result.EventTime, 
	                    result.Message, 
	                    result.EventType, 
	                    result.BackColor,
                        result.URL,
                        result.ContainerID,
	                    result.ContainerMemberSnapshotID
                    FROM
	                    (
		                    SELECT 
			                    e.EventID,
			                    e.EventTime, 
                                e.[Message], 
                                e.EventType,
                                t.BackColor,
                                e.NetObjectID,
                                e.NetObjectType,
                                CASE e.NetObjectType
				                    WHEN 'C' THEN  e.NetObjectID
				                    WHEN 'GM' THEN 
					                    (
						                    SELECT
							                    g.ContainerID
						                    FROM
							                    dbo.ContainerMemberSnapshots gm
						                    INNER JOIN
							                     dbo.Containers g ON
							                     gm.ContainerID = g.ContainerID
						                    WHERE
							                    gm.ContainerMemberSnapshotID = e.NetObjectID
					                    ) 
				                    ELSE NULL
			                    END AS ContainerID,
			                    CASE e.NetObjectType
				                    WHEN 'GM' THEN  e.NetObjectID
				                    ELSE NULL
			                    END AS ContainerMemberSnapshotID,
			                    CASE e.NetObjectType
				                    WHEN 'C' THEN  '/Orion/View.aspx?NetObject=C:' + CAST(e.NetObjectID AS VARCHAR(10))
				                    WHEN 'GM' THEN '/Orion/View.aspx?NetObject=GM:' + CAST(e.NetObjectID AS VARCHAR(10))
				                    ELSE NULL			
			                    END AS URL
                            FROM 
			                    Events e 
		                    JOIN 
			                    EventTypes t ON 
			                    e.EventType = t.EventType
                            WHERE 
			                    {1}
			                    (e.EventTime >= @periodStart) AND (e.EventTime <= @periodEnd) AND 
			                    e.NetObjectType IN ('C', 'GM')
	                    ) result 
	                    INNER JOIN 
		                    Containers g ON 
		                    result.ContainerID = g.ContainerID
                        {2}
	                    ORDER BY 
		                    result.EventTime DESC, 
		                    result.EventID DESC
                ", 
                topRows,
                showAcknowledgedCondition, 
                filterByContainer);
            
            // Period bounds are parameters, while topRows and the ID list are already in the text.
            using (SqlCommand cmd = SqlHelper.GetTextCommand(Limitation.LimitSQL(queryBody.ToString())))
            {
                cmd.Parameters.Add(new SqlParameter("periodStart", periodStart));
                cmd.Parameters.Add(new SqlParameter("periodEnd", periodEnd));

                DataTable table = SqlHelper.ExecuteDataTable(cmd);

                foreach (DataRow row in table.Rows)
                {
                    // The cast assumes BackColor is a non-null int; a DBNull value would throw
                    // InvalidCastException here.
                    int color = (int)row["BackColor"];
                    // Swaps the lowest and third bytes and keeps the middle byte, so 0x112233
                    // becomes 0x332211.
                    row["BackColor"] = ((color & 0xFF0000) >> 16) + (color & 0x00FF00) + ((color & 0x0000FF) << 16);
                    // Message text is passed through UIHelper.Escape before it goes into the
                    // table, so callers receive escaped text rather than the stored text.
                    row["Message"] = Helpers.UIHelper.Escape((string)row["Message"]);
                }

                return table;
            }
        }
        #endregion Events

        #region AllNodes

        /// <summary>
        /// Returns every node visible under the current limitation, with an optional caller filter,
        /// sorted by caption.
        /// </summary>
        public static DataTable GetAllNodes(string filter)
        {
            // StatusLED falls back to GroupStatus through ISNULL when the node has no StatusLED
            // value.
            string query = @"
 SELECT Nodes.NodeID, Nodes.Caption, Nodes.StatusDescription, Nodes.GroupStatus, ISNull(Nodes.StatusLED,Nodes.GroupStatus) as StatusLED,
 Nodes.IP_Address, Nodes.DNS, Nodes.SysName, WebCommunityStrings.GUID, Nodes.Status
 FROM Nodes WITH (NOLOCK) 
 LEFT OUTER JOIN WebCommunityStrings ON WebCommunityStrings.CommunityString = Nodes.Community
";

            // The filter becomes the whole WHERE clause here, unlike methods whose fixed condition
            // needs an AND prefix.
            if (!string.IsNullOrEmpty(filter))
                query += " WHERE " + CommonHelper.FormatFilter(filter); 

            query += " ORDER BY Nodes.Caption";

            using (SqlCommand cmd = SqlHelper.GetTextCommand(Limitation.LimitSQL(query)))
            {
                return SqlHelper.ExecuteDataTable(cmd);
            }
        }

        #endregion AllNodes

        #region Problem Nodes

        /// <summary>
        /// Returns only nodes with Severity above 0, most severe first, then by highest packet
        /// loss.
        /// </summary>
        public static DataTable GetProblemNodes(string filter)
        {
            // An AND prefix is used because the query already has the fixed Severity>0 condition.
            string filterStatement = String.IsNullOrEmpty(filter) ? String.Empty : string.Format("AND {0}", CommonHelper.FormatFilter(filter));
            string query =
                string.Format(
                    @"
 SELECT NodeId, Nodes.Caption as NodeName, Status, GroupStatus, Caption, StatusDescription, ResponseTime, WebCommunityStrings.GUID as GUID,
 AvgResponseTime, MinResponseTime, MaxResponseTime, PercentLoss, Community, CPULoad, PercentMemoryUsed,
 IP_Address, DNS, SysName FROM Nodes WITH (NOLOCK) LEFT OUTER JOIN WebCommunityStrings ON WebCommunityStrings.CommunityString = Nodes.Community WHERE Severity>0 {0} ORDER BY Severity DESC, PercentLoss DESC",
                    filterStatement);

            using (SqlCommand cmd = SqlHelper.GetTextCommand(Limitation.LimitSQL(query)))
            {
                DataTable warningNodes = SqlHelper.ExecuteDataTable(cmd);
                return warningNodes;
            }
        }

        /// <summary>
        /// Unlike GetProblemNodes this has no Severity condition, so every node matching the filter
        /// is returned. orderBy goes straight after ORDER BY and must be a non-empty valid sort
        /// list, otherwise the statement fails.
        /// </summary>
        public static DataTable GetProblemNodesWithoutSeverity(string filter, string orderBy)
        {
            
            // A WHERE prefix is used because the query has no fixed condition of its own.
            string filterStatement = String.IsNullOrEmpty(filter) ? String.Empty : string.Format("WHERE {0}", CommonHelper.FormatFilter(filter));
            string query =
                string.Format(
                    @"
 SELECT NodeId, Nodes.Caption as NodeName, Status, GroupStatus, Caption, StatusDescription, ResponseTime, WebCommunityStrings.GUID as GUID,
 AvgResponseTime, MinResponseTime, MaxResponseTime, PercentLoss, Community, CPULoad, PercentMemoryUsed,
 IP_Address, DNS, SysName FROM Nodes WITH (NOLOCK) LEFT OUTER JOIN WebCommunityStrings ON WebCommunityStrings.CommunityString = Nodes.Community {0} ORDER BY {1}",
                    filterStatement, orderBy);

            using (SqlCommand cmd = SqlHelper.GetTextCommand(Limitation.LimitSQL(query)))
            {
                DataTable warningNodes = SqlHelper.ExecuteDataTable(cmd);
                return warningNodes;
            }
        }

        /// <summary>
        /// Same rows as the two-argument overload, sorted by Severity and PercentLoss descending
        /// like GetProblemNodes.
        /// </summary>
        public static DataTable GetProblemNodesWithoutSeverity(string filter)
        {
            string filterStatement = String.IsNullOrEmpty(filter) ? String.Empty : string.Format("WHERE {0}", CommonHelper.FormatFilter(filter));
            string query =
                string.Format(
                    @"
 SELECT NodeId, Nodes.Caption as NodeName, Status, GroupStatus, Caption, StatusDescription, ResponseTime, WebCommunityStrings.GUID as GUID,
 AvgResponseTime, MinResponseTime, MaxResponseTime, PercentLoss, Community, CPULoad, PercentMemoryUsed,
 IP_Address, DNS, SysName FROM Nodes WITH (NOLOCK) LEFT OUTER JOIN WebCommunityStrings ON WebCommunityStrings.CommunityString = Nodes.Community {0} ORDER BY Severity DESC, PercentLoss DESC",
                    filterStatement);

            using (SqlCommand cmd = SqlHelper.GetTextCommand(Limitation.LimitSQL(query)))
            {
                DataTable warningNodes = SqlHelper.ExecuteDataTable(cmd);
                return warningNodes;
            }
        }
        #endregion Problem Nodes

        #region Problem Volumes

        /// <summary>
        /// Problem volumes (volume above threshold)
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static DataTable GetProblemVolumes(string filter)
        {
            string filterStatement = String.IsNullOrEmpty(filter) ? String.Empty : string.Format("WHERE {0}", CommonHelper.FormatFilter(filter));
            string query =
                string.Format(
                    @"
 SELECT Nodes.NodeID, Nodes.Caption as NodeName, Nodes.GroupStatus, IP_Address, DNS, SysName, WebCommunityStrings.GUID as GUID,
 Volumes.VolumeID, Volumes.VolumePercentUsed, Volumes.Caption, 
 Volumes.VolumeTypeIcon, Nodes.Status FROM Volumes INNER JOIN Nodes ON Volumes.NodeID = Nodes.NodeID 
 LEFT OUTER JOIN WebCommunityStrings ON WebCommunityStrings.CommunityString = Nodes.Community {0} 
 ORDER BY Volumes.VolumePercentUsed DESC",
                    filterStatement);

            using (SqlCommand cmd = SqlHelper.GetTextCommand(Limitation.LimitSQL(query)))
            {
                DataTable warningVolumes = SqlHelper.ExecuteDataTable(cmd);
                return warningVolumes;
            }
        }
        #endregion Problem Volumes

        #region Problem Interfaces

        /// <summary>
        /// Shorthand for the two-argument overload with utilization sorting turned off.
        /// </summary>
        public static DataTable GetProblemInterfaces(string filter)
        {
            return GetProblemInterfaces(filter, false);
        }

        /// <summary>
        /// Same query as GetProblemInterfaces, plus the node's ChildStatus column.
        /// </summary>
        public static DataTable GetProblemInterfacesWithChildStatus(string filter, bool sortByUtilization)
        {
            string filterStatement = String.IsNullOrEmpty(filter) ? String.Empty : string.Format("WHERE {0}", CommonHelper.FormatFilter(filter));
            // The sort fragment ends in a comma so it can sit before the fixed keys: true gives
            // ORDER BY (InPercentUtil + OutPercentUtil) DESC, Nodes.Caption,
            // Interfaces.InterfaceIndex.
            string sortStatement = sortByUtilization ? "(InPercentUtil + OutPercentUtil) DESC," : String.Empty;
            string query =
                string.Format(
                    @"
 SELECT Nodes.NodeID, Nodes.Caption as NodeName, Nodes.GroupStatus, Nodes.ChildStatus, IP_Address, DNS, SysName, WebCommunityStrings.GUID as GUID, 
 Interfaces.InterfaceIndex, Interfaces.InterfaceName,
 Interfaces.InterfaceID, Interfaces.Caption, Interfaces.InPercentUtil, Interfaces.OutPercentUtil, Interfaces.Status, 
 Interfaces.StatusLED, Interfaces.InterfaceIcon, Interfaces.Inbps, Interfaces.Outbps, Nodes.Status as NodeStatus 
 FROM Interfaces 
 INNER JOIN Nodes ON Interfaces.NodeID = Nodes.NodeID 
 LEFT OUTER JOIN WebCommunityStrings ON WebCommunityStrings.CommunityString = Nodes.Community {0} 
 ORDER BY {1} Nodes.Caption, Interfaces.InterfaceIndex", filterStatement, sortStatement);

            using (SqlCommand cmd = SqlHelper.GetTextCommand(Limitation.LimitSQL(query)))
            {
                DataTable warningInterfaces = SqlHelper.ExecuteDataTable(cmd);
                return warningInterfaces;
            }
        }

        /// <summary>
        /// Rows are limited only by the caller's filter; the optional utilization sort puts the
        /// busiest interfaces first, ahead of node caption and interface index.
        /// </summary>
        public static DataTable GetProblemInterfaces(string filter, bool sortByUtilization)
        {
            string filterStatement = String.IsNullOrEmpty(filter) ? String.Empty : string.Format("WHERE {0}", CommonHelper.FormatFilter(filter));
            // When false the fragment is empty and the order is node caption, then interface
            // index.
            string sortStatement = sortByUtilization ? "(InPercentUtil + OutPercentUtil) DESC," : String.Empty;
            string query =
                string.Format(
                    @"
 SELECT Nodes.NodeID, Nodes.Caption as NodeName, Nodes.GroupStatus, IP_Address, DNS, SysName, WebCommunityStrings.GUID as GUID,
 Interfaces.InterfaceIndex, Interfaces.InterfaceName,
 Interfaces.InterfaceID, Interfaces.Caption, Interfaces.InPercentUtil, Interfaces.OutPercentUtil, Interfaces.Status, 
 Interfaces.StatusLED, Interfaces.InterfaceIcon, Interfaces.Inbps, Interfaces.Outbps, Nodes.Status as NodeStatus 
 FROM Interfaces 
 INNER JOIN Nodes ON Interfaces.NodeID = Nodes.NodeID 
 LEFT OUTER JOIN WebCommunityStrings ON WebCommunityStrings.CommunityString = Nodes.Community {0} 
 ORDER BY {1} Nodes.Caption, Interfaces.InterfaceIndex", filterStatement, sortStatement);

            using (SqlCommand cmd = SqlHelper.GetTextCommand(Limitation.LimitSQL(query)))
            {
                DataTable warningInterfaces = SqlHelper.ExecuteDataTable(cmd);
                return warningInterfaces;
            }
        }

        #endregion Problem Interfaces

        #region Down Interfaces

        /// <summary>
        /// Returns interfaces with Status = 2 and Severity above 0, ordered by node caption and
        /// then by descending interface index within each node.
        /// </summary>
        public static DataTable GetDownInterfaces(string filter)
        {
            string additionalFilter = String.IsNullOrEmpty(filter) ? String.Empty : string.Format("AND {0}", CommonHelper.FormatFilter(filter));
            // The caller filter is added with AND after the fixed Status and Severity conditions.
            string query =
                string.Format(
                    @"
 SELECT Nodes.NodeID, Nodes.Caption as NodeName, Nodes.GroupStatus, IP_Address, DNS, SysName, WebCommunityStrings.GUID as GUID,
 Interfaces.InterfaceIndex, Interfaces.InterfaceName,
 Interfaces.InterfaceID, Interfaces.Caption, Interfaces.Status, Interfaces.InterfaceLastChange,
 Interfaces.StatusLED, Interfaces.InterfaceIcon, Nodes.Status as NodeStatus FROM Interfaces INNER JOIN Nodes ON Interfaces.NodeID = Nodes.NodeID LEFT OUTER JOIN WebCommunityStrings ON WebCommunityStrings.CommunityString = Nodes.Community WHERE Interfaces.Status = 2 AND Interfaces.Severity > 0 {0} ORDER BY Nodes.Caption, Interfaces.InterfaceIndex DESC",additionalFilter);

            using (SqlCommand cmd = SqlHelper.GetTextCommand(Limitation.LimitSQL(query)))
            {
                DataTable warningInterfaces = SqlHelper.ExecuteDataTable(cmd);
                return warningInterfaces;
            }
        }

        #endregion Down Interfaces

        #region Total Nodes by Type

        /// <summary>
        /// Counts nodes per MachineType, largest count first.
        /// </summary>
        public static DataTable GetTotalNodesByType(string filter)
        {
            string additionalFilter = String.IsNullOrEmpty(filter) ? String.Empty : string.Format("WHERE {0}", CommonHelper.FormatFilter(filter));
            string query = string.Format(@"
 SELECT MachineType, Count(NodeID) as Total FROM Nodes WITH (NOLOCK) {0} GROUP BY MachineType ORDER BY Total DESC", additionalFilter);

            using (SqlCommand cmd = SqlHelper.GetTextCommand(Limitation.LimitSQL(query)))
            {
                DataTable warningNodesByConfig = SqlHelper.ExecuteDataTable(cmd);
                return warningNodesByConfig;
            }
        }

        #endregion Total Nodes By Type

        #region Total Nodes By IOS

        /// <summary>
        /// Counts nodes per IOSVersion, largest count first.
        /// </summary>
        public static DataTable GetTotalNodesByOS(string filter)
        {
            string additionalFilter = String.IsNullOrEmpty(filter) ? String.Empty : string.Format("WHERE {0}", CommonHelper.FormatFilter(filter));
            string query = string.Format(@"
 SELECT IOSVersion, Count(NodeID) as Total FROM Nodes WITH (NOLOCK) {0} GROUP BY IOSVersion ORDER BY Total Desc", additionalFilter);

            using (SqlCommand cmd = SqlHelper.GetTextCommand(Limitation.LimitSQL(query)))
            {
                DataTable warningNodesByIOSVersion = SqlHelper.ExecuteDataTable(cmd);
                return warningNodesByIOSVersion;
            }
        }

        #endregion Total Nodes By IOS

        #region View Alert Message

        /// <summary>
        /// Returns the Notes column for a single alert definition and active object. Both values
        /// are bound as parameters, so no quoting is needed here.
        /// </summary>
        public static DataTable GetAlertStatusNotes(string alertDefID, string activeObject)
        {
            string query = @"SELECT Notes FROM AlertStatus WHERE AlertDefID=@alertDefId AND ActiveObject=@activeObject";

            // The query text is used as is, without Limitation.LimitSQL.
            using (SqlCommand cmd = SqlHelper.GetTextCommand(query))
            {
                cmd.Parameters.Add(new SqlParameter("@alertDefId", alertDefID));
                cmd.Parameters.Add(new SqlParameter("@activeObject", activeObject));
                DataTable alertStatusNotes = SqlHelper.ExecuteDataTable(cmd);
                return alertStatusNotes;
            }
        }
        #endregion View Alert Message

        #region Total Interfaces By Type

        /// <summary>
        /// Counts interfaces per InterfaceTypeDescription; the join to Nodes lets the filter refer
        /// to node columns.
        /// </summary>
        public static DataTable GetTotalInterfacesByType(string filter)
        {
            string additionalFilter = String.IsNullOrEmpty(filter) ? String.Empty : string.Format("WHERE {0}", CommonHelper.FormatFilter(filter));
            string query =
                string.Format(
                    @"
 SELECT InterfaceTypeDescription, Count(InterfaceID) as Total FROM Interfaces 
 INNER JOIN Nodes ON Interfaces.NodeID = Nodes.NodeID {0} GROUP BY InterfaceTypeDescription ORDER BY Total DESC", additionalFilter);

            using (SqlCommand cmd = SqlHelper.GetTextCommand(Limitation.LimitSQL(query)))
            {
                DataTable warningInterfacesByType = SqlHelper.ExecuteDataTable(cmd);
                return warningInterfacesByType;
            }
        }

        #endregion Total Interfaces By Type

        #region Traps

        /// <summary>
        /// In detail mode it returns one row per varbind for the newest traps; otherwise it returns
        /// trap counts per groupBy value and NodeID. Conditions from the net object, the period and
        /// the filter are joined with AND into one WHERE clause.
        /// </summary>
        public static DataTable GetTraps(bool detail, string filter, string period, string netObjectId, string groupBy, int? maxRecords)
        {
            // An empty group-by defaults to TrapType. The value goes into the SQL text in both
            // SELECT and GROUP BY, so it must be a column expression.
            if (String.IsNullOrEmpty(groupBy))
            {
                groupBy = "TrapType";
            }
            
            List<string> conditions = new List<string>();
            List<SqlParameter> parameters = new List<SqlParameter>();

            // set filters from netobject and period
            if (NetObjectHelper.IsNodeNetObject(netObjectId))
            {
                // A node net object matches traps by the node's IP address, not by Traps.NodeID.
                conditions.Add("Traps.IPAddress in (SELECT IP_Address FROM Nodes WITH (NOLOCK) WHERE NodeID=@nodeId)");
                parameters.Add(new SqlParameter("nodeId", NetObjectHelper.GetObjectID(netObjectId)));
            }

            if (!string.IsNullOrEmpty(period))
            {
                // Both bounds start at today and Periods.Parse overwrites them, and period as
                // well, through the ref arguments.
                DateTime periodStart = DateTime.Today;
                DateTime periodEnd = DateTime.Today;

                Web.Charting.Periods.Parse(ref period, ref periodStart, ref periodEnd);
                conditions.Add(@"Traps.DateTime >= @periodStart AND Traps.DateTime <= @periodEnd");
                parameters.Add(new SqlParameter("periodStart", periodStart));
                parameters.Add(new SqlParameter("periodEnd", periodEnd));
            }

            // set filter from custom filter edit control
            if (!string.IsNullOrEmpty(filter))
            {
                conditions.Add(CommonHelper.FormatFilter(filter));
            }

            // prepare filter from conditions
            string filterSqlClause = conditions.Count == 0 ? string.Empty : "WHERE " + string.Join(" AND ", conditions.ToArray());

            // Both branches use the same WHERE clause; only the shape of the result differs.
            string queryTrap;
            if (detail)
            {
                // The inner TOP limits how many traps are picked, newest TrapID first, and the
                // outer query returns all their varbinds, so more rows than maxRecords can come
                // back. Without a limit, TOP 100 PERCENT is used because SQL Server rejects ORDER
                // BY in a subquery that has no TOP.
                queryTrap = string.Format(@"
 SELECT Traps.*, Nodes.NodeID AS LinkNodeID, Nodes.Caption, Nodes.IP_Address, TrapVarbinds.OID, TrapVarbinds.OIDValue, TrapVarbinds.OIDName
 FROM TrapVarbinds
 LEFT OUTER JOIN Traps ON TrapVarbinds.TrapID = Traps.TrapID
 LEFT OUTER JOIN Nodes On Traps.NodeID = Nodes.NodeID
 WHERE TrapVarbinds.TrapID IN 
	(SELECT TOP {0} Traps.TrapID from Traps 
	LEFT OUTER JOIN Nodes ON Traps.NodeID = Nodes.NodeID
	{1} 
	ORDER BY Traps.TrapID DESC)
 ORDER BY Traps.DateTime Desc
",
maxRecords.HasValue ? maxRecords.Value.ToString() : "100 PERCENT",
filterSqlClause);
            }
            else
            {
                // COUNT(DISTINCT TrapID) is needed because the varbind join repeats each trap once
                // per varbind; a plain COUNT would inflate the totals.
                queryTrap = string.Format(@"
 SELECT {0}, Traps.NodeID, Count(DISTINCT Traps.TrapID) As Total
 FROM Traps 
 LEFT OUTER JOIN TrapVarBinds ON Traps.TrapID = TrapVarBinds.TrapID 
 LEFT OUTER JOIN Nodes ON Traps.NodeID = Nodes.NodeID
 {1}
 GROUP BY {0}, Traps.NodeID
 ORDER BY Total DESC
",
groupBy,
filterSqlClause);
            }

            // Parameters are attached only when conditions needed them, and the SQL names them
            // with the matching @ names.
            using (SqlCommand cmd = SqlHelper.GetTextCommand(Limitation.LimitSQL(queryTrap)))
            {
                if (parameters.Count > 0)
                {
                    cmd.Parameters.AddRange(parameters.ToArray());
                }
                DataTable traps = SqlHelper.ExecuteDataTable(cmd);
                return traps;
            }
        }

        /// <summary>
        /// Counts traps per groupBy value, optionally for one node and period, and returns the
        /// smallest node ID in each group as GroupedNodeID.
        /// </summary>
        public static DataTable GetTrapSummary(string period, int nodeID, string groupBy)
        {
            // no argument check, it's on the caller
            #region Argument and DB Inicialization

            if (string.IsNullOrEmpty(groupBy))
            {
                groupBy = "TrapType";
            }

            List<string> conditions = new List<string>();
            List<SqlParameter> parameters = new List<SqlParameter>();

            // Unlike GetTraps, this filters on Traps.NodeID directly, and any value of 0 or below
            // means all nodes.
            if (nodeID > 0)
            {
                conditions.Add(" Traps.NodeID=@nodeId ");
                parameters.Add(new SqlParameter("nodeId", nodeID));
            }

            // The period is resolved the same way as in GetTraps: bounds start at today and
            // Periods.Parse replaces them.
            if (!string.IsNullOrEmpty(period))
            {
                DateTime periodStart = DateTime.Today;
                DateTime periodEnd = DateTime.Today;

                Web.Charting.Periods.Parse(ref period, ref periodStart, ref periodEnd);
                conditions.Add(@"Traps.DateTime >= @periodStart AND Traps.DateTime <= @periodEnd");
                parameters.Add(new SqlParameter("periodStart", periodStart));
                parameters.Add(new SqlParameter("periodEnd", periodEnd));
            }
            
            // With a node and a period this yields WHERE Traps.NodeID=@nodeId AND Traps.DateTime
            // >= @periodStart AND Traps.DateTime <= @periodEnd.
            string filter = conditions.Count == 0 ? string.Empty : " WHERE " + string.Join(" AND ", conditions.ToArray());

            #endregion

            // Count({0}) counts only non-null values of the grouped column, so a NULL group shows
            // a total of 0 whatever its trap count.
            string query =
                string.Format(@"
SELECT DISTINCT Count({0}) As Total, {0}, Min(Traps.NodeId) As GroupedNodeID
FROM Traps 
LEFT OUTER JOIN Nodes ON Nodes.NodeID = Traps.NodeID
{1}
GROUP BY {0}
ORDER BY Total DESC",
              groupBy, filter);

            // groupBy and the conditions are in the text; only the node and period values are
            // bound.
            using (SqlCommand cmd = SqlHelper.GetTextCommand(Limitation.LimitSQL(query)))
            {
                if (parameters.Count > 0)
                {
                    cmd.Parameters.AddRange(parameters.ToArray());
                }

                DataTable table = SqlHelper.ExecuteDataTable(cmd);
                return table;
            }
        }
        #endregion Traps

        public static string GetSQLEngineVersion()
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand(Limitation.LimitSQL("SELECT @@Version As Version, SERVERPROPERTY ('productlevel') as ProductLevel")))
            {
                using (IDataReader DR = SqlHelper.ExecuteReader(cmd))
                {
                    if(DR.Read())
                    {
                        // Columns are read by their aliases from the query, Version and
                        // ProductLevel.
                        string sEngineVersion = DR.GetString("Version");
                        string sProductLevel = DR.GetString("ProductLevel");
                        // A non-empty product level is appended after a semicolon, a newline and
                        // the label "Product level : "; otherwise the version text is returned
                        // alone.
                        return String.Format("{0}{1}", sEngineVersion, (String.IsNullOrEmpty(sProductLevel)? "" : ";" + Environment.NewLine + "Product level : "+ sProductLevel));
                    }
                    else
                    {
                        return "Can't retrive SQL Server version is running";
                    }
                }
            }
        }

        #region Community Strings
        /// <summary>
        /// Get all communities that are in use
        /// </summary>
        /// <returns>DataTable of distinct community strings</returns>
        public static DataTable GetReadOnlyCommunityStrings()
        {
            // The != '' comparison also drops NULL communities, because a comparison with NULL is
            // never true; DISTINCT gives each community once.
            string query = @"SELECT DISTINCT(Community) from Nodes WITH (NOLOCK) WHERE Community != ''";

            using (SqlCommand cmd = SqlHelper.GetTextCommand(Limitation.LimitSQL(query)))
            {
                DataTable roCommunities = SqlHelper.ExecuteDataTable(cmd);
                return roCommunities;
            }
        }

        #endregion Community Strings
    }
}
