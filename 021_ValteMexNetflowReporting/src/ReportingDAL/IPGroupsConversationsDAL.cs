/*
 * Builds the T-SQL batches for the IP group conversation report: a top query that ranks pairs of
 * IP address groups by traffic, and a detail query that gives traffic over time for chosen pairs.
 * Each flow is matched to the enabled groups whose ranges hold its source and destination
 * addresses. The pair is then ordered so the smaller group ID comes first, which makes A-to-B and
 * B-to-A one conversation. The base class calls BuildTopQuery and BuildDetailQuery, which hand off
 * to the private builders; these fill some placeholders and leave the rest to SqlTemplates.
 * Conversation keys travel as 'ID1-ID2' strings and are parsed to longs before they enter SQL
 * text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.Filters;
using ValteMex.Netflow.Strings;

namespace ValteMex.Netflow.Reporting.ReportingDAL
{
    /// <summary>
    /// A report-specific data access layer that overrides only the two query builders of
    /// ReportingDALBase. It holds no fields, so each call builds its SQL from its arguments alone.
    /// </summary>
    public class IPGroupsConversationsDAL : ReportingDALBase
    {
        #region Subqueries
        // forced join to IPAddressGroups table - returns only network addresses which match some group
        private const string IPGROUPCONVS_NATIVE_JOIN = @"
    -- NATIVE JOIN SOURCE: joining with IP address groups information, just source information
    INNER JOIN IPAddressGroups AS SourceGroups ON 
        ((SourceGroups.Enabled=1) AND (SourceIPSort BETWEEN SourceGroups.IPRangeStart AND SourceGroups.IPRangeEnd))
    
    -- NATIVE JOIN DEST: joining with IP address groups information, just destination information
    INNER JOIN IPAddressGroups AS DestinationGroups ON 
        ((DestinationGroups.Enabled=1) AND (DestIPSort BETWEEN DestinationGroups.IPRangeStart AND DestinationGroups.IPRangeEnd))
";
        #endregion

        /// <summary>
        /// Builds one batch that works in three steps. A cursor over the flow tables dumps each
        /// table's top results into #TopConversationIDspre. The top pairs are kept in
        /// #ConversationIDs. The batch then returns rows per pair, node and interface, with group
        /// names. SqlTemplates.FinalizeUnifiedQuery fills the bracketed tokens left in the text, so
        /// they must keep their exact spelling.
        /// </summary>
        private string BuildUnifiedQuery(IFilterCollection filters, int topCount, bool isAbsolute, string topKey)
        {
            var sbQuery = new StringBuilder();
            sbQuery.Append("-- Top query for IP Groups Conversations");
            // Stays empty when neither direction is set on the filters; its value ends up in the
            // {0} slot of the outer SELECT.
            string subQuery = string.Empty;
            
            // build ingress and egress parts 
            if (filters.Ingress)
            {
                // The inner SELECT is text inside a quoted dynamic-SQL literal, so ' + @TableName
                // + ' splices in the cursor's current table at run time, and any new single quote
                // must be doubled. The CASE pair orders the IDs: a flow from group 9 to group 4
                // gives IPGroupID1 = 4 and IPGroupID2 = 9. Ingress rows take the receive
                // interface, put bytes and packets in the ingress columns and leave egress at
                // zero. Flows inside one group are excluded.
                subQuery = string.Format(@"
    SELECT
		    TopXXTable.IPGroupID1,
		    TopXXTable.IPGroupID2,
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
    GROUP BY IPGroupID1, IPGroupID2 [DTTOPXXINTERFACENODEGROUP]
",  // build Ingress subquery
                    String.Format(
@"
            SELECT
                CASE WHEN SourceGroups.IPAddressGroupID < DestinationGroups.IPAddressGroupID
		        THEN SourceGroups.IPAddressGroupID
		        ELSE DestinationGroups.IPAddressGroupID
	        END AS IPGroupID1,
	        CASE WHEN SourceGroups.IPAddressGroupID < DestinationGroups.IPAddressGroupID
		        THEN DestinationGroups.IPAddressGroupID
		        ELSE SourceGroups.IPAddressGroupID
	        END AS IPGroupID2,
		    {0} AS InterfaceID,
		    {1} AS TotalBytesIngress,
            {2} AS TotalBytesEgress,
            {3} AS TotalPacketsIngress,
            {4} AS TotalPacketsEgress,
		    ' + @TableName + '.*
		 FROM 
			 ' + @TableName + @WithNoLock + '
    -- NATIVE JOIN SOURCE: joining with IP address groups information, just source information
    INNER JOIN IPAddressGroups AS SourceGroups ON 
        ((SourceGroups.Enabled=1) AND (SourceIPSort BETWEEN SourceGroups.IPRangeStart AND SourceGroups.IPRangeEnd))
    
    -- NATIVE JOIN DEST: joining with IP address groups information, just destination information
    INNER JOIN IPAddressGroups AS DestinationGroups ON 
        ((DestinationGroups.Enabled=1) AND (DestIPSort BETWEEN DestinationGroups.IPRangeStart AND DestinationGroups.IPRangeEnd))

         WHERE (SourceGroups.IPAddressGroupID != DestinationGroups.IPAddressGroupID) AND [FLOWFILTERS]
",
            "InterfaceIDRx",
            "TotalBytes",
            "0",
            "TotalPackets",
            "0"));
            }
            // Egress mirrors the ingress block but uses the transmit interface and fills only the
            // egress columns.
            if (filters.Egress)
            {
                if (filters.Ingress)
                {
                    // UNION ALL rather than UNION, so identical rows from the two halves are not
                    // merged before their sums are taken.
                    subQuery += @"
        UNION ALL" + Environment.NewLine;
                }

                subQuery += string.Format(@"
    SELECT
		    TopXXTable.IPGroupID1,
		    TopXXTable.IPGroupID2,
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
    GROUP BY IPGroupID1, IPGroupID2 [DTTOPXXINTERFACENODEGROUP]
",  // build Egress subquery                    
              String.Format(
@"
            SELECT
                CASE WHEN SourceGroups.IPAddressGroupID < DestinationGroups.IPAddressGroupID
		        THEN SourceGroups.IPAddressGroupID
		        ELSE DestinationGroups.IPAddressGroupID
	        END AS IPGroupID1,
	        CASE WHEN SourceGroups.IPAddressGroupID < DestinationGroups.IPAddressGroupID
		        THEN DestinationGroups.IPAddressGroupID
		        ELSE SourceGroups.IPAddressGroupID
	        END AS IPGroupID2,
		    {0} AS InterfaceID,
		    {1} AS TotalBytesIngress,
            {2} AS TotalBytesEgress,
            {3} AS TotalPacketsIngress,
            {4} AS TotalPacketsEgress,
		    ' + @TableName + '.*
		 FROM 
			 ' + @TableName + @WithNoLock + '
    -- NATIVE JOIN SOURCE: joining with IP address groups information, just source information
    INNER JOIN IPAddressGroups AS SourceGroups ON 
        ((SourceGroups.Enabled=1) AND (SourceIPSort BETWEEN SourceGroups.IPRangeStart AND SourceGroups.IPRangeEnd))
    
    -- NATIVE JOIN DEST: joining with IP address groups information, just destination information
    INNER JOIN IPAddressGroups AS DestinationGroups ON 
        ((DestinationGroups.Enabled=1) AND (DestIPSort BETWEEN DestinationGroups.IPRangeStart AND DestinationGroups.IPRangeEnd))

         WHERE (SourceGroups.IPAddressGroupID != DestinationGroups.IPAddressGroupID) AND [FLOWFILTERS]
",
                "InterfaceIDTx",
                "0",
                "TotalBytes",
                "0",
                "TotalPackets"));
            }

            // Empty when no top key is given; otherwise it is a condition on the ordered pair,
            // passed to GetTopQueryOuterSelect together with the template.
            string topKeyFilter = GetTopKeyFilter(topKey);
            // The template extends @cmd, which each cursor pass starts as INSERT INTO the dump
            // table, so one EXEC per table inserts the ranked rows. The string that
            // GetTopQueryOuterSelect returns is then formatted with subQuery in place of {0}.
            // TotalBytes is ingress plus egress, and rows are ranked by that sum.
            string topQuery = String.Format(SqlTemplates.GetTopQueryOuterSelect(
                                                    @"
SET @cmd = @cmd + '
    SELECT TOP [DTTOPDUMP]
	    IPGroupID1,        
        IPGroupID2,        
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
    GROUP BY IPGroupID1, IPGroupID2 [DTINTERFACENODEGROUP]
    ORDER BY SUM(TotalBytesIngress + TotalBytesEgress) DESC
';", topKeyFilter), subQuery);

            sbQuery.Append("\n\n--Temp tables creation");
            // #TopConversationIDspre receives the per-table dumps. The INSERT names no columns, so
            // the outer SELECT must produce its columns in this table's order. #ConversationIDs
            // holds the ranked pairs, with KeyRank as their summed bytes.
            sbQuery.Append(@"
--Temp tables creation
-- Aggregate table
CREATE TABLE #TopConversationIDspre
(
	IPGroupID1 bigint,	
	IPGroupID2 bigint,	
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
	IPGroupID1 bigint,	
	IPGroupID2 bigint,		
    KeyRank bigint NOT NULL,
    TotalBytesIngress bigint NOT NULL,
    TotalBytesEgress bigint NOT NULL,
    TotalPacketsIngress bigint NOT NULL,
    TotalPacketsEgress bigint NOT NULL
)
");

            // The stored procedure opens a cursor of table name and node ID pairs for the time
            // range, nodes and interfaces. Each pass rebuilds @cmd from scratch, adds WITH
            // (NOLOCK) only for the three summary tables and runs the command. Results from every
            // table listed by the cursor therefore accumulate in the dump table.
            sbQuery.Append(@"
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
            // Replace only affects text already appended, so these calls must come after the
            // cursor block has been added.
            sbQuery.Replace("[DTDUMPINGTABLE]", "#TopConversationIDspre");
            sbQuery.Replace("[DTDUMPINGCOMMAND]", topQuery);
            #region Create Index
            // Built after the dump, on the same keys the later GROUP BY and the join with
            // #ConversationIDs use.
            sbQuery.Append(
@"
CREATE CLUSTERED INDEX [IX_TopConversationIDspre] ON #TopConversationIDspre (IPGroupID1, IPGroupID2, NodeID, InterfaceID ASC)");
            #endregion

            // Keeps the [DTCOUNT] heaviest pairs, ranked by total bytes. When [DTROLLUP] adds
            // rollup rows, HAVING keeps the grand-total row, where both IDs are NULL, and drops
            // subtotal rows that have only IPGroupID1 set.
            sbQuery.Append(@"
INSERT INTO #ConversationIDs
SELECT TOP [DTCOUNT] IPGroupID1, IPGroupID2, SUM(TotalBytes) AS KeyRank,
    SUM(TotalBytesIngress) AS TotalBytesIngress, 
    SUM(TotalBytesEgress) AS TotalBytesEgress, 
    SUM(TotalPacketsIngress) AS TotalPacketsIngress, 
    SUM(TotalPacketsEgress) AS TotalPacketsEgress
FROM #TopConversationIDspre
GROUP BY IPGroupID1, IPGroupID2 [DTROLLUP]
HAVING (IPGroupID1 IS NULL AND IPGroupID2 IS NULL) OR (IPGroupID1 IS NOT NULL AND IPGroupID2 IS NOT NULL)
ORDER BY SUM(TotalBytes) DESC
");

            #region build count query
            // The optional block between [DTABSOLUTEUNION] and [DTABSOLUTEUNIONEND] emits the
            // grand-total row with NULL keys. The main SELECT joins the dump to the kept pairs and
            // to NetFlowIPGroups for names; groups 4 and 9 give ConversationID '4-9'.
            // KeyRankForOrder keeps each pair's rows together in rank order. HAVING drops rollup
            // rows that have a NULL ID or name.
            sbQuery.Append(
                @"
-- Select From Aggregate and Join
[DTABSOLUTEUNION]
SELECT 
    NULL AS ConversationID, 
    NULL AS SourceIPGroupID, 
    NULL AS DestinationIPGroupID, 
    NULL AS SourceIPGroupName, 
    NULL AS DestinationIPGroupName, 
	NULL AS NodeID,
	NULL AS InterfaceID,
	KeysTable.KeyRank AS TotalBytes,
	0 AS TotalPackets,
    KeysTable.TotalBytesIngress AS TotalBytesIngress, 
    KeysTable.TotalBytesEgress AS TotalBytesEgress, 
    KeysTable.TotalPacketsIngress AS TotalPacketsIngress, 
    KeysTable.TotalPacketsEgress AS TotalPacketsEgress,
	KeysTable.KeyRank AS KeyRankForOrder
FROM #ConversationIDs KeysTable
WHERE IPGroupID1 IS NULL AND IPGroupID2 IS NULL

UNION ALL
[DTABSOLUTEUNIONEND]

SELECT 
    (CONVERT(varchar, FlowStats.IPGroupID1) + '-' + CONVERT(varchar, FlowStats.IPGroupID2)) AS ConversationID, 
    FlowStats.IPGroupID1 AS SourceIPGroupID,
	FlowStats.IPGroupID2 AS DestinationIPGroupID,
    SourceIPGroups.Name AS SourceIPGroupName,
    DestinationIPGroups.Name AS DestinationIPGroupName, 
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
    INNER JOIN #ConversationIDs AS KeysTable ON FlowStats.IPGroupID1 = KeysTable.IPGroupID1 AND FlowStats.IPGroupID2 = KeysTable.IPGroupID2
    INNER JOIN NetFlowIPGroups AS SourceIPGroups ON (FlowStats.IPGroupID1 = SourceIPGroups.IPGroupID)
    INNER JOIN NetFlowIPGroups AS DestinationIPGroups ON (FlowStats.IPGroupID2 = DestinationIPGroups.IPGroupID)
GROUP BY 
    KeysTable.KeyRank, 
    FlowStats.IPGroupID1,
	FlowStats.IPGroupID2,
    SourceIPGroups.Name, 
	DestinationIPGroups.Name,  
    NodeID,
    InterfaceID
    [DTWITHROLLUP]
HAVING
( 
    CONVERT(varchar, FlowStats.IPGroupID1) + '-' + CONVERT(varchar, FlowStats.IPGroupID2) IS NOT NULL
	AND FlowStats.IPGroupID1 IS NOT NULL
	AND FlowStats.IPGroupID2 IS NOT NULL
    AND SourceIPGroups.Name IS NOT NULL 
	AND DestinationIPGroups.Name IS NOT NULL 
)
ORDER BY KeyRankForOrder DESC, NodeID, InterfaceID");
            #endregion

            // The temp tables are dropped at the end of the batch, after the final SELECT has read
            // them.
            sbQuery.Append(@"
DROP TABLE #ConversationIDs
DROP TABLE #TopConversationIDspre");

            // Tells the finalizer which joined columns the IP address group filters apply to, in
            // the source role and in the destination role.
            NativeFilterInfo nativeFilterInfo = new NativeFilterInfo(
                "SourceGroups.IPAddressGroupID",
                "DestinationGroups.IPAddressGroupID",
                typeof(IPAddressGroupFilter));

            // Fills the remaining tokens from the filters, the count, the absolute flag and the
            // top key.
            var unifiedQuery = SqlTemplates.FinalizeUnifiedQuery(sbQuery.ToString(), filters, topCount, isAbsolute, topKey, nativeFilterInfo);
            return unifiedQuery;
        }
    

        /// <summary>
        /// Builds the IPGroups conversations detail query.
        /// </summary>
        /// <param name="filters">The filters.</param>
        /// <param name="ids">The ids.</param>
        /// <param name="absolute">if set to <c>true</c> [absolute].</param>
        /// <returns>SQL string</returns>
        private static string BuildIPGroupsConversationsDetailQuery(IFilterCollection filters, ArrayList ids, bool absolute)
        {
            // Query in both scenarios (TOP, ABSOLUTE)
            string innerQuery = !absolute 
                ? @"
SELECT IPGroupID1, IPGroupID2, [DTFIELD], SUM(TotalBytes) FROM
(
SELECT  CASE WHEN SourceGroups.IPAddressGroupID < DestinationGroups.IPAddressGroupID
			    THEN SourceGroups.IPAddressGroupID
			    ELSE DestinationGroups.IPAddressGroupID
		    END AS IPGroupID1,
	
    CASE WHEN SourceGroups.IPAddressGroupID < DestinationGroups.IPAddressGroupID
			    THEN DestinationGroups.IPAddressGroupID
			    ELSE SourceGroups.IPAddressGroupID
		    END AS IPGroupID2,
StartTime, TotalBytes AS TotalBytes
FROM [DTDATA]
    -- NATIVE JOIN SOURCE: joining with IP address groups information, just source information
    INNER JOIN IPAddressGroups AS SourceGroups ON 
        ((SourceGroups.Enabled=1) AND (SourceIPSort BETWEEN SourceGroups.IPRangeStart AND SourceGroups.IPRangeEnd))
    
    -- NATIVE JOIN DEST: joining with IP address groups information, just destination information
    INNER JOIN IPAddressGroups AS DestinationGroups ON 
        ((DestinationGroups.Enabled=1) AND (DestIPSort BETWEEN DestinationGroups.IPRangeStart AND DestinationGroups.IPRangeEnd))

[DTJOIN]

WHERE (1=1) [JOINFILTERS] {0}
) AS B
GROUP BY [DTFIELDGROUPING], IPGroupID1, IPGroupID2
" 
                : @"
SELECT IPGroupID1, IPGroupID2, [DTFIELD], SUM(TotalBytes) FROM
(

SELECT  CASE WHEN SourceGroups.IPAddressGroupID < DestinationGroups.IPAddressGroupID
			    THEN SourceGroups.IPAddressGroupID
			    ELSE DestinationGroups.IPAddressGroupID
		    END AS IPGroupID1,
	
    CASE WHEN SourceGroups.IPAddressGroupID < DestinationGroups.IPAddressGroupID
			    THEN DestinationGroups.IPAddressGroupID
			    ELSE SourceGroups.IPAddressGroupID
		    END AS IPGroupID2,
StartTime, TotalBytes AS TotalBytes
FROM [DTDATA]
    -- NATIVE JOIN SOURCE: joining with IP address groups information, just source information
    INNER JOIN IPAddressGroups AS SourceGroups ON 
        ((SourceGroups.Enabled=1) AND (SourceIPSort BETWEEN SourceGroups.IPRangeStart AND SourceGroups.IPRangeEnd))
    
    -- NATIVE JOIN DEST: joining with IP address groups information, just destination information
    INNER JOIN IPAddressGroups AS DestinationGroups ON 
        ((DestinationGroups.Enabled=1) AND (DestIPSort BETWEEN DestinationGroups.IPRangeStart AND DestinationGroups.IPRangeEnd))

[DTJOIN]
WHERE (SourceGroups.IPAddressGroupID != DestinationGroups.IPAddressGroupID) [JOINFILTERS]
) AS B


GROUP BY [DTFIELDGROUPING], IPGroupID1, IPGroupID2
WITH ROLLUP
HAVING [DTFIELD] IS NOT NULL AND ( (IPGroupID1 IS NULL AND IPGroupID2 IS NULL) OR (1=1 {0}))
";

            // The filter fills {0} of innerQuery. In top mode it sits in the inner WHERE and tests
            // the joined SourceGroups and DestinationGroups columns. In absolute mode it sits in
            // the HAVING after WITH ROLLUP and tests the aliases IPGroupID1 and IPGroupID2. With
            // no ids it is empty, and the absolute HAVING then keeps every pair plus the per-field
            // rollup rows where both IDs are NULL. innerQuery must contain no other braces, or
            // string.Format throws.
            string topFilter = GetTopFilter(ids, absolute);
            //usage of DTDATA
            innerQuery = innerQuery.Replace("[DTDATA]", SqlTemplates.GetDetailInnerTopXxSelect());
            // Only the filter type is given here, without the column names that the top query
            // passes.
            NativeFilterInfo nativeFilterInfo = new NativeFilterInfo(typeof(IPAddressGroupFilter));

            // joining together queries
            var detailQuery = SqlTemplates.FinalizeDetailQuery(string.Format(innerQuery, topFilter),
@"
-- IP Groups Conversations Detail Report
-- [DTFILTERSID]

[INNERQUERY]

SELECT CONVERT(varchar, IPGroupID1) + '-' + CONVERT(varchar, IPGroupID2) AS ConversationID, 
    StartTime, SUM(TotalBytes) AS TotalBytes FROM 
    [DTDUMPEDTABLE]
AS FlowStats
GROUP BY IPGroupID1, IPGroupID2, StartTime
ORDER BY StartTime

[DTDETAILDUMPTEARDOWN]
",
"IPGroupID1 int, IPGroupID2 int ",  // ID type name part of table definition 
filters, nativeFilterInfo);

            // The outer template sums bytes per pair and StartTime from the dumped table, so each
            // conversation yields a time series keyed like '4-9'.
            return detailQuery;
        }

        /// <summary>
        /// The tx, rx and customArguments parameters are not read; direction comes from
        /// filters.Ingress and filters.Egress inside BuildUnifiedQuery.
        /// </summary>
        protected override string BuildTopQuery(IFilterCollection filters, int count, bool tx, bool rx, 
                                                Dictionary<string, string> customArguments, bool isAbsolute, string topKey)
        {
            return BuildUnifiedQuery(filters, count, isAbsolute, topKey);
        }

        protected override string BuildDetailQuery(IFilterCollection filters, bool includeAbsolute, bool tx,
            bool rx, ArrayList ids, Dictionary<string, string> customArguments)
        {
            // includeAbsolute selects the ROLLUP form of the detail query; tx, rx and
            // customArguments are not read.
            return BuildIPGroupsConversationsDetailQuery(filters, ids, includeAbsolute);
        }

        /// <summary>
        /// Gets the WHERE condition for top key
        /// </summary>
        /// <param name="topKey">The top key of form IPGroupID1-IPGroupID2</param>
        /// <returns>The SQL WHERE condition</returns>
        private string GetTopKeyFilter(string topKey)
        {
            // Without a key the top query has no pair restriction.
            if (string.IsNullOrEmpty(topKey))
            {
                return string.Empty;
            }

            // The split yields at most two parts, so '3-7-9' gives '3' and '7-9', and the second
            // part then fails to parse.
            string[] ids = topKey.Split(new[] { '-' }, 2);
            long groupID1, groupID2;
            if (ids.Length != 2 || !long.TryParse(ids[0], out groupID1) || !long.TryParse(ids[1], out groupID2))
            {
                throw new ArgumentException("Invalid IP Group conversation topKey, should be in IpGroup1-IpGroup2 format");
            }

            // Only parsed longs are written, formatted in the invariant culture; '4-9' gives
            // (IPGroupID1 = 4 AND IPGroupID2 = 9). The query always puts the smaller ID in
            // IPGroupID1, so only keys in that order can match.
            return string.Format(CultureInfo.InvariantCulture, "(IPGroupID1 = {0} AND IPGroupID2 = {1})", groupID1, groupID2);
        }

        /// <summary>
        /// Gets the WHERE condition for detail query.
        /// </summary>
        /// <param name="ids">Tpl array of ids.</param>
        /// <param name="absolute">True if query is absolute.</param>
        /// <returns>The SQL WHERE condition</returns>
        private static string GetTopFilter(ArrayList ids, bool absolute)
        {
            // Top mode filters inside the join, before the pair is ordered, so it names the joined
            // columns; absolute mode filters after grouping, so it names the output aliases.
            string sourceID = absolute
                                  ? "IPGroupID1"
                                  : "SourceGroups.IPAddressGroupID";
            string destID = absolute
                                ? "IPGroupID2"
                                : "DestinationGroups.IPAddressGroupID";

            // A null list is rejected, while an empty list returns an empty string below and
            // leaves the detail query unrestricted by pair.
            if (ids == null)
            {
                throw new ArgumentNullException("ids", "Top Key Array can't be null!");
            }
            if (ids.Count > 0)
            {
                var id = new StringBuilder();
                id.Append("AND (");
                // Each key adds two OR branches, one for each orientation, and every branch ends
                // with ' OR '.
                const string temp = "({0} = {1} AND {2} = {3}) OR ";

                foreach (var o in ids)
                {
                    if (o == null)
                    {
                        throw new ArgumentNullException("id", "Top Key can't be null!");
                    }

                    string oAsString = o.ToString();
                    // A key needs at least one hyphen. Its text comes from ToString, so any object
                    // is accepted if that text has the right form.
                    if (string.IsNullOrEmpty(oAsString) || !oAsString.Contains("-"))
                    {
                        throw new ArgumentException("Top Key is invalid. Correct format is ID1-ID2.");
                    }
                    // Splits at the first hyphen: '12-30' gives '12' and '30'.
                    string id1 = oAsString.Substring(0, oAsString.IndexOf("-"));
                    string id2 = oAsString.Substring(oAsString.IndexOf("-") + 1);
                    long groupID1, groupID2;
                    // Parsing to long means only integer values, formatted in the invariant
                    // culture, reach the SQL.
                    if (!long.TryParse(id1, out groupID1) || !long.TryParse(id2, out groupID2))
                    {
                        throw new ArgumentException("Top Key is invalid. Correct format is ID1-ID2.");
                    }
                    // GroupIDs could be combined as [ID1]-[ID2] or [ID2]-[ID1]
                    id.AppendFormat(CultureInfo.InvariantCulture, temp, sourceID, groupID1, destID, groupID2);
                    // For '3-7' in top mode this adds (SourceGroups.IPAddressGroupID = 3 AND
                    // DestinationGroups.IPAddressGroupID = 7) OR
                    // (DestinationGroups.IPAddressGroupID = 3 AND SourceGroups.IPAddressGroupID =
                    // 7) OR. Both are needed because raw source and destination can be in either
                    // order before the pair is ordered.
                    id.AppendFormat(CultureInfo.InvariantCulture, temp, destID, groupID1, sourceID, groupID2);
                }

                // remove closing OR and add ')'
                id.Remove(id.Length - 4, 4);
                id.Append(")");
                // The result begins with AND, so it is appended after an existing WHERE or HAVING
                // condition.
                return id.ToString();
            }
            // No keys produce no extra condition.
            return string.Empty;
        }
    }
}
