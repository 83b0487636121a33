/*
 * Builds the T-SQL text for the top autonomous-system conversation report and for its per-time
 * detail report. The top query creates two temp tables, walks the views returned by a stored
 * procedure and runs one dynamic INSERT per view, indexes the result, ranks AS pairs by bytes,
 * then joins the ranked pairs back with AS names and drops both tables. Each AS pair is stored
 * with the smaller id first, so traffic A→B and B→A fall into one conversation. Bracketed tokens
 * are left in the text and passed on to SqlTemplates.FinalizeUnifiedQuery or FinalizeDetailQuery
 * along with the filters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;

using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.Common;
using ValteMex.Logging;

namespace ValteMex.Netflow.Reporting.ReportingDAL
{
    /// <summary>
    /// Supplies ReportingDALBase with its top and detail query text through the two overrides
    /// below; neither override uses the tx, rx or customArguments parameters.
    /// </summary>
    public class AutonomousSystemConversationsDAL : ReportingDALBase
    {
        /// <summary>
        /// Builds the full query in fixed order: temp tables, then the per-view dump loop, then the
        /// index, ranking, final select and drops. Ingress and egress branches come from
        /// filters.Ingress and filters.Egress, and a non-empty topKey narrows the dump to a single
        /// pair.
        /// </summary>
        private string BuildUnifiedQuery(IFilterCollection filters, int topCount, bool isAbsolute, string topKey)
        {
            StringBuilder assembled = new StringBuilder();
            assembled.Append("-- Top query for Top Autonomous System Conversations");
            // #TopConversationIDspre holds per-view, per-node and per-interface sums for each
            // pair. #ConversationIDs holds only the ranked pairs, with KeyRank holding their
            // summed bytes.
            assembled.Append(@"
-- Temp tables creation
-- Aggregate table
CREATE TABLE #TopConversationIDspre
(
	AsId1 int,
    AsId2 int,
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
	AsId1 int,
    AsId2 int,
    KeyRank bigint NOT NULL,
    TotalBytesIngress bigint NOT NULL,
    TotalBytesEgress bigint NOT NULL,
    TotalPacketsIngress bigint NOT NULL,
    TotalPacketsEgress bigint NOT NULL
)
");
            string topXxQuery = string.Empty;
            if (filters.Ingress)
            {
                // Ingress rows put TotalBytes and TotalPackets into the ingress columns and zeros
                // into the egress ones, and take InterfaceIDRx as the interface. The text sits
                // inside a quoted dynamic-SQL literal, so ' + @TableName + @WithNoLock +' closes
                // the literal to splice in the current view. For example, NetFlowSummary1 yields
                // FROM NetFlowSummary1 WITH (NOLOCK).
                string templateIngress = string.Format(@"
        SELECT
        {0} AS InterfaceID,
		{1} AS TotalBytesIngress,
        {2} AS TotalBytesEgress,
        {3} AS TotalPacketsIngress,
        {4} AS TotalPacketsEgress,
		*
    FROM
        ' + @TableName + @WithNoLock +'
    WHERE [FLOWFILTERS]
", "InterfaceIDRx", "TotalBytes", "0", "TotalPackets", "0");
                // The CASE pair puts the smaller AS first: SourceAS 200 and DestAS 100 both map to
                // AsId1 100 and AsId2 200, so both directions sum together. Rows where both AS
                // numbers are 0 are excluded.
                topXxQuery = string.Format(@"
    SELECT
        CASE WHEN SourceAS < DestAS THEN SourceAS ELSE DestAS END AS AsId1,
        CASE WHEN SourceAS < DestAS THEN DestAS ELSE SourceAS END AS AsId2,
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
    WHERE (SourceAS <> 0 OR DestAS <> 0) [JOINFILTERS]
    GROUP BY         
        CASE WHEN SourceAS < DestAS THEN SourceAS ELSE DestAS END,
        CASE WHEN SourceAS < DestAS THEN DestAS ELSE SourceAS END 
       [DTTOPXXINTERFACENODEGROUP]
", templateIngress);
            }
            if (filters.Egress)
            {
                if (filters.Ingress)
                {
                    // UNION ALL keeps ingress and egress rows that happen to be identical; a plain
                    // UNION would merge them and undercount traffic.
                    topXxQuery += System.Environment.NewLine + "UNION ALL" + System.Environment.NewLine;
                }
                // Mirrors the ingress branch. The egress columns get the totals, the ingress
                // columns get zeros, and the interface comes from InterfaceIDTx.
                string templateEgress = string.Format(@"
        SELECT
        {0} AS InterfaceID,
		{1} AS TotalBytesIngress,
        {2} AS TotalBytesEgress,
        {3} AS TotalPacketsIngress,
        {4} AS TotalPacketsEgress,
		*
    FROM
        ' + @TableName + @WithNoLock +'
    WHERE [FLOWFILTERS]
", "InterfaceIDTx", "0", "TotalBytes", "0", "TotalPackets");

                topXxQuery += string.Format(@"
    SELECT
        CASE WHEN SourceAS < DestAS THEN SourceAS ELSE DestAS END AS AsId1,
        CASE WHEN SourceAS < DestAS THEN DestAS ELSE SourceAS END AS AsId2,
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
    WHERE (SourceAS <> 0 OR DestAS <> 0) [JOINFILTERS]
    GROUP BY         
        CASE WHEN SourceAS < DestAS THEN SourceAS ELSE DestAS END,
        CASE WHEN SourceAS < DestAS THEN DestAS ELSE SourceAS END 
       [DTTOPXXINTERFACENODEGROUP]
", templateEgress);
            }


            // Empty when no topKey is given, so [DTTOPKEYWHERE] gets nothing extra for that case.
            string topKeyFilter = GetTopKeyFilter(topKey);
            // Wraps the branch selects in a TOP [DTTOPDUMP] select ordered by combined bytes, and
            // appends it to @cmd. {0} is the slot for the ingress/egress union.
            string queryTemplate = /*language=tsql*/ 
SqlTemplates.GetTopQueryOuterSelect( 
@"
SET @cmd = @cmd + '
SELECT * FROM
(
    SELECT TOP [DTTOPDUMP]
		AsId1,
        AsId2, 		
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
        AsId1, 
        AsId2
        [DTINTERFACENODEGROUP]
    ORDER BY SUM(TotalBytesIngress + TotalBytesEgress) DESC
) AS B
';", topKeyFilter);

            // The union is inserted only after GetTopQueryOuterSelect returns, so any brace in
            // this template must still be a valid format item.
            queryTemplate = string.Format(queryTemplate, topXxQuery);
            // The stored procedure returns a cursor of views for the date range, nodes and
            // interfaces. For each view, WITH (NOLOCK) is added only for the three NetFlowSummary
            // tables, then @cmd is executed to insert that view's rows.
            assembled.Append(@"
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

            // These replacements must run after the loop text is appended, because both tokens
            // occur only inside it.
            assembled.Replace("[DTDUMPINGTABLE]", "#TopConversationIDspre");
            assembled.Replace("[DTDUMPINGCOMMAND]", queryTemplate);

            // Clustered on the pair, node and interface columns, matching the grouping and the
            // join to #ConversationIDs that follow.
            assembled.Append(@"CREATE CLUSTERED INDEX [IX_TopConversationIDspre] ON #TopConversationIDspre (AsId1, AsId2, NodeID, InterfaceID ASC)");
            
            // Keeps the top [DTCOUNT] pairs by total bytes. The HAVING clause admits only rows
            // where both ids are NULL or both are set, so a row with a single NULL id, such as a
            // partial rollup, never reaches #ConversationIDs.
            assembled.AppendFormat(@"
INSERT INTO #ConversationIDs
SELECT TOP [DTCOUNT] AsId1, AsId2, SUM(TotalBytes) AS KeyRank,
    SUM(TotalBytesIngress) AS TotalBytesIngress, 
    SUM(TotalBytesEgress) AS TotalBytesEgress, 
    SUM(TotalPacketsIngress) AS TotalPacketsIngress, 
    SUM(TotalPacketsEgress) AS TotalPacketsEgress
FROM #TopConversationIDspre
GROUP BY AsId1, AsId2 [DTROLLUP]
HAVING (AsId1 IS NULL AND AsId2 IS NULL) OR (AsId1 IS NOT NULL AND AsId2 IS NOT NULL)
ORDER BY SUM(TotalBytes) DESC");



            // The select between [DTABSOLUTEUNION] and [DTABSOLUTEUNIONEND] emits the both-NULL
            // total row. The second select joins every pre-aggregated row to its ranked pair and
            // to AS names. For example, AS 100 named Alpha and an unnamed AS 200 give the name
            // "Alpha (100) - 200". Ordering by KeyRankForOrder keeps each pair's node and
            // interface rows together, with the largest pair first.
            assembled.Append(@"
-- Select From Aggregate and Join

[DTABSOLUTEUNION]
SELECT
    NULL AS AsConversationID,
    NULL AS AsConversationName,
    NULL AS AsId1,
    NULL AS AsName1,
    NULL AS AsId2,
    NULL AS AsName2,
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
WHERE (AsId1 IS NULL AND AsId2 IS NULL)

UNION ALL
[DTABSOLUTEUNIONEND]

SELECT 
    MAX(CONVERT(varchar, FlowStats.AsId1) + '-' + CONVERT(varchar, FlowStats.AsId2)) AS AsConversationID,  
    MAX(CASE WHEN NULLIF(SourceCorrelation.Name,'') IS NULL THEN CONVERT(varchar,FlowStats.AsId1) 
			ELSE SourceCorrelation.Name + ' ('+CONVERT(varchar,FlowStats.AsId1)+')' END
		+ ' - ' + 
		CASE WHEN NULLIF(DestCorrelation.Name,'') IS NULL THEN CONVERT(varchar,FlowStats.AsId2) 
			ELSE DestCorrelation.Name + ' ('+CONVERT(varchar,FlowStats.AsId2)+')' END) AS AsConversationName,
    FlowStats.AsId1, 
    ISNULL(NULLIF(SourceCorrelation.Name,''), FlowStats.AsId1) as AsName1, 
    FlowStats.AsId2, 
    ISNULL(NULLIF(DestCorrelation.Name,''), FlowStats.AsId2) as AsName2,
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
    INNER JOIN #ConversationIDs AS KeysTable ON FlowStats.AsId1 = KeysTable.AsId1 AND FlowStats.AsId2 = KeysTable.AsId2
    LEFT JOIN NetFlowAutonomousSystems AS SourceCorrelation ON FlowStats.AsId1=SourceCorrelation.ID
    LEFT JOIN NetFlowAutonomousSystems AS DestCorrelation ON FlowStats.AsId2=DestCorrelation.ID
GROUP BY 
    KeysTable.KeyRank, 
    FlowStats.AsId1,
    ISNULL(NULLIF(SourceCorrelation.Name,''), FlowStats.AsId1), 
    FlowStats.AsId2, 
    ISNULL(NULLIF(DestCorrelation.Name,''), FlowStats.AsId2),
    NodeID,
    InterfaceID
    [DTWITHROLLUP]
HAVING
( 
MAX(CONVERT(varchar, FlowStats.AsId1) + '-' + CONVERT(varchar, FlowStats.AsId2)) IS NOT NULL
AND FlowStats.AsId1 IS NOT NULL
AND ISNULL(NULLIF(SourceCorrelation.Name,''), FlowStats.AsId1) IS NOT NULL 
AND FlowStats.AsId2 IS NOT NULL 
AND ISNULL(NULLIF(DestCorrelation.Name,''), FlowStats.AsId2) IS NOT NULL
)
ORDER BY KeyRankForOrder DESC, NodeID, InterfaceID");

            // drop temp tables
            assembled.Append(@"
DROP TABLE #ConversationIDs
DROP TABLE #TopConversationIDspre");


            // Hands the assembled text, the count, isAbsolute and topKey to
            // SqlTemplates.FinalizeUnifiedQuery, which produces the returned query.
            return SqlTemplates.FinalizeUnifiedQuery(assembled.ToString(), filters, topCount, isAbsolute, topKey);
        }

        /// <summary>
        /// In absolute mode the time and AS grouping uses WITH ROLLUP and keeps total rows
        /// (SourceAS and DestAS both NULL) next to the selected pairs. Otherwise the pair filter
        /// goes into WHERE. Grouping is on raw SourceAS and DestAS, so both directions appear as
        /// separate rows until the final select sums them by normalized pair and StartTime.
        /// </summary>
        private string BuildConversationsDetailQuery(IFilterCollection filters, bool tx, bool rx, ArrayList ids, bool absolute)
        {
            string sqlQuery;
            string template;
            string idFilter = GetTopFilter(ids);

            if (absolute)
            {
                template =
    @"
SELECT
    CASE WHEN SourceAS < DestAS THEN SourceAS ELSE DestAS END AS AsId1,
    CASE WHEN SourceAS < DestAS THEN DestAS ELSE SourceAS END AS AsId2,
    [DTFIELD] AS StartTime,
    SUM(TotalBytes) AS TotalBytes
FROM [DTDATA]
[DTJOIN]
WHERE (SourceAS <> 0 OR DestAS <> 0) [JOINFILTERS]
GROUP BY [DTFIELDGROUPING], SourceAS, DestAS WITH ROLLUP
HAVING [DTFIELD] IS NOT NULL AND ( (SourceAS IS NULL AND DestAS IS NULL) OR ({0}))
";
            }
            else
            {
                template =
    @"
SELECT
    CASE WHEN SourceAS < DestAS THEN SourceAS ELSE DestAS END AS AsId1,
    CASE WHEN SourceAS < DestAS THEN DestAS ELSE SourceAS END AS AsId2,
    [DTFIELD] AS StartTime,
    SUM(TotalBytes) AS TotalBytes
FROM [DTDATA]
[DTJOIN]
WHERE {0} [JOINFILTERS]
GROUP BY [DTFIELDGROUPING], SourceAS, DestAS
";
            }

            sqlQuery = string.Format(template, idFilter);
            // [DTDATA] becomes the shared inner select from
            // SqlTemplates.GetDetailInnerTopXxSelect.
            sqlQuery = sqlQuery.Replace("[DTDATA]", SqlTemplates.GetDetailInnerTopXxSelect());

            // The final select emits keys in AsId1-AsId2 form, the same format GetTopKeyFilter
            // parses. "AsId1 int, AsId2 int" is passed as the pair-column declaration along with
            // the filters.
            sqlQuery = SqlTemplates.FinalizeDetailQuery(sqlQuery,
@"
-- Conversations Detail Report
-- [DTFILTERSID]

[INNERQUERY]

SELECT CONVERT(varchar, CAST(AsId1 AS decimal)) + '-' + CONVERT(varchar, CAST(AsId2 AS decimal)) AS AsConversationID, StartTime, SUM(TotalBytes) AS TotalBytes FROM 
    [DTDUMPEDTABLE]
AS FlowStats
GROUP BY AsId1, AsId2, StartTime
ORDER BY StartTime

[DTDETAILDUMPTEARDOWN]
", "AsId1 int, AsId2 int", filters);

            return sqlQuery;
        }

        protected override string BuildTopQuery(IFilterCollection filters, int count, bool tx, bool rx, Dictionary<string, string> customArguments, bool isAbsolute, string topKey)
        {
            // Direction comes from filters.Ingress and filters.Egress inside BuildUnifiedQuery,
            // not from tx or rx.
            return this.BuildUnifiedQuery(filters, count, isAbsolute, topKey);
        }

        protected override string BuildDetailQuery(IFilterCollection filters, bool includeAbsolute, bool tx, bool rx, ArrayList ids, Dictionary<string, string> customArguments)
        {
            // includeAbsolute selects between the rollup template and the WHERE-filtered template.
            return this.BuildConversationsDetailQuery(filters, tx, rx, ids, includeAbsolute);
        }

        /// <summary>
        /// Splits only at the first '-', so "100-200" becomes "(AsId1 = 100 AND AsId2 = 200)". A
        /// key without a dash throws ArgumentException, and a non-numeric part becomes NULL, which
        /// matches no row under ANSI NULL comparison.
        /// </summary>
        private string GetTopKeyFilter(string topKey)
        {
            if (string.IsNullOrEmpty(topKey))
            {
                return string.Empty;
            }

            string[] interfaceParts = topKey.Split(new[] { '-' }, 2);
            if (interfaceParts.Length != 2) throw new ArgumentException("Invalid AS conversation topKey, should be in AsId1-AsId2 format");

            return string.Format("(AsId1 = {0} AND AsId2 = {1})", ToSqlNumber(interfaceParts[0]), ToSqlNumber(interfaceParts[1]));
        }

        /// <summary>
        /// Each id matches its pair in either direction, and each term ends in " OR ". Removing the
        /// last four characters drops the final " OR ", so "100-200" yields "(((SourceAS = 100 AND
        /// DestAS = 200) OR (DestAS = 100 AND SourceAS=200)))". With no ids the result is empty.
        /// </summary>
        private string GetTopFilter(ArrayList ids)
        {
            if (ids.Count > 0)
            {
                StringBuilder retVal = new StringBuilder();
                retVal.Append("(");
                const string template = "((SourceAS = {0} AND DestAS = {1}) OR (DestAS = {0} AND SourceAS={1})) OR ";
                foreach (object id in ids)
                {
                    string[] parts = id.ToString().Split(new[] { '-' }, 2);
                    retVal.AppendFormat(template, ToSqlNumber(parts[0]), ToSqlNumber(parts[1]));
                }
                retVal.Remove(retVal.Length - 4, 4);
                retVal.Append(")"); //close filter paranthesis		
                return retVal.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Only text that parses as a long, after trimming and using the invariant culture, reaches
        /// the SQL, and it is rewritten in canonical form: " 042 " becomes "42". Null or anything
        /// unparsable becomes the literal NULL.
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            long number;
            if (value != null && long.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }
            return "NULL";
        }

    }
}
