/*
 * Builds the T-SQL text for the Top Conversations report and its per-time detail report, leaving
 * bracketed tokens for SqlTemplates to fill. A conversation is a pair of IP sort keys with the
 * smaller key first, so traffic in both directions between two hosts counts once. Each builder
 * reads NetFlowTopXXConversations when AggregationHelper says pre-aggregated data fits the filters
 * and count. Otherwise it reads the tables named by a cursor from
 * swsp_NetFlowGetParametersForDALs. The top query stages rows in temp tables, ranks pairs and
 * joins hostnames; the detail query sums bytes per time bucket for the conversation ids it is
 * given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using ValteMex.Logging;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.Filters;
using ValteMex.Orion.NetFlow.Interfaces;

namespace ValteMex.Netflow.Reporting.ReportingDAL
{
    public class ConversationsDAL : ReportingDALBase
    {
        /// <summary>
        /// The batch runs in a fixed order: create both temp tables, fill #TopConversationIDspre,
        /// index it, pick the top pairs into #ConversationIDs, select the report rows, then drop
        /// the tables. Both fill paths insert without a column list, so their SELECTs must yield
        /// IPSort1, IPSort2, InterfaceID, NodeID and the five totals in the table's column order.
        /// </summary>
        private string BuildUnifiedQuery(IFilterCollection filters, int topCount, bool isAbsolute, string topKey)
        {
            var result = new StringBuilder();

            result.Append("-- Top query for Top Conversations");

            result.Append(@"
-- Temp tables creation
-- Aggregate table
CREATE TABLE #TopConversationIDspre
(
	IPSort1 bigint,
    IPSort2 bigint,
	InterfaceID int NULL,
    NodeID int NULL,
    TotalBytes bigint NOT NULL,
    TotalBytesIngress bigint NOT NULL,
    TotalBytesEgress bigint NOT NULL,
    TotalPacketsIngress bigint NOT NULL,
    TotalPacketsEgress bigint NOT NULL
)

-- Count table
CREATE TABLE #ConversationIDs
(
	IPSort1 bigint,
    IPSort2 bigint,
    KeyRank bigint NOT NULL,
    TotalBytesIngress bigint NOT NULL,
    TotalBytesEgress bigint NOT NULL,
    TotalPacketsIngress bigint NOT NULL,
    TotalPacketsEgress bigint NOT NULL
)
");            
            // The finalized SELECT sits inside the string literal of @cmd and runs through EXEC;
            // the closing quote is appended after it. Pairs whose two keys are equal, and pairs
            // with zero total bytes, are left out.
            if (AggregationHelper.CanQueryPreaggregatedData(AggregatedEntity.Conversations, filters, topCount))
            {
                var aggregationCommand = new StringBuilder();
                aggregationCommand.AppendLine("DECLARE @cmd varchar(max)");
                aggregationCommand.Append("SET @cmd = 'INSERT INTO #TopConversationIDspre ");
                string topKeyCondition = GetTopKeyCondition(topKey);

                aggregationCommand.Append(SqlTemplates.FinalizeTopAggregatedQuery(@"
        SELECT
            IPSort1,
            IPSort2,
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
                NetFlowTopXXConversations
        ) TopXXTable
        INNER JOIN Interfaces as i ON i.InterfaceID = TopXXTable.InterfaceID
        [DTJOIN]
        WHERE (IPSort1 <> IPSort2) [DTTOPKEYWHERE] [DTFILTERS]
        GROUP BY IPSort1, IPSort2 [DTINTERFACENODEGROUP]
        HAVING (SUM(TotalBytesIngress + TotalBytesEgress) <> 0)
", filters, topKeyCondition));

                aggregationCommand.Append(@"'
                    EXEC (@cmd)
                ");

                result.Append(aggregationCommand);
            }
            else
            {
                string ingressQueryPart = string.Empty;
                if (filters.Ingress)
                {
                    // Each raw flow is booked on its receiving interface (InterfaceIDRx), with
                    // TotalBytes and TotalPackets in the ingress columns and 0 in the egress ones.
                    // The ' + @TableName + @WithNoLock + ' text closes and reopens the dynamic SQL
                    // literal, so the current cursor table is spliced in at run time.
                    ingressQueryPart = string.Format(@"
        SELECT
        {0} AS InterfaceID,
		{1} AS TotalBytesIngress,
        {2} AS TotalBytesEgress,
        {3} AS TotalPacketsIngress,
        {4} AS TotalPacketsEgress,
		*
    FROM
        ' + @TableName + @WithNoLock + '
    WHERE [FLOWFILTERS]
", "InterfaceIDRx", "TotalBytes", "0", "TotalPackets", "0");

                    // Folds both directions into one key. A flow from sort key 20 to 10 and one
                    // from 10 to 20 both get IPSort1 = 10 and IPSort2 = 20, and their bytes sum
                    // together.
                    ingressQueryPart = string.Format(@"
    SELECT
        CASE WHEN SourceIPSort < DestIPSort THEN SourceIPSort ELSE DestIPSort END AS IPSort1,
        CASE WHEN SourceIPSort < DestIPSort THEN DestIPSort ELSE SourceIPSort END AS IPSort2,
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
    GROUP BY 
       CASE WHEN SourceIPSort < DestIPSort THEN SourceIPSort ELSE DestIPSort END,
       CASE WHEN SourceIPSort < DestIPSort THEN DestIPSort ELSE SourceIPSort END
       [DTTOPXXINTERFACENODEGROUP]
", ingressQueryPart);
                }

                string egressQueryPart = string.Empty;
                if (filters.Egress)
                {
                    if (filters.Ingress)
                    {
                        // UNION ALL keeps equal rows from the two directions, where a plain UNION
                        // would merge them and lose bytes.
                        ingressQueryPart = ingressQueryPart + Environment.NewLine + "UNION ALL" + Environment.NewLine;
                    }

                    // Mirrors the ingress part: the flow is booked on InterfaceIDTx, with its
                    // bytes and packets in the egress columns. Its wrapped form is appended to
                    // ingressQueryPart, which then holds the whole inner text; with one flag set,
                    // it holds only that direction.
                    egressQueryPart = string.Format(@"
        SELECT
        {0} AS InterfaceID,
		{1} AS TotalBytesIngress,
        {2} AS TotalBytesEgress,
        {3} AS TotalPacketsIngress,
        {4} AS TotalPacketsEgress,
		*
    FROM
        ' + @TableName + @WithNoLock + '
    WHERE [FLOWFILTERS]
", "InterfaceIDTx", "0", "TotalBytes", "0", "TotalPackets");

                    ingressQueryPart += string.Format(@"
    SELECT
        CASE WHEN SourceIPSort < DestIPSort THEN SourceIPSort ELSE DestIPSort END AS IPSort1,
        CASE WHEN SourceIPSort < DestIPSort THEN DestIPSort ELSE SourceIPSort END AS IPSort2,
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
    GROUP BY 
       CASE WHEN SourceIPSort < DestIPSort THEN SourceIPSort ELSE DestIPSort END,
       CASE WHEN SourceIPSort < DestIPSort THEN DestIPSort ELSE SourceIPSort END
       [DTTOPXXINTERFACENODEGROUP]
", egressQueryPart);
                }

                string topKeyCondition = GetTopKeyCondition(topKey);
                // The result of GetTopQueryOuterSelect serves as a format string whose {0} takes
                // the direction parts. The text starts with SET @cmd = @cmd + ', so it extends the
                // INSERT begun in the loop. It regroups the rows by pair and keeps the top
                // [DTTOPDUMP] by bytes.
                string combinedPart = string.Format(SqlTemplates.GetTopQueryOuterSelect(@"
SET @cmd = @cmd + '
SELECT * FROM
(
    SELECT TOP [DTTOPDUMP]
		IPSort1,
        IPSort2, 		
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
    GROUP BY
        IPSort1, 
        IPSort2
        [DTINTERFACENODEGROUP]
    ORDER BY SUM(TotalBytesIngress + TotalBytesEgress) DESC
) AS B
';", topKeyCondition), 
ingressQueryPart);

                // Runs one EXEC per cursor table into the same temp table, reading only
                // NetFlowSummary1, 2 and 3 WITH (NOLOCK). [DTSTARTTIME] and the other tokens stay
                // in the text for the finalizing call.
                result.Append(@"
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

                // These replacements must follow the Append above, because the tokens exist only
                // in that loop text.
                result.Replace("[DTDUMPINGTABLE]", "#TopConversationIDspre");
                result.Replace("[DTDUMPINGCOMMAND]", combinedPart);
            }
            
            // Built on both paths, after the fill and before the ranking and the join that read
            // this table by pair.
            result.Append("CREATE CLUSTERED INDEX [IX_TopConversationIDspre] ON #TopConversationIDspre (IPSort1, IPSort2, NodeID, InterfaceID ASC)");
            
            // Sums each pair across nodes, interfaces and tables, and keeps the top [DTCOUNT] by
            // bytes. The HAVING keeps rows with both keys set, or with both NULL as a rollup grand
            // total would have, and drops rows where only IPSort2 is NULL.
            result.AppendFormat(@"
INSERT INTO #ConversationIDs
SELECT TOP [DTCOUNT] IPSort1, IPSort2, SUM(TotalBytes) AS KeyRank,
    SUM(TotalBytesIngress) AS TotalBytesIngress, 
    SUM(TotalBytesEgress) AS TotalBytesEgress, 
    SUM(TotalPacketsIngress) AS TotalPacketsIngress, 
    SUM(TotalPacketsEgress) AS TotalPacketsEgress
FROM #TopConversationIDspre
GROUP BY IPSort1, IPSort2 [DTROLLUP]
HAVING (IPSort1 IS NULL AND IPSort2 IS NULL) OR (IPSort1 IS NOT NULL AND IPSort2 IS NOT NULL)
ORDER BY SUM(TotalBytes) DESC");
            
            // The block between [DTABSOLUTEUNION] and [DTABSOLUTEUNIONEND] adds a row with NULL
            // keys from the both-NULL totals row of #ConversationIDs. The next SELECT gives one
            // row per pair, node and interface, with ConversationID such as 167772161-167772162.
            // The hostname falls back to the converted IP when the correlation name is NULL or
            // empty. Its HAVING does not test NodeID or InterfaceID.
            result.Append(@"
-- Select From Aggregate and Join

[DTABSOLUTEUNION]
SELECT
    NULL AS ConversationID,
    NULL AS IPSort1,
    NULL AS IPAddress1,
    NULL AS Hostname1,
    NULL AS IPSort2,
    NULL AS IPAddress2,
    NULL AS Hostname2,
    NULL AS NodeID,
	NULL AS InterfaceID,   
    KeysTable.KeyRank  AS TotalBytes,
    0 AS TotalPackets,
    KeysTable.TotalBytesIngress AS TotalBytesIngress, 
    KeysTable.TotalBytesEgress AS TotalBytesEgress, 
    KeysTable.TotalPacketsIngress AS TotalPacketsIngress, 
    KeysTable.TotalPacketsEgress AS TotalPacketsEgress,
    KeysTable.KeyRank AS KeyRankForOrder
FROM #ConversationIDs KeysTable
WHERE (IPSort1 IS NULL AND IPSort2 IS NULL)

UNION ALL
[DTABSOLUTEUNIONEND]

SELECT 
    MAX(CONVERT(varchar, FlowStats.IPSort1) + '-' + CONVERT(varchar, FlowStats.IPSort2)) AS ConversationID,  
    FlowStats.IPSort1, 
    dbo.ConvertFromIPSort(FlowStats.IPSort1) as IPAddress1, 
    ISNULL(NULLIF(SourceCorrelation.FullHostname,''), dbo.ConvertFromIPSort(FlowStats.IPSort1)) as HostName1, 
    FlowStats.IPSort2, 
    dbo.ConvertFromIPSort(FlowStats.IPSort2) as IPAddress2, 
    ISNULL(NULLIF(DestCorrelation.FullHostname,''), dbo.ConvertFromIPSort(FlowStats.IPSort2)) as HostName2,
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
    #TopConversationIDspre AS FlowStats
    INNER JOIN #ConversationIDs AS KeysTable ON FlowStats.IPSort1 = KeysTable.IPSort1 AND FlowStats.IPSort2 = KeysTable.IPSort2
    LEFT JOIN FlowCorrelationPostDNS AS SourceCorrelation ON FlowStats.IPSort1=SourceCorrelation.IPAddressSort
    LEFT JOIN FlowCorrelationPostDNS AS DestCorrelation ON FlowStats.IPSort2=DestCorrelation.IPAddressSort
GROUP BY 
    KeysTable.KeyRank, 
    FlowStats.IPSort1,
    dbo.ConvertFromIPSort(FlowStats.IPSort1),
    ISNULL(NULLIF(SourceCorrelation.FullHostname,''), dbo.ConvertFromIPSort(FlowStats.IPSort1)),
    FlowStats.IPSort2, 
    dbo.ConvertFromIPSort(FlowStats.IPSort2),
    ISNULL(NULLIF(DestCorrelation.FullHostname,''), dbo.ConvertFromIPSort(FlowStats.IPSort2)),
    NodeID,
    InterfaceID
    [DTWITHROLLUP]
HAVING
( 
MAX(CONVERT(varchar, FlowStats.IPSort1) + '-' + CONVERT(varchar, FlowStats.IPSort2)) IS NOT NULL
AND FlowStats.IPSort1 IS NOT NULL
AND dbo.ConvertFromIPSort(FlowStats.IPSort1) IS NOT NULL 
AND ISNULL(NULLIF(SourceCorrelation.FullHostname,''), dbo.ConvertFromIPSort(FlowStats.IPSort1)) IS NOT NULL 
AND FlowStats.IPSort2 IS NOT NULL 
AND dbo.ConvertFromIPSort(FlowStats.IPSort2) IS NOT NULL 
AND ISNULL(NULLIF(DestCorrelation.FullHostname,''), dbo.ConvertFromIPSort(FlowStats.IPSort2)) IS NOT NULL
)
ORDER BY KeyRankForOrder DESC, NodeID, InterfaceID");

            result.Append(@"
DROP TABLE #ConversationIDs
DROP TABLE #TopConversationIDspre");

            return SqlTemplates.FinalizeUnifiedQuery(result.ToString(), filters, topCount, isAbsolute, topKey);
        }

        /// <summary>
        /// Each id is a conversation key of the form "IPSort1-IPSort2"; each result row is one pair
        /// in one [DTFIELD] time bucket with its byte sum.
        /// </summary>
        private string BuildConversationsDetailQuery(IFilterCollection filters, bool tx, bool rx, ArrayList ids, bool absolute, int topCount)
        {
            string topBidirectionalFilter = GetTopBidirectionalFilter(ids);
            string detailQuery;
            if (AggregationHelper.CanQueryPreaggregatedData(AggregatedEntity.Conversations, filters, topCount))
            {
                // The absolute form groups WITH ROLLUP. Its HAVING keeps per-bucket rows whose
                // keys are both NULL, which hold the total over all pairs, next to rows that match
                // the id filter. With no ids the test is (1=1 ), so every rollup row with a time
                // value passes.
                string absoluteCommand = !absolute ?
                    @"
    SELECT  TopXXTable.IPSort1 AS IPSort1, 
            TopXXTable.IPSort2 AS IPSort2, 
            [DTFIELD] AS StartTime,
            SUM([SUMBYTESCLAUSE]) AS TotalBytes
    FROM
        NetFlowTopXXConversations as TopXXTable
	    INNER JOIN Interfaces as i ON i.InterfaceID = TopXXTable.InterfaceID
    [DTJOIN] {0}
    WHERE [DTFILTERS] {1}
    GROUP BY [DTFIELDGROUPING], TopXXTable.IPSort1, TopXXTable.IPSort2
"

                    :

                    @"
    SELECT  TopXXTable.IPSort1 AS IPSort1, 
            TopXXTable.IPSort2 AS IPSort2, 
            [DTFIELD] AS StartTime,
            SUM([SUMBYTESCLAUSE]) AS TotalBytes
    FROM 
        NetFlowTopXXConversations as TopXXTable
	    INNER JOIN Interfaces as i ON i.InterfaceID = TopXXTable.InterfaceID
    [DTJOIN] {0}
    WHERE [DTFILTERS]
    GROUP BY [DTFIELDGROUPING], TopXXTable.IPSort1, TopXXTable.IPSort2 WITH ROLLUP
    HAVING [DTFIELD] IS NOT NULL AND ( (IPSort1 IS NULL AND IPSort2 IS NULL) OR (1=1 {1}))
";

                // {0} gets an empty string; {1} gets the id filter, which starts with AND so that
                // it can follow another condition.
                absoluteCommand = string.Format(absoluteCommand, string.Empty, topBidirectionalFilter);
                absoluteCommand = absoluteCommand.Replace("[SUMBYTESCLAUSE]", AggregationHelper.SumBytesClause(filters, true, true));

                // Regroups by pair and StartTime and builds ConversationID in the same
                // "IPSort1-IPSort2" form the ids use.
                string aggregatedQuery = string.Format(@"
-- Conversations Detail Report (aggregated)
-- [DTFILTERSID]

SELECT CONVERT(varchar, CAST(IPSort1 AS decimal)) + '-' + CONVERT(varchar, CAST(IPSort2 AS decimal)) AS ConversationID, StartTime, SUM(TotalBytes) AS TotalBytes FROM 
(
    {0}
) AS FlowStats
GROUP BY IPSort1, IPSort2, StartTime
ORDER BY StartTime
", absoluteCommand);
                aggregatedQuery = aggregatedQuery.Replace("[DTFILTERSID]", filters.FilterID);

                detailQuery = SqlTemplates.FinalizeDetailQueryCore(aggregatedQuery, filters, false, true);
            }
            else
            {
                string topFilter = GetTopFilter(ids);
                // Raw rows keep their direction, so they group on SourceIPSort and DestIPSort
                // while the CASE picks the smaller key as IPSort1; the outer query then merges
                // both directions. The non-absolute form puts the id filter straight after WHERE.
                string innerQuery = absolute ?
                @"
SELECT
    CASE WHEN SourceIPSort < DestIPSort THEN SourceIPSort ELSE DestIPSort END AS IPSort1,
    CASE WHEN SourceIPSort < DestIPSort THEN DestIPSort ELSE SourceIPSort END AS IPSort2,
    [DTFIELD] AS StartTime,
    SUM(TotalBytes) AS TotalBytes
FROM [DTDATA]
[DTJOIN]
WHERE (1=1) [JOINFILTERS]
GROUP BY [DTFIELDGROUPING], SourceIPSort, DestIPSort WITH ROLLUP
HAVING [DTFIELD] IS NOT NULL AND ( (SourceIPSort IS NULL AND DestIPSort IS NULL) OR ({0}))
"
                :
                @"
SELECT
    CASE WHEN SourceIPSort < DestIPSort THEN SourceIPSort ELSE DestIPSort END AS IPSort1,
    CASE WHEN SourceIPSort < DestIPSort THEN DestIPSort ELSE SourceIPSort END AS IPSort2,
    [DTFIELD] AS StartTime,
    SUM(TotalBytes) AS TotalBytes
FROM [DTDATA]
[DTJOIN]
WHERE {0} [JOINFILTERS]
GROUP BY [DTFIELDGROUPING], SourceIPSort, DestIPSort
";
                innerQuery = string.Format(innerQuery, topFilter);
                innerQuery = innerQuery.Replace("[DTDATA]", SqlTemplates.GetDetailInnerTopXxSelect());

                var filterInfo = new NativeFilterInfo(typeof(ConversationFilter));

                // [INNERQUERY], [DTDUMPEDTABLE] and [DTDETAILDUMPTEARDOWN] stay in the outer text,
                // which goes to FinalizeDetailQuery along with the key column types.
                detailQuery = SqlTemplates.FinalizeDetailQuery(innerQuery, @"
-- Conversations Detail Report
-- [DTFILTERSID]

[INNERQUERY]

SELECT CONVERT(varchar, CAST(IPSort1 AS decimal)) + '-' + CONVERT(varchar, CAST(IPSort2 AS decimal)) AS ConversationID, StartTime, SUM(TotalBytes) AS TotalBytes FROM 
    [DTDUMPEDTABLE]
AS FlowStats
GROUP BY IPSort1, IPSort2, StartTime
ORDER BY StartTime

[DTDETAILDUMPTEARDOWN]
", "IPSort1 bigint, IPSort2 bigint", filters, filterInfo);
            }

            return detailQuery;
        }

        protected override string BuildTopQuery(IFilterCollection filters, int count, bool tx, bool rx, Dictionary<string, string> customArguments, bool isAbsolute, string topKey)
        {
            return BuildUnifiedQuery(filters, count, isAbsolute, topKey);
        }

        /// <summary>
        /// Builds the detail query.
        /// </summary>
        /// <param name="filters">The filters.</param>
        /// <param name="includeAbsolute">including absolute flag</param>
        /// <param name="tx">The tx.</param>
        /// <param name="rx">The rx.</param>
        /// <param name="ids">The ids.</param>
        /// <param name="customArguments">custom dictionary with stored parameters</param>
        /// <returns>Detail query</returns>
        protected override string BuildDetailQuery(IFilterCollection filters, bool includeAbsolute, bool tx, bool rx, ArrayList ids, Dictionary<string, string> customArguments)
        {
            // Through AggregationHelper, the top count from customArguments decides whether the
            // detail may use pre-aggregated data.
            int topCount = AggregationHelper.GetTopCountFromCustomArguments(customArguments);
            return BuildConversationsDetailQuery(filters, tx, rx, ids, includeAbsolute, topCount);
        }

        /// <summary>
        /// Splits at the first '-' only, so "10-20" gives (IPSort1 = 10 AND IPSort2 = 20). A key
        /// with no '-' leaves one element, and reading splittedList[1] throws
        /// IndexOutOfRangeException. An empty or null key gives no condition.
        /// </summary>
        private string GetTopKeyCondition(string topKey)
        {
            if (string.IsNullOrEmpty(topKey))
            {
                return string.Empty;
            }
            string[] splittedList = topKey.Split(new char[] { '-' }, 2);
            return string.Format("(IPSort1 = {0} AND IPSort2 = {1})",
                                 ToSqlNumber(splittedList[0]),
                                 ToSqlNumber(splittedList[1]));
        }
       
        /// <summary>
        /// Matches either direction of each id against the raw source and destination keys, ORed
        /// over all ids. For ["1-2"] the result is (((SourceIPSort = 1 AND DestIPSort = 2) OR
        /// (DestIPSort = 1 AND SourceIPSort = 2))). An id with no '-' makes Substring throw
        /// ArgumentOutOfRangeException; no ids give an empty string.
        /// </summary>
        private string GetTopFilter(ArrayList ids)
        {
            if (ids.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("(");

                string patern = "((SourceIPSort = {0} AND DestIPSort = {1}) OR (DestIPSort = {0} AND SourceIPSort = {1})) OR ";
                foreach (object id in ids)
                {
                    string value = id.ToString();
                    string part1 = value.Substring(0, value.IndexOf("-"));
                    string part2 = value.Substring(value.IndexOf("-") + 1);

                    sb.AppendFormat(patern,
                        ToSqlNumber(part1),
                        ToSqlNumber(part2));
                }

                // Drops the trailing " OR " left by the last pattern.
                sb.Remove(sb.Length - 4, 4);
                sb.Append(")");
                return sb.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Works like GetTopFilter on the IPSort1 and IPSort2 columns, with an AND prefix: "1-2"
        /// gives AND ((IPSort1 = 1 AND IPSort2 = 2) OR (IPSort1 = 2 AND IPSort2 = 1)).
        /// </summary>
        private string GetTopBidirectionalFilter(ArrayList ids)
        {
            if (ids.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("AND (");
                
                string patern = "({0} = {1} AND {2} = {3}) OR ({0} = {3} AND {2} = {1}) OR ";

                foreach (object id in ids)
                {
                    string value = id.ToString();
                    string part1 = value.Substring(0, value.IndexOf("-"));
                    string part2 = value.Substring(value.IndexOf("-") + 1);
                    sb.AppendFormat(patern, "IPSort1", ToSqlNumber(part1), "IPSort2", ToSqlNumber(part2));
                }

                sb.Remove(sb.Length - 4, 4);
                sb.Append(")");
                return sb.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Only a parsed long or the word NULL reaches the SQL text. A part such as "abc" becomes
        /// NULL, and a comparison with = NULL matches no row under SQL Server's default ANSI_NULLS
        /// setting.
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            long number;
            return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number)
                ? number.ToString(CultureInfo.InvariantCulture)
                : "NULL";
        }
    }
}
