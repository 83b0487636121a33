/*
 * Builds SQL text for dashboard top-N lists of nodes, interfaces, volumes and wireless access
 * points and clients, runs it through SqlHelper and returns the rows as a DataTable. Most query
 * methods follow the same order. They wrap the caller's filter with CommonHelper.FormatFilter into
 * a WHERE fragment, or nothing when it is empty. They format the SELECT with the record limit and
 * the shared node and interface status exclusions, pass the text through Limitation.LimitSQL, and
 * execute it in a disposed SqlCommand. Response-time lists take two passes so negative readings
 * come first. The column-name helpers read one row only to learn a table's columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Web.DAL
{
    /// <summary>
    /// This is the Client's (website's) own Data Access Layer. In cases where
    /// we had to add or modify code to support the website in a ways not
    /// represented in DAL.cs or SqlHelper.cs, we did this second extended DAL.
    /// Here is where we stored this code and where you should modify your code
    /// if you need to.
    /// </summary>
    public static class TopXXDAL
    {

        /// <summary>
        /// The default joins the exclusion onto a condition that already stands in the WHERE
        /// clause.
        /// </summary>
        public static string GetNodeStatusFilter()
        {
            return GetNodeStatusFilter("AND");
        }

        /// <summary>
        /// With the default prefix this yields " AND Nodes.Status NOT IN ('11', '9', '12') ". The
        /// operator comes first, so callers must place the fragment after another condition. The
        /// codes are written as quoted literals.
        /// </summary>
        public static string GetNodeStatusFilter(string prefixOperator)
        {
            return string.Format(" {3} Nodes.Status NOT IN ('{0}', '{1}', '{2}') ",
                                     11,
                                     9,
                                     12,
                                     prefixOperator);
        }

        /// <summary>
        /// Interface counterpart of the node exclusion, with two codes. It always starts with AND,
        /// so it must follow another condition.
        /// </summary>
        [Obsolete("Moved to ValteMex.NPM.Web.DAL.TopXXDAL")]
        private static string GetInterfaceStatusFilter()
        {
            return string.Format(" AND Interfaces.Status NOT IN ('{0}', '{1}') ",
                                9,
                                12);
        }

        #region Node Dashboard - Response Time

        /// <summary>
        /// Uses the two-pass logic in GetResponseTime with the ResponseTime column.
        /// </summary>
        public static DataTable GetCurrentResponseTime(int maxRecords, string filter)
        {
            return GetResponseTime("ResponseTime", maxRecords, filter);
        }

        /// <summary>
        /// Same two-pass logic, reading AvgResponseTime instead.
        /// </summary>
        public static DataTable GetAverageResponseTime(int maxRecords, string filter)
        {
            return GetResponseTime("AvgResponseTime", maxRecords, filter);
        }

        public static DataTable GetPercentLoss(int maxRecords, string filter)
        {
            // A non-empty filter becomes "(formatted) AND " so it sits in front of the PercentLoss
            // condition. A null or empty filter leaves that condition standing alone.
            filter = string.IsNullOrEmpty(filter)
                    ? string.Empty
                    : string.Format("({0}) AND ", ValteMex.Orion.Core.Common.CommonHelper.FormatFilter(filter));//Possible SQL Injection! "Filter" is from the AccountLimitation. Check Limitation.CheckLimitation usage.
            // Only nodes with some packet loss qualify, listed from the highest loss down. The
            // status exclusion goes after the fixed condition.
            string sql = string.Format(@"
SELECT TOP {0} NodeID, Caption, GroupStatus, PercentLoss, IP_Address, DNS, SysName, C.GUID, Status
FROM Nodes WITH (NOLOCK) 
LEFT OUTER JOIN WebCommunityStrings C ON Nodes.Community=C.CommunityString
WHERE {1} PercentLoss>0 {2}  Order By PercentLoss DESC", 
                                        maxRecords,
                                        filter,
                                        GetNodeStatusFilter());

            // LimitSQL gets the finished statement. Any edit to the query text must be made before
            // this call.
            sql = Limitation.LimitSQL(sql);

            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                return SqlHelper.ExecuteDataTable(cmd);
            }
        }

        #endregion


        #region Node Dashboard - Node Load

        public static DataTable GetCPULoad(int maxRecords, string filter)
        {
            // Same filter wrapping as the other node queries. The fragment must precede the
            // CPULoad condition because it ends in AND.
            filter = string.IsNullOrEmpty(filter)
                    ? string.Empty
                    : string.Format("({0}) AND ", ValteMex.Orion.Core.Common.CommonHelper.FormatFilter(filter));//Possible SQL Injection! "Filter" is from the AccountLimitation. Check Limitation.CheckLimitation usage.

            // CPULoad>=0 keeps idle nodes at zero load but drops negative values. This differs
            // from the loss, memory and volume queries, which need a value above zero.
            string sql = string.Format(@"
SELECT TOP {0} NodeID, Caption, GroupStatus, CPULoad, IP_Address, DNS, SysName, C.GUID, Status
FROM Nodes WITH (NOLOCK) 
LEFT OUTER JOIN WebCommunityStrings C ON Nodes.Community=C.CommunityString
WHERE {1} CPULoad>=0 {2} Order By CPULoad DESC", 
                                        maxRecords, 
                                        filter, 
                                        GetNodeStatusFilter());
            sql = Limitation.LimitSQL(sql);
        
            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                return SqlHelper.ExecuteDataTable(cmd);
            }
        }

        public static DataTable GetMemoryUtilization(int maxRecords, string filter)
        {
            filter = string.IsNullOrEmpty(filter)
                    ? string.Empty
                    : string.Format("({0}) AND ", ValteMex.Orion.Core.Common.CommonHelper.FormatFilter(filter));//Possible SQL Injection! "Filter" is from the AccountLimitation. Check Limitation.CheckLimitation usage.

            // Nodes reporting zero or negative memory use are left out, and the fullest nodes come
            // first.
            string sql = string.Format(@"
SELECT TOP {0} NodeID, Caption, GroupStatus, PercentMemoryUsed, IP_Address, DNS, SysName, C.GUID, Status
FROM Nodes WITH (NOLOCK) 
LEFT OUTER JOIN WebCommunityStrings C ON Nodes.Community=C.CommunityString
WHERE {1} PercentMemoryUsed>0 {2} Order By PercentMemoryUsed DESC", 
                                        maxRecords,
                                        filter,
                                        GetNodeStatusFilter());
            sql = Limitation.LimitSQL(sql);
            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                return SqlHelper.ExecuteDataTable(cmd);
            }
        }
        #endregion

        #region Wireless Dashboard

        [Obsolete("Moved to ValteMex.NPM.Web.DAL.TopXXDAL")]
        public static DataTable GetAPsByClientsCount(int maxRecords, string filter)
        {
            // Here the fragment is "AND (filter)" and follows the fixed conditions. The node
            // queries instead put "(filter) AND " in front, so the two forms can't be swapped.
            filter = string.IsNullOrEmpty(filter) 
                    ? string.Empty 
                    : string.Format("AND ({0})", ValteMex.Orion.Core.Common.CommonHelper.FormatFilter(filter));//Possible SQL Injection! "Filter" is from the AccountLimitation. Check Limitation.CheckLimitation usage.

            // Rogue and unavailable access points are excluded. Access points with equal client
            // counts are ordered by name.
            string sql = string.Format(
            @"
SELECT TOP {0} APs.NodeID, APs.ID, APs.AP_Name, APs.IPAddress, APs.WirelessType, APs.ClientsCount  
FROM NPM_NV_WL_APS_V As APs 
INNER JOIN Nodes ON (Nodes.NodeID = APs.NodeID)
WHERE (APs.WirelessType <> 'Rogue') AND (APs.Available = 1) AND (N_Status = 1) {1} {2}
ORDER BY APs.ClientsCount DESC, APs.AP_Name ASC",
            maxRecords, filter, GetNodeStatusFilter());  

            sql = Limitation.LimitSQL(sql);
            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                return SqlHelper.ExecuteDataTable(cmd);
            }
        }
        [Obsolete("Moved to ValteMex.NPM.Web.DAL.TopXXDAL")]
        public static DataTable GetWirelessClientsByTraffic(int maxRecords, string filter)
        {
            filter = string.IsNullOrEmpty(filter)
                    ? string.Empty
                    : string.Format("AND ({0})", ValteMex.Orion.Core.Common.CommonHelper.FormatFilter(filter));//Possible SQL Injection! "Filter" is from the AccountLimitation. Check Limitation.CheckLimitation usage.

            // WHERE (1=1) gives the AND-prefixed filter and status fragments something to attach
            // to, even when the filter is empty.
            string sql = string.Format(
            @"
SELECT TOP {0} CL.OrionLink, CL.AccessPointID, CL.Client_IPAddress, CL.Client_SSID, CL.FirstUpdate, CL.Client_TxRate, ISNULL(CL.Client_TotalBytesTxPerSec,0) AS Client_TotalBytesTxPerSec, ISNULL(CL.Client_TotalBytesRxPerSec,0) AS Client_TotalBytesRxPerSec
FROM NPM_NV_WL_CLIENTS_V As CL 
INNER JOIN Nodes ON (Nodes.NodeID = CL.NodeID)
WHERE (1=1) {1} {2}
ORDER BY CL.Client_TotalBytesTxPerSec+CL.Client_TotalBytesRxPerSec DESC, CL.Client_SSID ASC",
            maxRecords, filter, GetNodeStatusFilter());

            sql = Limitation.LimitSQL(sql);
            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                return SqlHelper.ExecuteDataTable(cmd);
            }
        }

        #endregion
        #region Network Dashboard - Interface Traffic

        [Obsolete("Moved to ValteMex.NPM.Web.DAL.TopXXDAL")]
        public static DataTable GetInterfaceTraffic(int maxRecords, string filter)
        {
            // Unlike the other methods, an empty filter becomes 1=1 because no fixed condition
            // follows it. Both status fragments start with AND and need a condition before them.
            filter = string.IsNullOrEmpty(filter)
                    ? "1=1"
                    : string.Format("({0})", ValteMex.Orion.Core.Common.CommonHelper.FormatFilter(filter));//Possible SQL Injection! "Filter" is from the AccountLimitation. Check Limitation.CheckLimitation usage.

            // Interfaces are ranked by combined in and out bits per second. Node and interface
            // captions break ties, so equal totals keep a steady order.
            string sql = string.Format(@"
SELECT TOP {0} Nodes.NodeID, Nodes.Caption as NodeName, Nodes.GroupStatus,
    Interfaces.InterfaceID, Interfaces.Caption, Interfaces.StatusLED, 
    Interfaces.InBps, Interfaces.OutBps,
    Nodes.IP_Address, Nodes.DNS, Nodes.SysName, C.GUID,
    Interfaces.InterfaceName, Interfaces.InterfaceIndex, Nodes.Status as NodeStatus
FROM Interfaces 
INNER JOIN Nodes ON Interfaces.NodeID = Nodes.NodeID 
LEFT OUTER JOIN WebCommunityStrings C ON Nodes.Community=C.CommunityString
WHERE {1} {2} {3}
ORDER BY (Interfaces.InBps+Interfaces.OutBps) DESC, Nodes.Caption, Interfaces.Caption",
                                       maxRecords,
                                       filter,
                                       GetNodeStatusFilter(),
                                       GetInterfaceStatusFilter());
            sql = Limitation.LimitSQL(sql);
          
            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                return SqlHelper.ExecuteDataTable(cmd);
            }
        }

        #endregion

        #region Network Dashboard - Interface Utilization

        [Obsolete("Moved to ValteMex.NPM.Web.DAL.TopXXDAL")]
        public static DataTable GetInterfaceUtilization(int maxRecords, string filter)
        {
            // The fragment ends in AND so the utilization condition can follow it.
            filter = string.IsNullOrEmpty(filter) 
                    ? string.Empty
                    : string.Format("({0}) AND ", ValteMex.Orion.Core.Common.CommonHelper.FormatFilter(filter));//Possible SQL Injection! "Filter" is from the AccountLimitation. Check Limitation.CheckLimitation usage.

            // Only interfaces with a nonzero combined in-plus-out utilization appear. Node and
            // interface captions break ties.
            string sql = string.Format(@"
SELECT TOP {0} Nodes.NodeID, Nodes.Caption as NodeName, Nodes.GroupStatus,
    Interfaces.InterfaceID, Interfaces.Caption, Interfaces.StatusLED, 
    Interfaces.InPercentUtil, Interfaces.OutPercentUtil,
    Nodes.IP_Address, Nodes.DNS, Nodes.SysName, C.GUID,
    Interfaces.InterfaceName, Interfaces.InterfaceIndex, Nodes.Status as NodeStatus
FROM Interfaces 
INNER JOIN Nodes ON Interfaces.NodeID = Nodes.NodeID 
LEFT OUTER JOIN WebCommunityStrings C ON Nodes.Community=C.CommunityString
WHERE {1} (Interfaces.InPercentUtil+Interfaces.OutPercentUtil)>0 {2} {3}
ORDER BY (Interfaces.InPercentUtil+Interfaces.OutPercentUtil) DESC, Nodes.Caption, Interfaces.Caption",
                                       maxRecords,
                                       filter,
                                       GetNodeStatusFilter(),
                                       GetInterfaceStatusFilter());
            sql = Limitation.LimitSQL(sql);
            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                return SqlHelper.ExecuteDataTable(cmd);
            }
        }

        #endregion


        #region Network Dashboard - Interface Errors/Discards

        [Obsolete("Moved to ValteMex.NPM.Web.DAL.TopXXDAL")]
        public static DataTable GetErrorsDiscardsThisHour(int maxRecords, string filter)
        {
            // The suffix "ThisHour" picks the hourly error and discard columns in
            // GetErrorsDiscards.
            return GetErrorsDiscards("ThisHour", maxRecords, filter);
        }

        [Obsolete("Moved to ValteMex.NPM.Web.DAL.TopXXDAL")]
        public static DataTable GetErrorsDiscardsToday(int maxRecords, string filter)
        {
            // The suffix "Today" picks the daily counter columns.
            return GetErrorsDiscards("Today", maxRecords, filter);
        }

        /// <summary>
        /// The time is spliced into column names, so "Today" reads InErrorsToday, OutErrorsToday,
        /// InDiscardsToday and OutDiscardsToday. It must be a suffix that exists on Interfaces. In
        /// this format string {0} is the suffix and {1} the record limit, an order that differs
        /// from the other methods.
        /// </summary>
        private static DataTable GetErrorsDiscards(string time, int maxRecords, string filter)
        {
            filter = string.IsNullOrEmpty(filter)
                    ? string.Empty
                    : string.Format("({0}) AND ", ValteMex.Orion.Core.Common.CommonHelper.FormatFilter(filter));//Possible SQL Injection! "Filter" is from the AccountLimitation. Check Limitation.CheckLimitation usage.

            // An interface is listed only when the four counters add up to more than zero, and it
            // is ranked by that same sum.
            string sql = string.Format(@"
SELECT TOP {1} Nodes.NodeID, Nodes.Caption as NodeName, Nodes.GroupStatus,
    Interfaces.InterfaceID, Interfaces.Caption, Interfaces.StatusLED, 
    Interfaces.InErrors{0}, Interfaces.OutErrors{0}, Interfaces.InDiscards{0}, Interfaces.OutDiscards{0},
    Nodes.IP_Address, Nodes.DNS, Nodes.SysName, C.GUID,
    Interfaces.InterfaceName, Interfaces.InterfaceIndex, Nodes.Status As NodeStatus
FROM Interfaces 
INNER JOIN Nodes ON Interfaces.NodeID = Nodes.NodeID 
LEFT OUTER JOIN WebCommunityStrings C ON Nodes.Community=C.CommunityString
WHERE {2} (Interfaces.InErrors{0}+Interfaces.OutErrors{0}+Interfaces.InDiscards{0}+Interfaces.OutDiscards{0})>0 
 {3} {4}
ORDER BY (Interfaces.InErrors{0}+Interfaces.OutErrors{0}+Interfaces.InDiscards{0}+Interfaces.OutDiscards{0}) DESC, Nodes.Caption, Interfaces.Caption",
                                      time, maxRecords, filter, GetNodeStatusFilter(), GetInterfaceStatusFilter());
            sql = Limitation.LimitSQL(sql);
            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                return SqlHelper.ExecuteDataTable(cmd);
            }
        }
        #endregion

        /// <summary>
        /// Gets top XX nodes by the specified column. Nodes with a negative value come first, the rest is filled up with nodes ordered by the column.
        /// </summary>
        private static DataTable GetResponseTime(string column, int maxRecords, string filter)
        {
            filter = string.IsNullOrEmpty(filter)
                    ? string.Empty
                    : string.Format("({0}) AND ", ValteMex.Orion.Core.Common.CommonHelper.FormatFilter(filter));//Possible SQL Injection! "Filter" is from the AccountLimitation. Check Limitation.CheckLimitation usage.

            // SELECT TOP 10 with condition <0 will return no more than 10 rows. Hence nodes with response time >= 0 will be omitted
            string sql = string.Format(@"
SELECT TOP {1} NodeID, Caption, GroupStatus, {0}, PercentLoss, IP_Address, DNS, SysName, C.GUID, Status
FROM Nodes WITH (NOLOCK) 
LEFT OUTER JOIN WebCommunityStrings C ON Nodes.Community=C.CommunityString
WHERE {2} {0}<0 {3} Order By PercentLoss DESC",
                                       column,
                                       maxRecords,
                                       filter,
                                       GetNodeStatusFilter());
            // This first pass orders by PercentLoss, not by the response-time column.
            sql = Limitation.LimitSQL(sql);

            DataTable table;

            // One command serves both passes, so both run within this using block.
            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                table = SqlHelper.ExecuteDataTable(cmd);
                // Example with maxRecords 10: if 3 nodes have a negative value, the second pass
                // asks for TOP 7 nodes with the column at or above zero, sorted by it in
                // descending order. If the first pass already returns 10 rows, the second pass is
                // skipped.
                if (table.Rows.Count < maxRecords)
                {
                    //note: Top XX limitation is at first applied ON <0 condition...
                    sql = string.Format(@"
SELECT TOP {1} NodeID, Caption, GroupStatus, {0}, PercentLoss, IP_Address, DNS, SysName, C.GUID, Status
FROM Nodes WITH (NOLOCK) 
LEFT OUTER JOIN WebCommunityStrings C ON Nodes.Community=C.CommunityString
WHERE {2} {0}>=0 {3} Order By {0} DESC",
                                        column,
                                        maxRecords - table.Rows.Count,
                                        filter,
                                        GetNodeStatusFilter());
                    // The second statement also goes through LimitSQL before it replaces the
                    // command text.
                    cmd.CommandText = Limitation.LimitSQL(sql);
                    // The first-pass table goes into ExecuteDataTable, and the call's return
                    // becomes the result. Negative rows stay first only if that overload keeps the
                    // existing rows ahead of the new ones.
                    table = SqlHelper.ExecuteDataTable(cmd, table);
                }
            }
            return table;
        }

        /// <summary>
        /// Volumes at zero or negative percent used are excluded. VolumeTypeIcon comes back under
        /// the alias Icon.
        /// </summary>
        public static DataTable GetVolumeDiskSpace(int maxRecords, string filter)
        {
            filter = string.IsNullOrEmpty(filter)
                    ? string.Empty
                    : string.Format("({0}) AND ", ValteMex.Orion.Core.Common.CommonHelper.FormatFilter(filter));//Possible SQL Injection! "Filter" is from the AccountLimitation. Check Limitation.CheckLimitation usage.

            string sql = string.Format(@"
SELECT TOP {0} Nodes.NodeID, Nodes.Caption as NodeName, Nodes.GroupStatus, Volumes.VolumeTypeIcon as Icon,
	Volumes.VolumeID, Volumes.StatusLED, Volumes.VolumePercentUsed, Volumes.Caption, 
	Nodes.IP_Address, Nodes.DNS, Nodes.SysName, C.GUID, Nodes.Status
FROM Volumes 
INNER JOIN Nodes ON Volumes.NodeID = Nodes.NodeID 
LEFT OUTER JOIN WebCommunityStrings C ON Nodes.Community=C.CommunityString
WHERE {1} Volumes.VolumePercentUsed>0 {2}
ORDER BY Volumes.VolumePercentUsed DESC",
                                       maxRecords,
                                       filter,
                                       GetNodeStatusFilter());
            sql = Limitation.LimitSQL(sql);
            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql)) 
            {
                return SqlHelper.ExecuteDataTable(cmd);
            }
        }

        [Obsolete("Moved to ValteMex.NPM.Web.DAL.TopXXDAL")]
        public static DataTable GetRelativeMulticastPacketRate(int maxRecords, string filter)
        {
            filter = string.IsNullOrEmpty(filter)
                    ? string.Empty
                    : string.Format("({0}) AND ", ValteMex.Orion.Core.Common.CommonHelper.FormatFilter(filter));//Possible SQL Injection! "Filter" is from the AccountLimitation. Check Limitation.CheckLimitation usage.

            // The WHERE clause filters out rows whose InPps or OutPps is zero or negative; those
            // rates are the divisors in the ratio columns and in the ORDER BY. Rows are ranked by
            // the sum of the inbound and outbound multicast ratios.
            string sql = string.Format(@"
SELECT TOP {0} Nodes.NodeID, Nodes.Caption as NodeName, Nodes.GroupStatus,
    Interfaces.InterfaceID, Interfaces.Caption, Interfaces.StatusLED, 
	Interfaces.InMcastPps / Interfaces.InPps * 100 AS InBroadcastPercent, Interfaces.InPps,
	Interfaces.OutMcastPps / Interfaces.OutPps * 100 AS OutBroadcastPercent, Interfaces.OutPps,
	Nodes.IP_Address, Nodes.DNS, Nodes.SysName, C.GUID,
    Interfaces.InterfaceName, Interfaces.InterfaceIndex, Nodes.Status as NodeStatus
FROM Interfaces 
INNER JOIN Nodes ON Interfaces.NodeID = Nodes.NodeID 
LEFT OUTER JOIN WebCommunityStrings C ON Nodes.Community=C.CommunityString
WHERE {1} (Interfaces.OutPps > 0) AND (Interfaces.InPps > 0) {2} {3}
ORDER BY (Interfaces.InMcastPps / Interfaces.InPps + Interfaces.OutMcastPps / Interfaces.OutPps) DESC",
                                       maxRecords,
                                       filter,
                                       GetNodeStatusFilter(),
                                       GetInterfaceStatusFilter());
            sql = Limitation.LimitSQL(sql);
            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                return SqlHelper.ExecuteDataTable(cmd);
            }
        }

        /// <summary>
        /// Gets all column names from Node table
        /// </summary>
        public static IList<string> GetNodeColumnNames()
        {
            // Column names come from the live Nodes table, so added columns appear without code
            // changes.
            return GetTableColumnNames("Nodes");
        }

        /// <summary>
        /// Gets all column names from Interface table
        /// </summary>
        public static IList<string> GetInterfaceColumnNames()
        {
            return GetTableColumnNames("Interfaces");
        }

        /// <summary>
        /// Gets all column names from Volumes table
        /// </summary>
        public static IList<string> GetVolumeColumnNames()
        {
            return GetTableColumnNames("Volumes");
        }

        /// <summary>
        /// Gets all column names from table
        /// </summary>
        /// <param name="tableName">Table name</param>
        private static IList<string> GetTableColumnNames(string tableName)
        {
            // The table name is inserted directly into the text. The public callers here pass only
            // the fixed names Nodes, Interfaces and Volumes.
            string sql = string.Format("SELECT TOP 1 * FROM {0}", tableName);
            DataTable nodeTable;
            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
                nodeTable = SqlHelper.ExecuteDataTable(cmd);

            var columns = new List<string>();
            // Names come from the DataTable's columns, not from row values, in the order SELECT *
            // returned them.
            foreach (DataColumn column in nodeTable.Columns)
                columns.Add(column.ColumnName);

            return columns;
        }
    }
}
