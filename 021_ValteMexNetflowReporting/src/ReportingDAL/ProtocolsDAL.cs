/*
 * Builds the T-SQL text for the protocol top and detail reports and looks up protocol names from
 * the TransportProtocols table. The top query is nested in layers. A per-direction select reads
 * flow rows and is wrapped in a grouped select, then in an outer template. That batch runs once
 * for each table returned by a stored-procedure cursor and fills the #TopProtocolspre aggregate
 * table. A ranked #Protocols table then picks the top protocols, and these are joined back with
 * their names. Bracketed placeholders are left for the SqlTemplates finalize methods, and the two
 * overrides simply forward to the private builders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Data.SqlClient;
using System.Text;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Security.Permissions;

using ValteMex.Netflow.Reporting;
using ValteMex.Netflow.Reporting.Common;
using ValteMex.Netflow.Reporting.Common.Filters;
using log4net;

namespace ValteMex.Netflow.Reporting.ReportingDAL
{
    public class ProtocolsDAL : ReportingDALBase
    {
        /// <summary>
        /// Returns protocol name for the specified protocol number
        /// </summary>
        /// <param name="protocol">Protocol number</param>
        /// <returns>string</returns>
        public static string GetProtocolName(int protocol)
        {
            // Passes shortName as false, so callers of this overload get the "name : description"
            // form.
            return GetProtocolName(protocol, false);
        }

        /// <summary>
        /// Returns protocol name for the specified protocol number
        /// </summary>
        /// <param name="protocol">Protocol number</param>
        /// <returns>string</returns>
        public static string GetProtocolName(int protocol, bool shortName)
        {
			// The id is an int, so the appended text holds only its numeric value. Name and
			// description are read with two separate single-value queries.
			string objectQuery = "SELECT ProtocolName FROM TransportProtocols WHERE ProtocolID=" + protocol;
            string name = (string)GetSingleParameter(objectQuery);
            string description = (string)GetSingleParameter("SELECT ProtocolDesc FROM TransportProtocols WHERE ProtocolID=" + protocol);

            // With no name, the fallback ignores shortName: protocol 99 yields "Protocol 99".
            if (String.IsNullOrEmpty(name))
            {
                return "Protocol " + protocol;
            }

            if (shortName)
            {
                return name;
            }

            // Name A with description B gives "A : B".
            return String.Format("{0} : {1}", name, description);
        }

        /// <summary>
        /// Build query for unified flowstore
        /// </summary>
        /// <param name="filters"></param>
        /// <param name="topCount"></param>
        /// <returns></returns>
        string BuildUnifiedQuery(IFilterCollection filters, int topCount, bool isAbsolute, string topKey)
        {
            #region Create temp tables
            // Collects the whole batch: temp table creation, the per-table cursor loop, ranking,
            // the final select and the drops, in that order.
            StringBuilder query = new StringBuilder();
            query.Append(@"-- Top query for Top Protocols");

			#region Obtain unified query initialization
            string unifiedFlowsUnionSelectCommand = "";

			// Ingress rows take their interface from InterfaceIDRx and put bytes and packets in
			// the ingress columns, with zeros for egress. The later SUMs over both columns
			// therefore count each direction separately.
			if (filters.Ingress)
            {
                unifiedFlowsUnionSelectCommand = string.Format(@"
        SELECT
			Protocol AS Protocol,
            [DTTOPXXINTERFACENODESELECT]
            SUM(TotalBytesIngress) AS TotalBytesIngress,
            SUM(TotalBytesEgress) AS TotalBytesEgress,
            SUM(TotalPacketsIngress) AS TotalPacketsIngress,
            SUM(TotalPacketsEgress) AS TotalPacketsEgress
		FROM
		(
			 {0}
		) TopXXTable
        [DTJOIN]

        WHERE (1=1) [JOINFILTERS]
        GROUP BY Protocol [DTTOPXXINTERFACENODEGROUP] 
", string.Format(@"
            SELECT 
				{0} AS InterfaceID,
				{1} AS TotalBytesIngress,
                {2} AS TotalBytesEgress,
                {3} AS TotalPacketsIngress,
                {4} AS TotalPacketsEgress,
				*
			 FROM 
				 ' + @TableName + @WithNoLock + '
             WHERE (1=1) AND [FLOWFILTERS]
", "InterfaceIDRx",
"TotalBytes",
"0",
"TotalPackets",
"0"));
            }

            // Egress mirrors the ingress branch: the interface comes from InterfaceIDTx and the
            // totals land in the egress columns.
            if (filters.Egress)
            {
                // When both directions are chosen, UNION ALL keeps both selects, so a flow row
                // counts once as ingress and once as egress. The ' + @TableName + @WithNoLock + '
                // fragment closes and reopens the T-SQL string literal held in @cmd, which splices
                // in the cursor's current table and hint.
                if (filters.Ingress)
                {
                    unifiedFlowsUnionSelectCommand += @"
        UNION ALL"+Environment.NewLine;
                }

                unifiedFlowsUnionSelectCommand += string.Format(@"
        SELECT
			Protocol AS Protocol,
            [DTTOPXXINTERFACENODESELECT]
            SUM(TotalBytesIngress) AS TotalBytesIngress,
            SUM(TotalBytesEgress) AS TotalBytesEgress,
            SUM(TotalPacketsIngress) AS TotalPacketsIngress,
            SUM(TotalPacketsEgress) AS TotalPacketsEgress
		FROM
		(
			 {0}
		) TopXXTable
        [DTJOIN]

        WHERE (1=1) [JOINFILTERS]
        GROUP BY Protocol [DTTOPXXINTERFACENODEGROUP] 
", string.Format(@"
            SELECT 
				{0} AS InterfaceID,
				{1} AS TotalBytesIngress,
                {2} AS TotalBytesEgress,
                {3} AS TotalPacketsIngress,
                {4} AS TotalPacketsEgress,
				*
			 FROM 
				 ' + @TableName + @WithNoLock + '
             WHERE (1=1) AND [FLOWFILTERS]
", "InterfaceIDTx",
"0",
"TotalBytes",
"0",
"TotalPackets"));
            }

			#endregion Obtain unified query initialization
			
            #region Internal queries temporary tables
            int protocolKey;
            // An empty topKey adds no key condition. "6" gives "(Protocol = 6)". A non-numeric key
            // gives "(Protocol = NULL)", which no row satisfies.
            string keySelectCommand = string.IsNullOrEmpty(topKey) ? string.Empty : string.Format("(Protocol = {0})", int.TryParse(topKey, out protocolKey) ? protocolKey.ToString(CultureInfo.InvariantCulture) : "NULL");

            #endregion Internal queries temporary tables

            #endregion //Create temp tables

            // The template and key condition go to GetTopQueryOuterSelect, and the union text is
            // then formatted in as {0}. The select appends to @cmd, which starts as an INSERT
            // without a column list. Its column order must therefore match #TopProtocolspre.
            string unifiedSelectCommand = string.Format(SqlTemplates.GetTopQueryOuterSelect(@"
SET @cmd = @cmd + '
    SELECT
        Protocol,
        [DTINTERFACENODESELECT]
        SUM(TotalBytesIngress + TotalBytesEgress) AS TotalBytes,
        SUM(TotalBytesIngress) AS TotalBytesIngress, 
        SUM(TotalBytesEgress) AS TotalBytesEgress, 
        SUM(TotalPacketsIngress) AS TotalPacketsIngress, 
        SUM(TotalPacketsEgress) AS TotalPacketsEgress
    FROM
    (
       {0}
    ) AS A
    [DTTOPKEYWHERE]
    GROUP BY Protocol [DTINTERFACENODEGROUP]
';", keySelectCommand), unifiedFlowsUnionSelectCommand);

            #region Create temporary tables
            // Protocol is tinyint, so protocol numbers must fit 0–255. In #Protocols it is
            // nullable because a rollup total row carries a NULL protocol, and the absolute branch
            // of the final select reads exactly that row.
            query.Append( @"
--Temp tables creation
-- Aggregate table
CREATE TABLE #TopProtocolspre
(
    Protocol tinyint NOT NULL,
    InterfaceID int NULL,
    NodeID int NULL,
    TotalBytes bigint NOT NULL,
    TotalBytesIngress bigint NOT NULL,
    TotalBytesEgress bigint NOT NULL,
    TotalPacketsIngress bigint NOT NULL,
    TotalPacketsEgress bigint NOT NULL

)
-- Count table
CREATE TABLE #Protocols
(
    Protocol tinyint,
    KeyRank bigint NOT NULL,
    TotalBytesIngress bigint NOT NULL,
    TotalBytesEgress bigint NOT NULL,
    TotalPacketsIngress bigint NOT NULL,
    TotalPacketsEgress bigint NOT NULL
)
");
            // The dumping command is the outer select built above. It still holds its own
            // placeholders, such as [DTTOPXXINTERFACENODESELECT], for finalization.
            string cmd =
 unifiedSelectCommand
 ;
            #endregion Create temporary tables

            // Select top query into #TopProtocolsPre
            query.Append(@"
        [FILTERSTEMPTABLESDECLARATION]

--Declarations
DECLARE @Tables CURSOR;
DECLARE @TableName varchar(100)
DECLARE @NodeID varchar(100)
DECLARE @cmd varchar(max)
DECLARE @WithNoLock varchar(20)

EXEC dbo.swsp_NetFlowGetParametersForDALs
    @DateStart = '[DTSTARTTIME]',
    @DateEnd = '[DTENDTIME]',
    @Nodes = '[DTNODES]',
    @Interfaces = '[DTINTERFACES]',
    @Views = @Tables OUT

FETCH FROM @Tables INTO @TableName, @NodeID;
WHILE @@FETCH_STATUS = 0
BEGIN		
    IF (@TableName='NetFlowSummary1' OR @TableName='NetFlowSummary2' OR @TableName='NetFlowSummary3')
      SET @WithNoLock = ' WITH (NOLOCK) ' 
    ELSE 
      SET @WithNoLock = '' 

    SET @cmd = 'INSERT INTO [DTDUMPINGTABLE]';

    [DTDUMPINGCOMMAND]

    EXEC (@cmd)
    
    FETCH FROM @Tables INTO @TableName, @NodeID;

END
CLOSE @Tables
DEALLOCATE @Tables

    [FILTERSTEMPTABLESDROP]
");
            // These replacements run after the loop text is appended, since that text holds the
            // placeholders. The loop adds a NOLOCK hint only for the NetFlowSummary1–3 tables.
            query.Replace("[DTDUMPINGTABLE]", "#TopProtocolspre");
            // Inserting cmd brings its inner placeholders ([FLOWFILTERS], [DTJOIN] and others)
            // into the batch, so they are filled together with the rest during finalization.
            query.Replace("[DTDUMPINGCOMMAND]", cmd);

            // Create clustered index on Aggregate table
            query.Append(@"
CREATE CLUSTERED INDEX [IX_TopProtocolIDspre] ON #TopProtocolspre (Protocol, NodeID, InterfaceID ASC)");

            // Create Count table
            query.AppendFormat(@"
INSERT INTO #Protocols
SELECT TOP [DTCOUNT] Protocol, SUM(TotalBytes) AS KeyRank,
    SUM(TotalBytesIngress) AS TotalBytesIngress, 
    SUM(TotalBytesEgress) AS TotalBytesEgress, 
    SUM(TotalPacketsIngress) AS TotalPacketsIngress, 
    SUM(TotalPacketsEgress) AS TotalPacketsEgress

FROM #TopProtocolspre
GROUP BY Protocol [DTROLLUP]
ORDER BY SUM(TotalBytes) DESC
");

            // Build variable for Absolute, if required
            query.Append(
@"
-- Select From Aggregate and Join
[DTABSOLUTEUNION]
SELECT
    NULL as Protocol,
	NULL AS ProtocolName,
	NULL AS NodeID,
	NULL AS InterfaceID,
	KeysTable.KeyRank AS TotalBytes,
	0 AS TotalPackets,
    KeysTable.TotalBytesIngress AS TotalBytesIngress, 
    KeysTable.TotalBytesEgress AS TotalBytesEgress, 
    KeysTable.TotalPacketsIngress AS TotalPacketsIngress, 
    KeysTable.TotalPacketsEgress AS TotalPacketsEgress,
	KeysTable.KeyRank AS KeyRankForOrder
FROM #Protocols KeysTable
WHERE Protocol IS NULL

UNION ALL
[DTABSOLUTEUNIONEND]

SELECT 
    FlowStats.Protocol, 
    ProtocolName AS ProtocolName,
    NodeID,
    InterfaceID,
    SUM(TotalBytes) AS TotalBytes,
    0 AS TotalPackets,
    SUM(FlowStats.TotalBytesIngress) AS TotalBytesIngress, 
    SUM(FlowStats.TotalBytesEgress) AS TotalBytesEgress, 
    SUM(FlowStats.TotalPacketsIngress) AS TotalPacketsIngress, 
    SUM(FlowStats.TotalPacketsEgress) AS TotalPacketsEgress,
    KeysTable.KeyRank AS KeyRankForOrder
FROM
    #TopProtocolspre AS FlowStats
    INNER JOIN #Protocols AS KeysTable ON FlowStats.Protocol = KeysTable.Protocol
    --NATIVE JOIN: joining with information about transport protocols
    INNER JOIN TransportProtocols ON FlowStats.Protocol = TransportProtocols.ProtocolID
GROUP BY 
    KeysTable.KeyRank, 
    FlowStats.Protocol,
    ProtocolName,
    NodeID,
    InterfaceID
    [DTWITHROLLUP]
HAVING
(
FlowStats.Protocol IS NOT NULL
AND ProtocolName IS NOT NULL
)
ORDER BY KeyRankForOrder DESC, NodeID, InterfaceID");

            // The temp tables are dropped only after the final select has read them.
            query.Append(@"
DROP TABLE #Protocols
DROP TABLE #TopProtocolspre");
           
            // Filters, count, absolute flag and key go to FinalizeUnifiedQuery, which is left to
            // resolve the remaining placeholders such as [DTCOUNT], [DTROLLUP] and
            // [DTABSOLUTEUNION].
            return SqlTemplates.FinalizeUnifiedQuery(query.ToString(), filters, topCount, isAbsolute, topKey);
        }

        /// <summary>
        /// Build query for unified flowstore.
        /// </summary>
        /// <param name="filters"></param>
        /// <param name="ids"></param>
        /// <param name="absolute"></param>
        /// <returns></returns>
        string BuildProtocolsDetailQuery(IFilterCollection filters, ArrayList ids, bool absolute)
        {
            string query;

            #region Unified Query
            // The plain detail template keeps only the listed protocols, grouped per time bucket.
            const string detailSelectTemplate = @"
SELECT Protocol, [DTFIELD] AS StartTime, SUM(TotalBytes) AS TotalBytes
FROM [DTDATA]
[DTJOIN]
WHERE Protocol IN ({0}) [JOINFILTERS]
GROUP BY [DTFIELDGROUPING], Protocol
";
            // With ROLLUP, each time bucket also gets a row with NULL protocol that totals all
            // protocols. HAVING keeps that row and the listed ids, while [DTFIELD] IS NOT NULL
            // drops the grand total.
            const string detailSelectTemplateAbsolute = @"
SELECT Protocol, [DTFIELD] AS StartTime, SUM(TotalBytes) AS TotalBytes
FROM [DTDATA]
[DTJOIN]
WHERE (1=1) [JOINFILTERS]
GROUP BY [DTFIELDGROUPING], Protocol WITH ROLLUP
HAVING [DTFIELD] IS NOT NULL AND (Protocol IS NULL OR Protocol IN ({0}))
";

            string detailSelectCommand;
            if (absolute)
            {
                detailSelectCommand = detailSelectTemplateAbsolute;
            }
            else
            {
                detailSelectCommand = detailSelectTemplate;
            }

            // The data source is inserted before String.Format fills {0} with the id list from
            // GetTopFilter.
            detailSelectCommand = detailSelectCommand.Replace("[DTDATA]", SqlTemplates.GetDetailInnerTopXxSelect());
            // The formatted select becomes the inner query. The outer text re-sums the dumped rows
            // per protocol and StartTime, and "Protocol tinyint" defines the key column of the
            // dumped table.
            query = SqlTemplates.FinalizeDetailQuery(
                String.Format(detailSelectCommand, GetTopFilter(ids)),
@"
-- Protocol Detail Report
-- [DTFILTERSID]

[INNERQUERY]

SELECT FlowStats.Protocol AS Protocol, StartTime, SUM(TotalBytes) AS TotalBytes FROM 
    [DTDUMPEDTABLE]
AS FlowStats
GROUP BY FlowStats.Protocol, StartTime
ORDER BY StartTime

[DTDETAILDUMPTEARDOWN]
", "Protocol tinyint",  filters
                ); 
            
            #endregion

            return query;
        }

        /// <summary>
        /// tx, rx and customArguments are not used. Direction comes from filters.Ingress and
        /// filters.Egress inside BuildUnifiedQuery.
        /// </summary>
        protected override string BuildTopQuery(IFilterCollection filters, int count, bool tx, bool rx, Dictionary<string, string> customArguments, bool isAbsolute, string topKey)
        {
			return BuildUnifiedQuery(filters, count, isAbsolute, topKey);
        }

        protected override string BuildDetailQuery(IFilterCollection filters, bool includeAbsolute, bool tx, bool rx, ArrayList ids, Dictionary<string, string> customArguments)
        {
			// The includeAbsolute flag chooses between the ROLLUP template and the plain template.
			return BuildProtocolsDetailQuery(filters, ids, includeAbsolute);
		}

        /// <summary>
        /// Prepare sql query string for WHERE Protocol IN(ids)
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        string GetTopFilter(ArrayList ids)
        {
            // Builds the comma list for the IN clause. An empty list returns an empty string.
            if (ids.Count > 0)
            {
                StringBuilder topFilter = new StringBuilder();

                foreach (object id in ids)
                {
                    long value;
                    // Null items and items whose text is not an integer are skipped silently: [6,
                    // "17", null, "x"] yields "6,17".
                    if (id == null || !long.TryParse(id.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                    {
                        continue;
                    }

                    topFilter.Append(value.ToString(CultureInfo.InvariantCulture));
                    topFilter.Append(",");
                }

                // TrimEnd removes the comma left after the last value. If every item was skipped,
                // the result is empty.
                return topFilter.ToString().TrimEnd(',');
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
