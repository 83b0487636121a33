/*
 * Builds T-SQL batches for a top-applications report and an application-over-time detail report,
 * and looks up a single application's display name. The base-class overrides BuildTopQuery and
 * BuildDetailQuery send each request either to a builder that reads the preaggregated
 * NetFlowTopXXApplications table or to one that works from raw flow ports. The raw-port top query
 * creates temp tables, loops a cursor over the source tables returned by a stored procedure,
 * inserts each table's rows with dynamic SQL, ranks application keys, and then joins detail rows
 * back to those keys. Bracketed placeholders stay in the text for the SqlTemplates finalize
 * methods to fill. The private helpers turn application ids into SQL predicates for these queries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using ValteMex.Netflow.Reporting.Common;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.Filters.SQL;
using ValteMex.Netflow.Strings;

namespace ValteMex.Netflow.Reporting.ReportingDAL
{
    /// <summary>
    /// Applications DAL for top applications and interfaces.
    /// </summary>
    public class ApplicationsDAL : ReportingDALBase
    {
        /// <summary>
        /// Gets the name of the aplication from application database.
        /// </summary>
        /// <param name="appID">The application ID, i.e. port.</param>
        /// <returns>Application name, i.e. NETBIOS.</returns>
        public static string GetApplicationName(string appID)
        {
            // Passing false means a found name comes back with the id appended in parentheses, as
            // long as the port is at most 100000.
            return GetApplicationName(appID, false);
        }

        /// <summary>
        /// Gets the name of the aplication from application database.
        /// </summary>
        /// <param name="appID">The app ID.</param>
        /// <param name="shortName">if set to <c>true</c> returns the name without the application ID.</param>
        /// <returns>
        /// Application name, i.e. NETBIOS.
        /// </returns>
        public static string GetApplicationName(string appID, bool shortName)
        {
            // The id is parsed into a port and TCP and UDP flags. A port of -1 returns a fixed
            // resource string at once, without a database query.
            ApplicationID idObject = new ApplicationID(appID);

            if (idObject.Port == -1)
            {
                return Resources.NTALIBCODE_MM0_41;
            }

            // Convert.ToInt32 turns the boolean flags into 0 or 1 to match the NetFlowApps TCP and
            // UDP columns. The port and the flags are formatted directly into the SQL text.
            string sqlQuery = string.Format(
                " SELECT AppName FROM NetFlowApps WHERE MapTo={0} AND TCP={1} AND UDP={2}",
                idObject.Port,
                Convert.ToInt32(idObject.TCP),
                Convert.ToInt32(idObject.UDP));

            // The scalar result is cast to string. A null result and an empty name both go to the
            // else branch.
            string name = (string)GetSingleParameter(sqlQuery);

            if (!string.IsNullOrEmpty(name))
            {
                // Example: the lookup finds name N, appID is "X", shortName is false and the port
                // is 80, so the result is "N (X)". A port above 100000, or shortName set to true,
                // returns just N.
                if (!shortName && idObject.Port <= 100000)
                {
                    return name + " (" + appID + ")";
                }
                
                return name;
            }
            else
            {
                // When no name is found, the appID is placed into a resource format string.
                return string.Format(Resources.NTALIBCODE_MM0_42, appID);
            }
        }

        /// <summary>
        /// Builds the applications top query.
        /// </summary>
        private string BuildApplicationsTopQuery(IFilterCollection filters, int topCount, bool isAbsolute, string topKey)
        {
            // The preaggregated builder is used whenever AggregationHelper allows it for
            // Applications with these filters and this count. The rest of this method builds the
            // raw-flow query.
            if (AggregationHelper.CanQueryPreaggregatedData(Orion.NetFlow.Interfaces.AggregatedEntity.Applications, filters, topCount))
            {
                return BuildTopQueryAggregated(filters, topCount, isAbsolute, topKey);
            }

            // Only the first filter that implements INetflowApplicationFilter is checked. If there
            // is none, existUnknownApplication is false and every later choice takes the
            // known-applications variant.
            INetflowApplicationFilter appFilter = (filters.ToList().Find(p => p is INetflowApplicationFilter)) as INetflowApplicationFilter;
            bool existUnknownApplication = (appFilter != null && appFilter.ExistUnknownApplication);

            StringBuilder content = new StringBuilder();
            content.Append("-- Top query for Top Applications");
            content.Append("\n\n");
            content.Append("--Temp tables creation");
            // #TopPortspre collects the rows dumped from each source table, and #Apps holds the
            // ranked keys. The Protocol column of #Apps is added only when unknown applications
            // are included, because only then do the #Apps insert and the main join select and
            // compare a protocol for each key.
            content.AppendFormat(
@"
CREATE TABLE #TopPortspre
(
	Port int NOT NULL,
    Protocol int NOT NULL,
	InterfaceID int NULL,
    NodeID int NULL,
    TotalBytes bigint NOT NULL,
    TotalBytesIngress bigint NOT NULL,
    TotalBytesEgress bigint NOT NULL,
    TotalPacketsIngress bigint NOT NULL,
    TotalPacketsEgress bigint NOT NULL
)

CREATE TABLE #Apps
(
	AppID varchar(7),
    {0}
    KeyRank bigint NOT NULL,
    TotalBytesIngress bigint NOT NULL,
    TotalBytesEgress bigint NOT NULL,
    TotalPacketsIngress bigint NOT NULL,
    TotalPacketsEgress bigint NOT NULL
)
",
 existUnknownApplication ? "Protocol int NULL," : string.Empty);

            string subQuery = string.Empty;

            // This variant keeps raw ports: the source port, or the destination port when the
            // source port is zero. It does not join NetFlowApps, so ports with no application
            // definition survive and can be reported as unknown.
            const string sqlTemplate =
@"
        SELECT
			CASE WHEN SourcePort=0 THEN DestPort ELSE SourcePort END AS Port,
			Protocol,
            [DTTOPXXINTERFACENODESELECT]
			SUM(TotalBytesIngress) AS TotalBytesIngress,
            SUM(TotalBytesEgress) AS TotalBytesEgress,
            SUM(TotalPacketsIngress) AS TotalPacketsIngress,
            SUM(TotalPacketsEgress) AS TotalPacketsEgress
		FROM
        (
            {0}
        )  TopXXTable
        [DTJOIN]
		WHERE (1=1) [JOINFILTERS]
        GROUP BY CASE WHEN SourcePort=0 THEN DestPort ELSE SourcePort END, Protocol [DTTOPXXINTERFACENODEGROUP]
";

            // This variant maps each flow to an enabled NetFlowApps entry, trying the source port
            // before the destination port. TCP*6=Protocol matches protocol 6 only when the TCP
            // flag is 1, and UDP*17 works the same way for 17. Unmatched flows get Port -1.
            // Example: SourcePort 0, DestPort 53, Protocol 17 and an entry with MapTo 53 and UDP=1
            // give Port 53.
            const string sqlTemplateNoUnknown =
@"
        SELECT
			COALESCE(apsrc.MapTo, apdst.MapTo, -1) AS Port,
			Protocol,
            [DTTOPXXINTERFACENODESELECT]
            SUM(TotalBytesIngress) AS TotalBytesIngress,
            SUM(TotalBytesEgress) AS TotalBytesEgress,
            SUM(TotalPacketsIngress) AS TotalPacketsIngress,
            SUM(TotalPacketsEgress) AS TotalPacketsEgress
		FROM
		(
			 {0}
		) TopXXTable
        LEFT JOIN NetFlowApps apsrc ON (apsrc.MapTo = SourcePort) AND (apsrc.Enabled = 1) AND (SourcePort<>0) AND ((apsrc.TCP*6=Protocol) OR (apsrc.UDP*17=Protocol))
		LEFT JOIN NetFlowApps apdst ON (apdst.MapTo = DestPort) AND (apdst.Enabled = 1) AND (DestPort<>0) AND ((apdst.TCP*6=Protocol) OR (apdst.UDP*17=Protocol))
        [DTJOIN]
        WHERE (1=1) [JOINFILTERS]
            
        GROUP BY COALESCE(apsrc.MapTo, apdst.MapTo, -1), Protocol [DTTOPXXINTERFACENODEGROUP]
";

            // The ingress half puts TotalBytes and TotalPackets into the ingress columns under the
            // receiving interface. The egress half zeroes those columns and fills the egress ones
            // under InterfaceIDTx. The zero columns keep both halves compatible for UNION ALL.
            if (filters.Ingress)
            {
                // This text sits inside a T-SQL string literal. ' + @TableName + ' closes the
                // literal, adds the cursor's current table name and reopens it, so each pass of
                // the cursor loop reads a different table.
                string innerSelect = string.Format(
@"
            SELECT 
				{0} AS InterfaceID,
				{1} AS TotalBytesIngress,
                {2} AS TotalBytesEgress,
                {3} AS TotalPacketsIngress,
                {4} AS TotalPacketsEgress,
				*
			 FROM 
				 ' + @TableName + '
             WHERE (Protocol=6 OR Protocol=17) AND [FLOWFILTERS]
",
                "InterfaceIDRx",
                "TotalBytes", "0", "TotalPackets", "0");

                subQuery = string.Format(existUnknownApplication ? sqlTemplate : sqlTemplateNoUnknown, innerSelect);
            }

            if (filters.Egress)
            {
                if (filters.Ingress)
                {
                    // UNION ALL is added only when both directions are present. With egress alone,
                    // subQuery starts directly with the egress select.
                    subQuery += Environment.NewLine + "UNION ALL" + Environment.NewLine;
                }

                string innerSelect = string.Format(
@"
            SELECT 
				{0} AS InterfaceID,
				{1} AS TotalBytesIngress,
                {2} AS TotalBytesEgress,
                {3} AS TotalPacketsIngress,
                {4} AS TotalPacketsEgress,
				*
			 FROM 
				 ' + @TableName + '
             WHERE (Protocol=6 OR Protocol=17) AND [FLOWFILTERS]
",
                "InterfaceIDTx",
                "0", "TotalBytes", "0", "TotalPackets");

                subQuery += string.Format(existUnknownApplication ? sqlTemplate : sqlTemplateNoUnknown, innerSelect);
            }

            // A non-empty topKey limits the dump to one port and its protocols. An empty key gives
            // an empty filter.
            string topKeyFilter = GetTopKeyFilter(topKey);
            // The outer select returned by GetTopQueryOuterSelect is used as a format string, and
            // subQuery fills its {0}. The resulting text extends @cmd, which already begins with
            // INSERT INTO #TopPortspre, so each source table's rows are summed per Port and
            // Protocol and inserted.
            string dumpCommand = string.Format(
SqlTemplates.GetTopQueryOuterSelect(
@"
SET @cmd = @cmd + '
SELECT TOP [DTTOPDUMP]
        Port AS [Port],
		Protocol AS Protocol,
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
    GROUP BY Port, Protocol [DTINTERFACENODEGROUP]
    ORDER BY SUM(TotalBytesIngress + TotalBytesEgress) DESC
';",
topKeyFilter),
 subQuery);

            // The stored procedure opens a cursor of table names and node IDs for the date range,
            // nodes and interfaces. One dynamic INSERT is built and executed per table.
            // @WithNoLock holds a NOLOCK hint for the three named summary tables and is empty for
            // any other table.
            content.Append(
@"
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

            // These replacements must come after the Append, because the placeholders exist only
            // in the text just appended.
            content.Replace("[DTDUMPINGTABLE]", "#TopPortspre");
            content.Replace("[DTDUMPINGCOMMAND]", dumpCommand);

            // A port can appear in several #TopPortspre rows, one per source table. #TopApps2 sums
            // them into one row per Port, Protocol, NodeID and InterfaceID.
            content.Append(
@"
CREATE TABLE #TopApps2
(
	Port int,
    Protocol int,
	InterfaceID int NULL,
    NodeID int NULL,
	TotalBytes bigint NOT NULL,
	TotalBytesIngress bigint NOT NULL,
    TotalBytesEgress bigint NOT NULL,
    TotalPacketsIngress bigint NOT NULL,
    TotalPacketsEgress bigint NOT NULL
)


INSERT INTO #TopApps2
SELECT 
	Port, 
	Protocol, 
	InterfaceID, 
	NodeID, 
	SUM(TotalBytes) AS TotalBytes, 
	SUM(TotalBytesIngress) AS TotalBytesIngress,
	SUM(TotalBytesEgress) AS TotalBytesEgress,
	SUM(TotalPacketsIngress) AS TotalPacketsIngress,
	SUM(TotalPacketsEgress) AS TotalPacketsEgress 
FROM #TopPortspre
GROUP BY Port, Protocol, NodeID, InterfaceID
");
            // Each port takes the AppID of a NetFlowApps entry matching its port and protocol, or
            // else its own number as text, and the top [DTCOUNT] keys by total bytes are kept.
            // With unknown applications, Protocol is -1 for matched keys and the flow protocol for
            // unmatched ones, so an unmapped port seen on both TCP and UDP ranks as two keys.
            // Without them, the join also requires ap.Enabled=1.
            content.AppendFormat(
@"
INSERT INTO #Apps
SELECT TOP [DTCOUNT]
	ISNULL(ap.AppID, CAST(TopApps.Port AS VARCHAR)) AS AppID,
    {0}
	SUM(TotalBytes) AS KeyRank,
    SUM(TotalBytesIngress) AS TotalBytesIngress, 
    SUM(TotalBytesEgress) AS TotalBytesEgress, 
    SUM(TotalPacketsIngress) AS TotalPacketsIngress, 
    SUM(TotalPacketsEgress) AS TotalPacketsEgress
FROM #TopApps2 AS TopApps
LEFT JOIN NetFlowApps ap ON ap.MapTo = TopApps.Port AND ((ap.TCP * 6 = TopApps.Protocol) OR (ap.UDP * 17 = TopApps.Protocol)) {1}
GROUP BY ISNULL(ap.AppID, CAST(TopApps.Port AS VARCHAR)) {2} [DTROLLUP]
{3}
ORDER BY SUM(TotalBytes) DESC
",
        existUnknownApplication ? "CASE WHEN ap.AppID IS NULL THEN TopApps.Protocol ELSE -1 END AS Protocol," : string.Empty,
        existUnknownApplication ? string.Empty : "AND ap.Enabled=1",
        existUnknownApplication ? ", CASE WHEN ap.AppID IS NULL THEN TopApps.Protocol ELSE -1 END" : string.Empty,
        existUnknownApplication ? "HAVING (CASE WHEN ap.AppID IS NULL THEN TopApps.Protocol ELSE -1 END IS NOT NULL) OR (CASE WHEN ap.AppID IS NULL THEN TopApps.Protocol ELSE -1 END IS  NULL AND ISNULL(ap.AppID, CAST(TopApps.Port AS VARCHAR)) IS NULL)" : string.Empty);

            // Joins the detail rows back to the ranked keys, so only top keys appear, split by
            // node and interface and ordered by key rank. The bracketed absolute section reads the
            // #Apps rows whose AppID is NULL. Unmatched ports get an AppID from BuildAppID with
            // flags taken from protocol 6 or 17, and a name made of a resource prefix plus the
            // port. The HAVING clause drops any grouped row whose key expression is NULL.
            const string mainQueryTemplate =
@"
-- Select From Aggregate and Join

[DTABSOLUTEUNION]
SELECT  NULL AS AppID, 
        NULL AS ApplicationName, 
        NULL AS MapTo, 
        NULL AS TCP, 
        NULL AS UDP,
        NULL AS ProtocolName,
        NULL AS NodeID,
	    NULL AS InterfaceID,
        KeysTable.KeyRank  AS TotalBytes,
        0 AS TotalPackets,
        KeysTable.TotalBytesIngress AS TotalBytesIngress, 
        KeysTable.TotalBytesEgress AS TotalBytesEgress, 
        KeysTable.TotalPacketsIngress AS TotalPacketsIngress, 
        KeysTable.TotalPacketsEgress AS TotalPacketsEgress,
        KeysTable.KeyRank AS KeyRankForOrder
	FROM #Apps KeysTable
	WHERE (AppID IS NULL)

UNION ALL
[DTABSOLUTEUNIONEND]

SELECT
    dbo.BuildAppID(FlowStats.Port, ISNULL(ap.TCP, CASE WHEN FlowStats.Protocol = 6 THEN 1 ELSE 0 END), ISNULL(ap.UDP, CASE WHEN FlowStats.Protocol = 17 THEN 1 ELSE 0 END)) AS AppID,
    COALESCE(ap.AppName, N'{1}' + CAST(FlowStats.Port AS NVARCHAR)) AS ApplicationName,
    ISNULL(ap.MapTo, FlowStats.Port) AS MapTo,    
    ISNULL(ap.TCP, CASE WHEN FlowStats.Protocol = 6 THEN 1 ELSE 0 END) AS TCP,
    ISNULL(ap.UDP, CASE WHEN FlowStats.Protocol = 17 THEN 1 ELSE 0 END) AS UDP,
    CASE 
		-- we don't need TCP,UDP label
		WHEN ap.TCP = 1 AND ap.UDP = 1 THEN 'TCP,UDP'
		WHEN ap.TCP = 0 AND ap.UDP = 1 THEN 'UDP'
		WHEN ap.TCP = 1 AND ap.UDP = 0 THEN 'TCP'
		-- we don't need labels for single-port apps
		ELSE 
			CASE
				WHEN FlowStats.Protocol = 6 THEN 'TCP'
				WHEN FlowStats.Protocol = 17 THEN 'UDP'
				ELSE ''
			END
	END
	AS ProtocolName,
    NodeID,
    InterfaceID,
    SUM(TotalBytes) AS TotalBytes,
    0 AS TotalPackets,
    SUM(FlowStats.TotalBytesIngress) AS TotalBytesIngress, 
    SUM(FlowStats.TotalBytesEgress) AS TotalBytesEgress, 
    SUM(FlowStats.TotalPacketsIngress) AS TotalPacketsIngress, 
    SUM(FlowStats.TotalPacketsEgress) AS TotalPacketsEgress,
    KeysTable.KeyRank AS KeyRankForOrder
FROM #TopApps2 FlowStats
    LEFT OUTER JOIN NetFlowApps ap ON ap.MapTo = FlowStats.Port AND ((ap.TCP * 6 = FlowStats.Protocol) OR (ap.UDP * 17 = FlowStats.Protocol))
    INNER JOIN #Apps AS KeysTable ON {0}
GROUP BY
    KeysTable.KeyRank,
    dbo.BuildAppID(FlowStats.Port, ISNULL(ap.TCP, CASE WHEN FlowStats.Protocol = 6 THEN 1 ELSE 0 END), ISNULL(ap.UDP, CASE WHEN FlowStats.Protocol = 17 THEN 1 ELSE 0 END)),
    COALESCE(ap.AppName, N'{1}' + CAST(FlowStats.Port AS NVARCHAR)),
    ISNULL(ap.MapTo, FlowStats.Port),
    ISNULL(ap.TCP, CASE WHEN FlowStats.Protocol = 6 THEN 1 ELSE 0 END),
    ISNULL(ap.UDP, CASE WHEN FlowStats.Protocol = 17 THEN 1 ELSE 0 END),
    CASE 
		WHEN ap.TCP = 1 AND ap.UDP = 1 THEN 'TCP,UDP'
		WHEN ap.TCP = 0 AND ap.UDP = 1 THEN 'UDP'
		WHEN ap.TCP = 1 AND ap.UDP = 0 THEN 'TCP'
		ELSE 
			CASE
				WHEN FlowStats.Protocol = 6 THEN 'TCP'
				WHEN FlowStats.Protocol = 17 THEN 'UDP'
				ELSE ''
			END
	END,
    NodeID,
    InterfaceID
    [DTWITHROLLUP]
HAVING
(
    dbo.BuildAppID(FlowStats.Port, ISNULL(ap.TCP, CASE WHEN FlowStats.Protocol = 6 THEN 1 ELSE 0 END), ISNULL(ap.UDP, CASE WHEN FlowStats.Protocol = 17 THEN 1 ELSE 0 END)) IS NOT NULL
    AND COALESCE(ap.AppName, N'{1}' + CAST(FlowStats.Port AS NVARCHAR)) IS NOT NULL
    AND ISNULL(ap.MapTo, FlowStats.Port) IS NOT NULL
    AND ISNULL(ap.TCP, CASE WHEN FlowStats.Protocol = 6 THEN 1 ELSE 0 END) IS NOT NULL
    AND ISNULL(ap.UDP, CASE WHEN FlowStats.Protocol = 17 THEN 1 ELSE 0 END) IS NOT NULL
    AND CASE
		-- we don't need TCP,UDP label
		WHEN ap.TCP = 1 AND ap.UDP = 1 THEN 'TCP,UDP'
		WHEN ap.TCP = 0 AND ap.UDP = 1 THEN 'UDP'
		WHEN ap.TCP = 1 AND ap.UDP = 0 THEN 'TCP'
		-- we don't need labels for single-port apps
		ELSE 
			CASE
				WHEN FlowStats.Protocol = 6 THEN 'TCP'
				WHEN FlowStats.Protocol = 17 THEN 'UDP'
				ELSE ''
			END
	END IS NOT NULL
)
ORDER BY KeyRankForOrder DESC, NodeID, InterfaceID
";

            // Known-only mode joins on the mapped AppID alone. Unknown mode also accepts a raw
            // port equal to the key text when the protocol matches too. The prefix fills {1} in
            // the select, GROUP BY and HAVING alike, so the three name expressions stay identical.
            content.AppendFormat(
                mainQueryTemplate, 
                existUnknownApplication ? "((FlowStats.Port = KeysTable.AppID) AND (FlowStats.Protocol = KeysTable.Protocol)) OR (ap.AppID = KeysTable.AppID)" : "ap.AppID = KeysTable.AppID",
                Resources.NTALIBCODE_MM0_47);

            // drop temp tables so that concurrent queries using the same temp table names do not collide
            content.Append(
@"
DROP TABLE #TopPortspre
DROP TABLE #Apps
DROP TABLE #TopApps2"
);

            // The text still holds placeholders such as [DTCOUNT], [DTSTARTTIME], [FLOWFILTERS]
            // and [DTROLLUP], which are left for the finalize step along with the filters, count,
            // absolute flag and key.
            return SqlTemplates.FinalizeUnifiedQuery(content.ToString(), filters, topCount, isAbsolute, topKey);
        }

        /// <summary>
        /// Builds the applications top query using preaggregated data.
        /// </summary>
        private string BuildTopQueryAggregated(IFilterCollection filters, int topCount, bool isAbsolute, string topKey)
        {
            // The source table already carries an ApplicationID for each row, so this path does no
            // port-to-application mapping. Its AppID columns are int, while the raw path uses
            // varchar.
            StringBuilder content = new StringBuilder();
            content.AppendLine("-- Top query for Top Applications (using preaggregated data)");

            content.Append(
@"
CREATE TABLE #TopApps
(
    AppID int,
    KeyRank bigint NOT NULL,
    TotalBytesIngress bigint NOT NULL,
    TotalBytesEgress bigint NOT NULL,
    TotalPacketsIngress bigint NOT NULL,
    TotalPacketsEgress bigint NOT NULL
)

CREATE TABLE #TopAppsPre
(
	AppID int,
	InterfaceID int NULL,
    NodeID int NULL,
    TotalBytes bigint NOT NULL,
    TotalBytesIngress bigint NOT NULL,
    TotalBytesEgress bigint NOT NULL,
    TotalPacketsIngress bigint NOT NULL,
    TotalPacketsEgress bigint NOT NULL
)
");

            content.AppendLine("DECLARE @cmd varchar(max)");

            // The dynamic insert skips ApplicationID 0 and any group whose total bytes is zero.
            // #TopApps then keeps the top [DTCOUNT] application IDs by summed bytes.
            const string topApplicationsQueryTemplate =
@"
    
	SET @cmd = '
    INSERT INTO #TopAppsPre
	SELECT
        TopXXTable.ApplicationID AS AppID,
        [DTINTERFACENODESELECT]
        SUM(TotalBytesIngress + TotalBytesEgress) AS TotalBytes,
        SUM(TotalBytesIngress) AS TotalBytesIngress,
	    SUM(TotalBytesEgress) AS TotalBytesEgress,
	    SUM(TotalPacketsIngress) AS TotalPacketsIngress,
	    SUM(TotalPacketsEgress) AS TotalPacketsEgress
	FROM
    (
        SELECT
            [DTAGGREGATIONSELECT]
		    *
        FROM
            NetFlowTopXXApplications 
    ) TopXXTable
    INNER JOIN Interfaces as i ON i.InterfaceID = TopXXTable.InterfaceID
    [DTJOIN]
	WHERE (TopXXTable.ApplicationID<>0) [DTTOPKEYWHERE] [DTFILTERS]
	GROUP BY TopXXTable.ApplicationID [DTINTERFACENODEGROUP]
    HAVING (SUM(TotalBytesIngress + TotalBytesEgress) <> 0)'
    EXEC (@cmd)

    INSERT INTO #TopApps
    SELECT TOP [DTCOUNT] AppID, SUM(TotalBytes) AS KeyRank,
        SUM(TotalBytesIngress) AS TotalBytesIngress, 
        SUM(TotalBytesEgress) AS TotalBytesEgress, 
        SUM(TotalPacketsIngress) AS TotalPacketsIngress, 
        SUM(TotalPacketsEgress) AS TotalPacketsEgress

    FROM #TopAppsPre
    GROUP BY AppID [DTROLLUP]
    ORDER BY SUM(TotalBytes) DESC
";

            // This key filter refers to ap.MapTo and ap.TCP or ap.UDP, so it needs the NetFlowApps
            // join added below.
            string topKeyFilter = GetTopKeyFilterAggregated(topKey);

            content.Append(SqlTemplates.FinalizeTopAggregatedQuery(
topApplicationsQueryTemplate,
filters,
topKeyFilter));


            // The join is added only when a key filter exists. The replacement text ends with
            // [DTJOIN] again, so a later substitution can still find that placeholder.
            if (!string.IsNullOrEmpty(topKeyFilter))
            {
                content.Replace("[DTJOIN]",
@"
INNER JOIN NetFlowApps ap ON TopXXTable.ApplicationID = ap.AppID
[DTJOIN]");
            }

            // The TCP and UDP output columns are fixed at 0, and the protocol label comes from the
            // NetFlowApps flags. Because HAVING requires a non-null ap.AppName, application IDs
            // with no NetFlowApps row are dropped from the result.
            content.AppendLine(
@"

-- Select From Aggregate and Join

[DTABSOLUTEUNION]
SELECT  NULL AS AppID, 
        NULL AS ApplicationName, 
        NULL AS MapTo, 
        NULL AS TCP, 
        NULL AS UDP,
        NULL AS ProtocolName,
        NULL AS NodeID,
	    NULL AS InterfaceID,
        #a.KeyRank  AS TotalBytes,
        0 AS TotalPackets,
        #a.TotalBytesIngress AS TotalBytesIngress, 
        #a.TotalBytesEgress AS TotalBytesEgress, 
        #a.TotalPacketsIngress AS TotalPacketsIngress, 
        #a.TotalPacketsEgress AS TotalPacketsEgress,
        #a.KeyRank AS KeyRankForOrder
	FROM #TopApps #a
	WHERE (AppID IS NULL)

UNION ALL
[DTABSOLUTEUNIONEND]

SELECT 
    -- !!! in BuildAppID we nee to use MapTo
	dbo.BuildAppID(ISNULL(ap.MapTo, -1), ap.TCP, ap.UDP) AS AppID,
	ap.AppName AS ApplicationName,
	ISNULL(ap.MapTo, -1) AS MapTo,    
    --CASE WHEN ISNULL(ap.TCP,1)=1 THEN 6 ELSE -1 END AS TCP,
    --CASE WHEN ISNULL(ap.UDP,1)=1 THEN 17 ELSE -1 END AS UDP,
    0 AS TCP,
    0 AS UDP,
    CASE 
		WHEN ap.TCP = 1 AND ap.UDP = 1 THEN 'TCP,UDP'
		WHEN ap.TCP = 0 AND ap.UDP = 1 THEN 'UDP'
		WHEN ap.TCP = 1 AND ap.UDP = 0 THEN 'TCP'
		ELSE ''
	END
	AS ProtocolName,
	NodeID, 
	InterfaceID, 
    SUM(TotalBytes) AS TotalBytes,
    0 AS TotalPackets,
    SUM(FlowStats.TotalBytesIngress) AS TotalBytesIngress, 
    SUM(FlowStats.TotalBytesEgress) AS TotalBytesEgress, 
    SUM(FlowStats.TotalPacketsIngress) AS TotalPacketsIngress, 
    SUM(FlowStats.TotalPacketsEgress) AS TotalPacketsEgress,
    KeysTable.KeyRank AS KeyRankForOrder
FROM #TopAppsPre FlowStats
    INNER JOIN #TopApps as KeysTable ON FlowStats.AppID = KeysTable.AppID
	LEFT JOIN NetFlowApps ap ON FlowStats.AppID = ap.AppID
GROUP BY 
	KeysTable.KeyRank,
	dbo.BuildAppID(ISNULL(ap.MapTo, -1), ap.TCP, ap.UDP),
	ap.AppName,
    ISNULL(ap.MapTo, -1),
	CASE 
		WHEN ap.TCP = 1 AND ap.UDP = 1 THEN 'TCP,UDP'
		WHEN ap.TCP = 0 AND ap.UDP = 1 THEN 'UDP'
		WHEN ap.TCP = 1 AND ap.UDP = 0 THEN 'TCP'
		ELSE ''
	END,
	NodeID, 
	InterfaceID
[DTWITHROLLUP]
HAVING 
	KeysTable.KeyRank IS NOT NULL AND
	dbo.BuildAppID(ISNULL(ap.MapTo, -1), ap.TCP, ap.UDP)  IS NOT NULL AND
	ap.AppName  IS NOT NULL AND
    ISNULL(ap.MapTo, -1) IS NOT NULL AND
	CASE
		WHEN ap.TCP = 1 AND ap.UDP = 1 THEN 'TCP,UDP'
		WHEN ap.TCP = 0 AND ap.UDP = 1 THEN 'UDP'
		WHEN ap.TCP = 1 AND ap.UDP = 0 THEN 'TCP'
		ELSE ''
	END IS NOT NULL
ORDER BY KeyRankForOrder DESC, NodeID, InterfaceID
");

            // drop temp tables so that concurrent queries using the same temp table names do not collide
            content.Append(
@"DROP TABLE #TopApps
DROP TABLE #TopAppsPre");

            string content2 = content.ToString();

            // Remaining placeholders such as [DTCOUNT], [DTFILTERS] and [DTAGGREGATIONSELECT] are
            // filled by the same finalize call used for the raw-port path.
            return SqlTemplates.FinalizeUnifiedQuery(content2, filters, topCount, isAbsolute, topKey);
        }

        /// <summary>
        /// Builds the applications detail query.
        /// </summary>
        private string BuildApplicationsDetailQuery(IFilterCollection filters, bool tx, bool rx, ArrayList ids, bool includeAbsolute, int topCount)
        {
            // The count taken from the custom arguments serves only to decide whether the
            // preaggregated path is allowed.
            if(AggregationHelper.CanQueryPreaggregatedData(Orion.NetFlow.Interfaces.AggregatedEntity.Applications, filters, topCount))
            {
                // Joins NetFlowApps to recover MapTo, TCP and UDP for each ApplicationID and
                // groups by them, so entries with the same port and flags combine into one AppID.
                // {0} receives the OR-joined key predicates.
                const string detailQueryAggregatedTemplate =
@"
    SELECT dbo.BuildAppID(ap.MapTo, ap.TCP, ap.UDP) AS AppID, [DTFIELD] AS StartTime, SUM([SUMBYTESCLAUSE]) AS TotalBytes
    FROM
        NetFlowTopXXApplications as TopXXTable
	    INNER JOIN Interfaces as i ON i.InterfaceID = TopXXTable.InterfaceID
        INNER JOIN NetFlowApps ap ON TopXXTable.ApplicationID = ap.AppID
    [DTJOIN]
    WHERE ({0}) AND [DTFILTERS]
    GROUP BY [DTFIELDGROUPING], ap.MapTo, ap.TCP, ap.UDP
";

                string mainQueryTemplate = detailQueryAggregatedTemplate;
                if(includeAbsolute)
                {
                    // The absolute section totals all applications under a NULL AppID and is
                    // placed ahead of the per-application select with UNION ALL.
                    mainQueryTemplate = @"
-- absolute
SELECT NULL AS AppID, [DTFIELD] AS StartTime, SUM([SUMBYTESCLAUSE]) AS TotalBytes
FROM
    NetFlowTopXXApplications as TopXXTable
    INNER JOIN Interfaces as i ON i.InterfaceID = TopXXTable.InterfaceID
[DTJOIN]
WHERE [DTFILTERS]
GROUP BY [DTFIELDGROUPING]
" + Environment.NewLine + "UNION ALL" + Environment.NewLine + detailQueryAggregatedTemplate;
                }

                // The absolute section has no format braces, so string.Format changes only the {0}
                // of the per-application part.
                string tmpTopFilter = GetTopMapTos(ids);
                mainQueryTemplate = string.Format(mainQueryTemplate, tmpTopFilter);
                mainQueryTemplate = mainQueryTemplate.Replace("[SUMBYTESCLAUSE]", AggregationHelper.SumBytesClause(filters, true, true));

                return SqlTemplates.FinalizeDetailQueryCore(mainQueryTemplate, filters, false, true);
            }

            // Sums the bytes of TCP and UDP flows whose port (the source port, or the destination
            // port when the source is zero) has no enabled NetFlowApps entry for the protocol. It
            // returns one row per time bucket with AppID -1 and Protocol 0.
            const string detailQueryUnknownTemplate =
@"
-- unknown
SELECT -1 AS AppID, 0 AS Protocol, StartTime, SUM(TotalBytes) AS TotalBytes
FROM 
(

SELECT CASE WHEN SourcePort<>0 THEN SourcePort ELSE DestPort END AS Port, Protocol, [DTFIELD] AS StartTime, SUM(TotalBytes) AS TotalBytes
FROM [DTDATA]
[DTJOIN]
WHERE Protocol IN (6,17) {1} [JOINFILTERS]
GROUP BY Protocol, CASE WHEN SourcePort<>0 THEN SourcePort ELSE DestPort END, [DTFIELDGROUPING]

) AS A
LEFT JOIN NetFlowApps ap ON (ap.MapTo=Port) AND (ap.Enabled=1) AND ((ap.TCP * 6=Protocol) OR (ap.UDP*17=Protocol))
WHERE AppID IS NULL
GROUP BY StartTime
";

            // The larger of the two ports is taken as the application port. Example: SourcePort
            // 51000 and DestPort 443 give AppID 51000.
            string detailQuery =
@"
-- regular
SELECT 
        CASE WHEN SourcePort<DestPort THEN DestPort ELSE SourcePort END AS AppID,
        Protocol,
        [DTFIELD] AS StartTime,
        SUM(TotalBytes) AS TotalBytes
FROM [DTDATA]
[DTJOIN]
WHERE Protocol IN (6,17) AND {0} [JOINFILTERS]
GROUP BY [DTFIELDGROUPING], CASE WHEN SourcePort<DestPort THEN DestPort ELSE SourcePort END, Protocol
";

            // unknown applications are requested
            if (ids.Contains("-1"))
            {
                // If "-1" is the only id, the unknown query replaces the regular one; otherwise it
                // is appended with UNION ALL.
                if (ids.Count == 1)
                {
                    detailQuery = detailQueryUnknownTemplate;
                }
                else
                {
                    detailQuery = detailQuery + "UNION ALL" + detailQueryUnknownTemplate;
                }
            }

            if (includeAbsolute)
            {
                // Totals all TCP and UDP traffic per time bucket with Protocol 0, under a NULL
                // AppID.
                const string mainQueryTemplateRegularAbsolute =
@"
-- absolute
SELECT NULL AS AppID, 0 AS Protocol, [DTFIELD] AS StartTime, SUM(TotalBytes) AS TotalBytes
FROM [DTDATA]
[DTJOIN]
WHERE Protocol IN (17, 6)  {1} [JOINFILTERS]
GROUP BY [DTFIELDGROUPING]
";
                detailQuery = detailQuery + "UNION ALL" + mainQueryTemplateRegularAbsolute;
            }

            string flowsFilter = string.Empty;
            // With rx only, flows need a nonzero source port; with tx only, a nonzero destination
            // port. When both or neither are set, no restriction is added.
            if (rx && !tx)
            {
                flowsFilter = " AND SourcePort<>0 ";
            }
            else if (tx && !rx)
            {
                flowsFilter = " AND DestPort<>0 ";
            }

            // Formatting runs once over the combined text, so {0} and {1} are filled in every
            // template that was joined above. GetTopFilter leaves out the "-1" id.
            detailQuery = string.Format(detailQuery, GetTopFilter(ids), flowsFilter);
            detailQuery = detailQuery.Replace("[DTDATA]", SqlTemplates.GetDetailInnerTopXxSelect());

            // Rows with no NetFlowApps match get their AppID from BuildAppID using the port and
            // protocol flags. Protocol 0, used by the unknown and absolute rows, sets both flags.
            // Example: AppID -1 with Protocol 0 fails ap.MapTo > 0 and becomes BuildAppID(-1, 1,
            // 1).
            const string detailMainQueryTemplate =
@"
-- Application Detail Report
-- [DTFILTERSID]

[INNERQUERY]

SELECT CASE WHEN ap.AppID IS NULL THEN dbo.BuildAppID(FlowStats.AppID, CASE WHEN (FlowStats.Protocol=6) OR (FlowStats.Protocol=0) THEN 1 ELSE 0 END, CASE WHEN (FlowStats.Protocol=17) OR (FlowStats.Protocol=0) THEN 1 ELSE 0 END) ELSE dbo.BuildAppID(ap.MapTo, ap.TCP, ap.UDP) END AS AppID, StartTime, SUM(TotalBytes) AS TotalBytes FROM
    [DTDUMPEDTABLE]
AS FlowStats
LEFT JOIN NetFlowApps ap ON ap.MapTo=FlowStats.AppID AND ap.MapTo > 0 AND ((ap.TCP * 6=Protocol) OR (ap.UDP*17=Protocol))
GROUP BY CASE WHEN ap.AppID IS NULL THEN dbo.BuildAppID(FlowStats.AppID, CASE WHEN (FlowStats.Protocol=6) OR (FlowStats.Protocol=0) THEN 1 ELSE 0 END, CASE WHEN (FlowStats.Protocol=17) OR (FlowStats.Protocol=0) THEN 1 ELSE 0 END) ELSE dbo.BuildAppID(ap.MapTo, ap.TCP, ap.UDP) END, StartTime
ORDER BY StartTime

[DTDETAILDUMPTEARDOWN]
";

            // The column list "AppID int, Protocol tinyint" describes the dumped table and matches
            // the first two columns every detail select produces.
            return SqlTemplates.FinalizeDetailQuery(detailQuery, detailMainQueryTemplate, "AppID int, Protocol tinyint", filters);
        }

        /// <summary>
        /// Builds the top query.
        /// </summary>
        /// <returns>SQL query string.</returns>
        protected override string BuildTopQuery(IFilterCollection filters, int count, bool tx, bool rx, Dictionary<string, string> customArguments, bool isAbsolute, string topKey)
        {
            // The count, absolute flag and key are passed on. The tx, rx and customArguments
            // values are not used on the top path.
            return BuildApplicationsTopQuery(filters, count, isAbsolute, topKey);
        }

        /// <summary>
        /// Builds the detail query.
        /// </summary>
        /// <returns>SQL query string.</returns>
        protected override string BuildDetailQuery(IFilterCollection filters, bool includeAbsolute, bool tx, bool rx, ArrayList ids, Dictionary<string, string> customArguments)
        {
            var count = AggregationHelper.GetTopCountFromCustomArguments(customArguments);
            return BuildApplicationsDetailQuery(filters, tx, rx, ids, includeAbsolute, count);
        }

        /// <summary>
        /// Builds an "A:" filter string from the ids and turns it into a SQL WHERE fragment,
        /// skipping "-1". An empty list, or one holding only "-1", yields an empty string.
        /// </summary>
        private string GetTopFilter(ArrayList ids)
        {
            if (ids.Count > 0)
            {
                StringBuilder filter = new StringBuilder();

                filter.Append("A:");

                foreach (string id in ids.Cast<string>())
                {
                    if (id.CompareTo("-1") != 0)
                    {
                        filter.Append(id);
                        filter.Append(",");
                    }
                }

                // The two-character prefix means a length above 2 shows that at least one id was
                // appended. The trailing comma is then removed. Example: ids "80", "-1" and "443"
                // give "A:80,443".
                if (filter.Length > 2)
                {
                    filter.Remove(filter.Length - 1, 1);
                    ApplicationFilter appFilter = new ApplicationFilter(filter.ToString(), Filters.FiltersNameProvider.Instance);

                    // FilterSqlBuilder turns the parsed ApplicationFilter into the SQL text that
                    // fills {0} of the regular detail query.
                    string sqlWhere = FilterSqlBuilder.GetSqlWhere(appFilter);

                    return sqlWhere;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Example: a key with port 80 and both flags set gives "(Port = 80 AND (Protocol = 6 OR
        /// Protocol = 17))". It applies to the Port and Protocol columns of the dump query.
        /// </summary>
        private string GetTopKeyFilter(string topKey)
        {
            if (string.IsNullOrEmpty(topKey))
            {
                return string.Empty;
            }

            ApplicationID appObject = new ApplicationID(topKey);

            string tcpUdp = string.Empty;
            if (appObject.TCP)
            {
                tcpUdp = "Protocol = 6";
            }

            if (appObject.UDP)
            {
                if (appObject.TCP)
                {
                    tcpUdp += " OR ";
                }

                tcpUdp += "Protocol = 17";
            }

            return string.Format("(Port = {0} AND ({1}))", appObject.Port, tcpUdp);
        }

        /// <summary>
        /// A protocol condition is added only when exactly one flag is set. Example: port 53 with
        /// both flags gives "((ap.MapTo = 53))", and port 53 with UDP only gives "((ap.MapTo = 53)
        /// AND (ap.UDP=1))".
        /// </summary>
        private string GetTopKeyFilterAggregated(string topKey)
        {
            if (string.IsNullOrEmpty(topKey))
            {
                return string.Empty;
            }

            ApplicationID appObject = new ApplicationID(topKey);

            string tcpUdp = string.Empty;
            if (appObject.TCP && !appObject.UDP)
            {
                tcpUdp = " AND (ap.TCP=1)";
            }
            else if (appObject.UDP && !appObject.TCP)
            {
                tcpUdp = " AND (ap.UDP=1)";
            }

            return string.Format("((ap.MapTo = {0}){1})", appObject.Port, tcpUdp);
        }

        private string GetTopMapTos(ArrayList ids)
        {
            StringBuilder result = new StringBuilder();

            // Each id becomes an aggregated key predicate followed by " OR ". The final Remove
            // cuts off the last four characters, which are that trailing separator. Example: two
            // ids give "P1 OR P2".
            foreach (string id in ids)
            {
                result.AppendFormat("{0} OR ", GetTopKeyFilterAggregated(id));
            }
            result.Remove(result.Length - 4, 4);
            return result.ToString();
        }
    }
}
