/*
 * Builds T-SQL text for IP address group traffic reports: a top-N ranking of groups by bytes, a
 * per-time detail series for chosen groups, and a lookup of one group's name. Both query builders
 * start from a template that matches flow rows to groups by IP range. They optionally add the
 * group filter's EXISTS checks, then expand the join placeholders, in that order, because the
 * filter step appends text after placeholders that the join step replaces later. The resulting
 * text, with its remaining bracketed placeholders, goes to a SqlTemplates finalizer together with
 * a NativeFilterInfo for IPAddressGroupFilter. The two protected overrides are the entry points
 * and forward to the private builders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text;
using log4net;
using ValteMex.Logging;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Netflow.Reporting.Filters;
using ValteMex.Netflow.Strings;
using ValteMex.Netflow.Reporting.Common;

namespace ValteMex.Netflow.Reporting.ReportingDAL
{
    /// <summary>
    /// Overrides the base class's top and detail query hooks and declares no fields of its own, so
    /// each query is built only from the call's arguments.
    /// </summary>
    public class IPGroupsDAL : ReportingDALBase
    {

        /// <summary>
        /// The long id is concatenated into the SQL as digits, and the single scalar result is cast
        /// to string.
        /// </summary>
        public static string GetIPAddressGroupName(long groupID)
        {
            return (string)GetSingleParameter("SELECT IPAddressGroupName FROM IPAddressGroups WHERE IPAddressGroupID=" + groupID);
        }

        /// <summary>
        /// This method builds the top query.
        /// </summary>
        /// <param name="filters">Filter Collection.</param>
        /// <param name="topCount">Max result count.</param>
        /// <param name="tx">Tx.</param>
        /// <param name="rx">Rx.</param>
        /// <param name="isAbsolute">Absolute results flag.</param>
        /// <param name="topKey">Optional group selection.</param>
        private string BuildUnifiedQuery(IFilterCollection filters, int topCount,
            bool tx, bool rx, bool isAbsolute, string topKey)
        {
            // Only integer text from topKey reaches the SQL, because it is parsed and re-rendered
            // with the invariant culture. For example, " 0042 " becomes "42", while "abc" throws
            // ArgumentException naming topKey. Null or empty means no group is selected.
            if (!string.IsNullOrEmpty(topKey))
            {
                long topGroupId;
                if (!long.TryParse(topKey.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out topGroupId))
                {
                    throw new ArgumentException("Group selection must be a numeric group ID.", "topKey");
                }
                topKey = topGroupId.ToString(CultureInfo.InvariantCulture);
            }

            var sb = new System.Text.StringBuilder();
            sb.Append("-- Top query for Top IP Groups");
           
            #region Inner Query


            // The inner per-row select runs later as dynamic SQL inside the cursor loop. The
            // quotes around @TableName close and reopen the T-SQL string literal so the current
            // view name is spliced in. Slots {0} to {4} are filled per direction below, and the
            // bracketed placeholders are expanded by later steps.
            var innerQuery = SqlTemplates.GetTopInnerTopXxSelect(@"
            SELECT 
                Groups.IPAddressGroupID AS GroupID,
				{0} AS InterfaceID,
				{1} AS TotalBytesIngress,
                {2} AS TotalBytesEgress,
                {3} AS TotalPacketsIngress,
                {4} AS TotalPacketsEgress,
                [DTDIRECTIONCOLUMNS]
				'+@TableName+'.*
			FROM 
				 ' + @TableName + @WithNoLock + '
            [DTNATIVEJOIN]
", rx, tx);
            
            //Add FilterCriteria
            IPAddressGroupFilter ipAddressGroupFilter = null;
            // Only the first IPAddressGroupFilter is used, and its IsExclusive flag decides
            // whether the EXISTS checks are negated. Without a filter, ApplyNativeJoin alone
            // supplies the WHERE that holds [FLOWFILTERS].
            if(filters.Contains(typeof(IPAddressGroupFilter)))
            {
                ipAddressGroupFilter = filters.OfType<IPAddressGroupFilter>().First();
                var nativeFilterIsExclusive = ipAddressGroupFilter.IsExclusive;
                innerQuery = ApplyNativeFilter(innerQuery, nativeFilterIsExclusive);
            }

            // Runs after ApplyNativeFilter so that filter text appended after [DTNATIVESOURCEJOIN]
            // and [DTNATIVEDESTJOIN] lands behind the expanded JOIN ... WHERE clause.
            innerQuery = ApplyNativeJoin(innerQuery, ipAddressGroupFilter);

            #endregion

            #region TopKeysQuery
            string topKeysQuery = string.Empty;

            string template;

            // Ingress reads the receiving interface and puts each row's bytes and packets in the
            // ingress columns, with zero egress. For example, a 1500-byte row yields
            // TotalBytesIngress 1500 and TotalBytesEgress 0.
            if (filters.Ingress)
            {
                template = string.Format(innerQuery, "InterfaceIDRx", "TotalBytes", "0", "TotalPackets", "0");

                topKeysQuery = string.Format(@"
    SELECT
        TopXXTable.GroupID AS GroupID,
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
    WHERE
        (1=1) [JOINFILTERS]
    GROUP BY GroupID [DTTOPXXINTERFACENODEGROUP]
", template, "{0}");
            }

            // Egress mirrors ingress, using InterfaceIDTx and the egress columns. When both
            // directions are requested, the two grouped selects are joined by UNION ALL, so a
            // group's later totals add both sides.
            if (filters.Egress)
            {

                if (filters.Ingress) { topKeysQuery += Environment.NewLine + "UNION ALL" + Environment.NewLine; }

                template = string.Format(innerQuery, "InterfaceIDTx", "0", "TotalBytes", "0", "TotalPackets");

                topKeysQuery += string.Format(@"
    SELECT
        TopXXTable.GroupID AS GroupID,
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
    WHERE
        (1=1) [JOINFILTERS]
    GROUP BY GroupID [DTTOPXXINTERFACENODEGROUP]
", template);
            }

            #endregion

            //query all dump tables and insert records to #TopGroupIDspre
            var selectTopIds = string.IsNullOrEmpty(topKey)
                                   ? string.Empty
                                   : string.Format("(GroupID = {0})", topKey);

            #region Dump Command

            // A selected topKey becomes, for example, "(GroupID = 42)" and is given to
            // GetTopQueryOuterSelect with the outer template. The returned text is then formatted
            // with topKeysQuery as its {0}. The result is a T-SQL statement that appends to @cmd,
            // so it only works inside the cursor loop below.
            var dumpCmd = string.Format(SqlTemplates.GetTopQueryOuterSelect(@"
SET @cmd = @cmd + '
    SELECT
        GroupID,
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
    GROUP BY GroupID [DTINTERFACENODEGROUP]
';", selectTopIds), topKeysQuery);
            #endregion

            // #TopGroupIDspre collects the grouped rows from every view, and #GroupIDs then holds
            // the ranked top groups. Both are dropped at the end of the batch.
            sb.Append(@"
--Temp tables creation
-- Aggregate table
CREATE TABLE #TopGroupIDspre
(
    GroupID int NOT NULL,
    InterfaceID int NULL,
    NodeID int NULL,
    TotalBytes bigint NOT NULL,
    TotalBytesIngress bigint NOT NULL,
    TotalBytesEgress bigint NOT NULL,
    TotalPacketsIngress bigint NOT NULL,
    TotalPacketsEgress bigint NOT NULL
)

-- Count table
CREATE TABLE #GroupIDs
(
    GroupID int,
    KeyRank bigint NOT NULL,
    TotalBytesIngress bigint NOT NULL,
    TotalBytesEgress bigint NOT NULL,
    TotalPacketsIngress bigint NOT NULL,
    TotalPacketsEgress bigint NOT NULL
)
");

            // The stored procedure returns a cursor of view names for the time range, nodes and
            // interfaces. For each view, NOLOCK is applied only to the three NetFlowSummary
            // tables, and @cmd is built as INSERT INTO plus the dump select and then executed.
            // Rows from all views therefore accumulate in the aggregate table.
            sb.Append(@"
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
            
            // These replacements must follow the Append above, since the placeholders exist only
            // in that text. dumpCmd still carries its own bracketed placeholders, which are left
            // for the finalizer.
            sb.Replace("[DTDUMPINGTABLE]", "#TopGroupIDspre");
            sb.Replace("[DTDUMPINGCOMMAND]", dumpCmd);

            // Ranks groups by bytes summed across all views and keeps the top [DTCOUNT]. KeyRank
            // is that byte total and drives the final ordering.
            sb.AppendFormat(@"
INSERT INTO #GroupIDs
SELECT TOP [DTCOUNT] GroupID, SUM(TotalBytes) AS KeyRank,
    SUM(TotalBytesIngress) AS TotalBytesIngress, 
    SUM(TotalBytesEgress) AS TotalBytesEgress, 
    SUM(TotalPacketsIngress) AS TotalPacketsIngress, 
    SUM(TotalPacketsEgress) AS TotalPacketsEgress
FROM #TopGroupIDspre
GROUP BY GroupID [DTROLLUP]
ORDER BY SUM(TotalBytes) DESC
");

            // The optional first block returns the #GroupIDs row whose GroupID is NULL, which has
            // the shape of a ROLLUP grand total, as an overall row. The main block re-aggregates
            // per group, node and interface for the top groups only and adds names from
            // NetFlowIPGroups. Its HAVING drops rows that lack a group id or name, and rows sort
            // by group rank, then node, then interface.
            sb.Append(@"
-- Select From Aggregate and Join

[DTABSOLUTEUNION]
SELECT
    NULL as GroupID,
    NULL AS GroupName,
    NULL AS NodeID,
	NULL AS InterfaceID,    
    KeysTable.KeyRank  AS TotalBytes,
    0 AS TotalPackets,
    KeysTable.TotalBytesIngress AS TotalBytesIngress, 
    KeysTable.TotalBytesEgress AS TotalBytesEgress, 
    KeysTable.TotalPacketsIngress AS TotalPacketsIngress, 
    KeysTable.TotalPacketsEgress AS TotalPacketsEgress,
	KeysTable.KeyRank AS KeyRankForOrder
FROM #GroupIDs KeysTable
WHERE GroupID IS NULL

UNION ALL
[DTABSOLUTEUNIONEND]

SELECT 
    FlowStats.GroupID, 
    IpGroups.Name AS GroupName,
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
    #TopGroupIDspre AS FlowStats
    INNER JOIN #GroupIDs AS KeysTable ON FlowStats.GroupID = KeysTable.GroupID
    INNER JOIN NetFlowIPGroups IpGroups ON FlowStats.GroupID = IpGroups.IPGroupID
GROUP BY
    KeysTable.KeyRank,
    FlowStats.GroupID,
    IpGroups.Name,
    NodeID,
    InterfaceID
    [DTWITHROLLUP]
HAVING
(
FlowStats.GroupID IS NOT NULL
AND IpGroups.Name IS NOT NULL
)
ORDER BY KeyRankForOrder DESC, NodeID, InterfaceID");
            // Without these drops, running the batch again in the same session would fail at
            // CREATE TABLE.
            sb.Append(@"
DROP TABLE #TopGroupIDspre
DROP TABLE #GroupIDs");

            // Describes the group filter's alias and type to the finalizer, which also receives
            // topCount, isAbsolute and the normalized topKey.
            var ipGroupFilterInfo = new NativeFilterInfo("Groups", "Groups", typeof(IPAddressGroupFilter));

            return SqlTemplates.FinalizeUnifiedQuery(sb.ToString(), filters, topCount, isAbsolute, topKey, ipGroupFilterInfo);
        }

        private string BuildIPGroupsDetailQuery(IFilterCollection filters, bool tx, bool rx, ArrayList ids, bool includeAbsolute)
        {

            // With includeAbsolute, WITH ROLLUP adds per-time subtotals whose GroupID is NULL. The
            // HAVING keeps those subtotals and the rows for the listed ids, and drops the grand
            // total, whose time is NULL. Without includeAbsolute, the WHERE restricts rows to the
            // ids up front.
            var groupByQuery =
                includeAbsolute ? 
@"
SELECT TopXXTable.GroupID AS GroupID, [DTFIELD] AS StartTime, SUM(TotalBytes) AS TotalBytes
    FROM [DTDATA]
    [DTJOIN]
    WHERE (1=1) [JOINFILTERS]
    GROUP BY [DTFIELDGROUPING], TopXXTable.GroupID WITH ROLLUP
    HAVING [DTFIELD] IS NOT NULL AND (TopXXTable.GroupID IS NULL OR TopXXTable.GroupID IN ({0}))
"
                :
@"
SELECT TopXXTable.GroupID AS GroupID, [DTFIELD] AS StartTime, SUM(TotalBytes) AS TotalBytes
    FROM [DTDATA]
    [DTJOIN]
    WHERE (TopXXTable.GroupID IN ({0})) [JOINFILTERS]
    GROUP BY [DTFIELDGROUPING], TopXXTable.GroupID
";

            // For example, ids [4, 8] give "4,8", so the condition becomes IN (4,8).
            string topFilter = GetTopFilter(ids);

            // Formatting happens before [DTDATA] is replaced, so any braces in the inserted select
            // are never read as format items.
            groupByQuery = String.Format(groupByQuery, topFilter);
            groupByQuery = groupByQuery.Replace("[DTDATA]", SqlTemplates.GetDetailInnerTopXxSelect(rx, tx, true, "Groups.IPAddressGroupID AS GroupID,"));

            //Add FilterCriteria
            IPAddressGroupFilter ipAddressGroupFilter = null;
            // Uses the same filter-then-join order as the top query, for the same reason.
            if (filters.Contains(typeof(IPAddressGroupFilter)))
            {
                ipAddressGroupFilter = filters.OfType<IPAddressGroupFilter>().First();
                var nativeFilterIsExclusive = ipAddressGroupFilter.IsExclusive;
                groupByQuery = ApplyNativeFilter(groupByQuery, nativeFilterIsExclusive);
            }

            groupByQuery = ApplyNativeJoin(groupByQuery, ipAddressGroupFilter);

            var ipGroupFilterInfo = new NativeFilterInfo("Groups", "Groups", typeof(IPAddressGroupFilter));

            // The outer template sums the dumped rows per group and time, ordered by time.
            // "GroupID int" is passed along with it as the type of the group column.
            var finalQuery = SqlTemplates.FinalizeDetailQuery(groupByQuery, @"
-- IP Address Group Detail Report
-- [DTFILTERSID]

[INNERQUERY]

SELECT GroupID, StartTime, SUM(TotalBytes) AS TotalBytes FROM
    [DTDUMPEDTABLE]
AS FlowStats
GROUP BY GroupID, StartTime
ORDER BY StartTime

[DTDETAILDUMPTEARDOWN]
", "GroupID int", filters, ipGroupFilterInfo);
            return finalQuery;
        }

        /// <summary>
        /// Source and destination joins each match one flow endpoint to every enabled group whose
        /// range contains it. If ApplyNativeFilter has already inserted [FLOWFILTERS], the joins
        /// end in WHERE (1=1) so that its AND clauses can follow. Otherwise the joins end in WHERE
        /// [FLOWFILTERS] themselves.
        /// </summary>
        private String ApplyNativeJoin(String query, IPAddressGroupFilter ipAddressGroupFilter)
        {
            bool nativeFilterPresent = query.Contains("[FLOWFILTERS]");
            // With deduplication, the destination join gets no WHERE of its own, because the
            // deduplication text supplies it.
            bool deduplication = query.Contains("[DTNATIVEDEDUPLICATION]");

            // Deduplication example: a flow with both ends in group 5 matches both the source join
            // and the destination join. The LEFT JOIN then finds group 5 on the source side, so
            // the destination row is dropped and the flow counts once.
            if (nativeFilterPresent)
            {
                query = query.Replace("[DTNATIVESOURCEJOIN]",
                          @"		--NATIVE SOURCE JOIN: joining with IP address groups information, without direction(source/destination) information
        INNER JOIN IPAddressGroups AS Groups ON ((Groups.Enabled=1) AND (SourceIPSort BETWEEN Groups.IPRangeStart AND Groups.IPRangeEnd))
        WHERE (1=1)
")
                          .Replace("[DTNATIVEDESTJOIN]",
                          @"		--NATIVE DEST JOIN: joining with IP address groups information, without direction(source/destination) information
        INNER JOIN IPAddressGroups AS Groups ON ((Groups.Enabled=1) AND (DestIPSort BETWEEN Groups.IPRangeStart AND Groups.IPRangeEnd))
" + (deduplication ? String.Empty : "WHERE (1 = 1)")
                          )
                          .Replace("[DTNATIVEDEDUPLICATION]",
                          @"		--NATIVE DEDUPLICATION: filter out flows which were already included by source join
        LEFT JOIN IPAddressGroups AS Groups2 ON ((Groups2.Enabled=1) AND (SourceIPSort BETWEEN Groups2.IPRangeStart AND Groups2.IPRangeEnd) AND (Groups2.IPAddressGroupID = Groups.IPAddressGroupID)[NATIVEFILTERDEDUPLICATION])
        WHERE (Groups2.IPAddressGroupID IS NULL)");
            }
            else
            {
                query = query.Replace("[DTNATIVESOURCEJOIN]",
                         @"		--NATIVE SOURCE JOIN: joining with IP address groups information, without direction(source/destination) information
        INNER JOIN IPAddressGroups AS Groups ON ((Groups.Enabled=1) AND (SourceIPSort BETWEEN Groups.IPRangeStart AND Groups.IPRangeEnd))

        WHERE [FLOWFILTERS]
")
                   .Replace("[DTNATIVEDESTJOIN]",
                          @"		--NATIVE DEST JOIN: joining with IP address groups information, without direction(source/destination) information
        INNER JOIN IPAddressGroups AS Groups ON ((Groups.Enabled=1) AND (DestIPSort BETWEEN Groups.IPRangeStart AND Groups.IPRangeEnd))

" + (deduplication ? String.Empty : "WHERE [FLOWFILTERS]")
                   )
                   .Replace("[DTNATIVEDEDUPLICATION]",
                          @"		--NATIVE DEDUPLICATION: filter out flows which were already included by source join
        LEFT JOIN IPAddressGroups AS Groups2 ON ((Groups2.Enabled=1) AND (SourceIPSort BETWEEN Groups2.IPRangeStart AND Groups2.IPRangeEnd) AND (Groups2.IPAddressGroupID = Groups.IPAddressGroupID)[NATIVEFILTERDEDUPLICATION])
        
        WHERE (Groups2.IPAddressGroupID IS NULL) AND [FLOWFILTERS]");
            }

            // Runs last because [NATIVEFILTERDEDUPLICATION] appears only after the deduplication
            // text has been inserted.
            query = ApplyNativeFilterDeduplication(query, ipAddressGroupFilter);

            return query;
        }

        /// <summary>
        /// Narrows the deduplication match to the filtered groups. For example, an exclusive filter
        /// on groups 2 and 9 gives " AND (Groups2.IPAddressGroupID NOT IN (2,9))". Without a filter
        /// the placeholder is simply removed, so a match on any group deduplicates.
        /// </summary>
        private string ApplyNativeFilterDeduplication(string query, IPAddressGroupFilter ipAddressGroupFilter)
        {
            if (query.Contains("[NATIVEFILTERDEDUPLICATION]"))
            {
                string nativeDuplicatesFtering = String.Empty;
                if (ipAddressGroupFilter != null)
                {
                    var exclustion = ipAddressGroupFilter.IsExclusive ? "NOT " : string.Empty;
                    var topFilter = GetTopFilter(ipAddressGroupFilter.Groups);
                    nativeDuplicatesFtering = string.Format(" AND (Groups2.IPAddressGroupID {0}IN ({1}))", exclustion, topFilter);
                }
                query = query.Replace("[NATIVEFILTERDEDUPLICATION]", nativeDuplicatesFtering);
            }
            return query;
        }

        /// <summary>
        /// Appends, after each join placeholder, a check that the flow's opposite endpoint lies in
        /// an enabled group matching [DTNATIVEFILTER], or does not if the filter is exclusive.
        /// Source-side rows test DestIPSort and destination-side rows test SourceIPSort. The
        /// placeholder is kept in front so ApplyNativeJoin can still expand it.
        /// </summary>
        private String ApplyNativeFilter(String query, bool isExclusive)
        {
            var exclustion = isExclusive ? "NOT " : string.Empty;

            // With deduplication, the destination-side check goes after [DTNATIVEDEDUPLICATION],
            // because that text carries the destination WHERE.
            if (query.Contains("[DTNATIVEDEDUPLICATION]"))
            {
                query = query.Replace("[DTNATIVESOURCEJOIN]",
                    string.Format("[DTNATIVESOURCEJOIN]\r\n                --NATIVE WHERE SOURCE FILTER\r\n                AND (({0}EXISTS (SELECT * FROM IPAddressGroups WHERE (Enabled=1) AND (DestIPSort BETWEEN IPRangeStart AND IPRangeEnd) AND [DTNATIVEFILTER]) AND [FLOWFILTERS]", exclustion));

                query = query.Replace("[DTNATIVEDEDUPLICATION]",
                    string.Format("[DTNATIVEDEDUPLICATION] AND (({0}EXISTS (SELECT * FROM IPAddressGroups WHERE (Enabled=1) AND (SourceIPSort BETWEEN IPRangeStart AND IPRangeEnd) AND [DTNATIVEFILTER]) AND [FLOWFILTERS]", exclustion));
            }
            else
            {
                query = query.Replace("[DTNATIVESOURCEJOIN]",
                    string.Format("[DTNATIVESOURCEJOIN]\r\n                --NATIVE WHERE SOURCE FILTER\r\n                AND (({0}EXISTS (SELECT * FROM IPAddressGroups WHERE (Enabled=1) AND (DestIPSort BETWEEN IPRangeStart AND IPRangeEnd) AND [DTNATIVEFILTER]) AND [FLOWFILTERS]", exclustion));

                query = query.Replace("[DTNATIVEDESTJOIN]",
                    string.Format("[DTNATIVEDESTJOIN]\r\n                --NATIVE WHERE DESTINATION FILTER\r\n                AND (({0}EXISTS (SELECT * FROM IPAddressGroups WHERE (Enabled=1) AND (SourceIPSort BETWEEN IPRangeStart AND IPRangeEnd) AND [DTNATIVEFILTER]) AND [FLOWFILTERS]", exclustion));
            }

            return query;
        }

        /// <summary>
        /// Entry point for detail reports, forwarding to BuildIPGroupsDetailQuery.
        /// </summary>
        protected override string BuildDetailQuery(IFilterCollection filters, bool includeAbsolute, bool tx, bool rx, ArrayList ids, Dictionary<string, string> customArguments)
        {
            return this.BuildIPGroupsDetailQuery(filters, tx, rx, ids, includeAbsolute);
        }

        /// <summary>
        /// Entry point for top reports, where count becomes topCount.
        /// </summary>
        protected override string BuildTopQuery(IFilterCollection filters, int count, bool tx, bool rx, Dictionary<string, string> customArguments, bool isAbsolute, string topKey)
        {
            return this.BuildUnifiedQuery(filters, count, tx, rx, isAbsolute, topKey);
        }

        /// <summary>
        /// Joins the ids with commas using each one's ToString, and an empty list yields an empty
        /// string. For example, [3, 7] gives "3,7".
        /// </summary>
        private string GetTopFilter(IList ids)
        {
            var topFilter = new StringBuilder();
            if (ids.Count > 0)
            {
                foreach (var id in ids)
                {
                    topFilter.AppendFormat("{0},", id.ToString());
                }
                return topFilter.ToString().TrimEnd(new[] { ',' });
            }
            return string.Empty;
        }
    }
}
