using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.Filters;
using ValteMex.Netflow.Reporting.Filters.SQL;

namespace ValteMex.Netflow.Reporting
{
    /// <summary>
    /// Fills the [PLACEHOLDER] tokens of the reporting DALs' T-SQL. The flow tables are read by a
    /// cursor over the views that dbo.swsp_NetFlowGetParametersForDALs returns for the period and
    /// sources; each view is read by dynamic SQL (@cmd), so every text put into that string has its
    /// quotes doubled. Top results are broken down by interface and node when a top key is given.
    /// </summary>
    internal static class SqlTemplates
    {
        /// <summary>
        /// Internal and mutable so another implementation can be assigned in place of the default.
        /// </summary>
        internal static ILimitationsFilterBuilder LimitationsFilterBuilder = new LimitationsFilterBuilder();

        private static readonly IWhereClauseBuilder _whereClauseBuilder = new WhereClauseBuilder();

        private const string DetailDumpTable = "#DetailDump";

        private const string SourceSideColumns = "SourceIPSort AS IPSort, SourceAS AS AsId,";
        private const string DestSideColumns = "DestIPSort AS IPSort, DestAS AS AsId,";

        /// <summary>
        /// Fills the top-key condition of an outer Top select; the {0} of the template is left for
        /// the caller.
        /// </summary>
        public static string GetTopQueryOuterSelect(string template, string topKeyWhere, string keyword = "WHERE")
        {
            return template.Replace("[DTTOPKEYWHERE]",
                string.IsNullOrEmpty(topKeyWhere) ? string.Empty : keyword + " " + topKeyWhere);
        }

        /// <summary>
        /// The per-view select of a Top query, once for the source side of the flows (tx) and once
        /// for the destination side (rx). The destination side of a two-sided query skips flows
        /// whose both sides are the same entity ([DTNATIVEDEDUPLICATION]), so they count once.
        /// Neither side chosen reads both, as with no direction chosen.
        /// </summary>
        public static string GetTopInnerTopXxSelect(string template, bool rx, bool tx)
        {
            if (!rx && !tx)
            {
                rx = tx = true;
            }
            var branches = new List<string>();
            if (tx)
            {
                branches.Add(template.Replace("[DTDIRECTIONCOLUMNS]", SourceSideColumns)
                                     .Replace("[DTNATIVEJOIN]", "[DTNATIVESOURCEJOIN]"));
            }
            if (rx)
            {
                branches.Add(template.Replace("[DTDIRECTIONCOLUMNS]", DestSideColumns)
                                     .Replace("[DTNATIVEJOIN]", "[DTNATIVEDESTJOIN]" + (tx ? Environment.NewLine + "[DTNATIVEDEDUPLICATION]" : string.Empty)));
            }
            return string.Join(Environment.NewLine + "            UNION ALL" + Environment.NewLine, branches);
        }

        /// <summary>
        /// The flows of the current view as a derived table for the [DTDATA] of a Detail query.
        /// </summary>
        public static string GetDetailInnerTopXxSelect()
        {
            return @"
    (SELECT * FROM ' + @TableName + @WithNoLock + ' WHERE [FLOWFILTERS]) AS FlowData";
        }

        public static string GetDetailInnerTopXxSelect(bool rx, bool tx)
        {
            return GetDetailInnerTopXxSelect(rx, tx, false, string.Empty);
        }

        /// <summary>
        /// As <see cref="GetTopInnerTopXxSelect"/>, per side of the flows; with a native join the
        /// caller fills the [DTNATIVE...] tokens and the extra columns come from the joined table.
        /// </summary>
        public static string GetDetailInnerTopXxSelect(bool rx, bool tx, bool nativeJoin, string extraColumns)
        {
            string select = @"
        SELECT " + extraColumns + @" [DTDIRECTIONCOLUMNS] ' + @TableName + '.*
        FROM ' + @TableName + @WithNoLock + '
        " + (nativeJoin ? "[DTNATIVEJOIN] AND [FLOWFILTERS]" : "WHERE [FLOWFILTERS]");
            return "(" + GetTopInnerTopXxSelect(select, rx, tx) + ") AS TopXXTable";
        }

        /// <summary>
        /// Completes a Top query read from the preaggregated (TopXX) tables: the sums by the
        /// filters' flow direction, the source and period conditions, the top key.
        /// </summary>
        public static string FinalizeTopAggregatedQuery(string template, IFilterCollection filters, string topKeyFilter)
        {
            return FinalizeTopAggregatedQueryCore(template, filters, AggregationHelper.BuildTopSumClause(filters), topKeyFilter);
        }

        public static string FinalizeTopAggregatedQuery(string template, IFilterCollection filters, bool rx, bool tx, string topKeyFilter)
        {
            return FinalizeTopAggregatedQueryCore(template, filters, AggregationHelper.BuildTopSumClause(filters, tx, rx), topKeyFilter);
        }

        /// <summary>
        /// Completes a whole Top batch: counts, absolute (grand total) part, filters, joins,
        /// breakdown columns, then the period, sources and filter temp tables.
        /// </summary>
        public static string FinalizeUnifiedQuery(string query, IFilterCollection filters, int topCount, bool isAbsolute, string topKey, NativeFilterInfo nativeFilterInfo = null)
        {
            var sql = new StringBuilder(query)
                .Replace("[DTCOUNT]", topCount.ToString(CultureInfo.InvariantCulture))
                .Replace("[DTTOPDUMP]", "100 PERCENT")
                .Replace("[DTROLLUP]", isAbsolute ? "WITH ROLLUP" : string.Empty)
                .Replace("[DTWITHROLLUP]", string.Empty)
                .Replace("[DTABSOLUTEUNIONEND]", isAbsolute ? string.Empty : "*/")
                .Replace("[DTABSOLUTEUNION]", isAbsolute ? string.Empty : "/*")
                .Replace("[DTTOPXXINTERFACENODESELECT]", string.IsNullOrEmpty(topKey) ? "NULL AS InterfaceID, NULL AS NodeID," : "InterfaceID, NodeID,")
                .Replace("[DTTOPXXINTERFACENODEGROUP]", string.IsNullOrEmpty(topKey) ? string.Empty : ", InterfaceID, NodeID")
                .Replace("[DTINTERFACENODESELECT]", "InterfaceID, NodeID,")
                .Replace("[DTINTERFACENODEGROUP]", ", InterfaceID, NodeID");
            ReplaceFlowTokens(sql, filters, nativeFilterInfo);
            return FinalizeDataDumpingQuery(sql.ToString(), filters, nativeFilterInfo);
        }

        /// <summary>
        /// Completes a Detail batch: the inner query runs on every view and dumps its rows
        /// (keyColumns, StartTime, TotalBytes) into a temp table that the outer query reads.
        /// </summary>
        public static string FinalizeDetailQuery(string innerQuery, string outerQuery, string keyColumns, IFilterCollection filters, NativeFilterInfo nativeFilterInfo = null)
        {
            var inner = new StringBuilder(innerQuery);
            ReplaceFlowTokens(inner, filters, nativeFilterInfo);
            string dump = string.Format(@"
CREATE TABLE {0} ({1}, StartTime datetime, TotalBytes bigint)
        [FILTERSTEMPTABLESDECLARATION]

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

    SET @cmd = 'INSERT INTO {0} {2}'

    EXEC (@cmd)

    FETCH FROM @Tables INTO @TableName, @NodeID;
END
CLOSE @Tables
DEALLOCATE @Tables

    [FILTERSTEMPTABLESDROP]
", DetailDumpTable, keyColumns, inner);

            string query = outerQuery
                .Replace("[INNERQUERY]", dump)
                .Replace("[DTDUMPEDTABLE]", DetailDumpTable)
                .Replace("[DTDETAILDUMPTEARDOWN]", "DROP TABLE " + DetailDumpTable);
            return FinalizeDataDumpingQuery(query, filters, nativeFilterInfo);
        }

        /// <summary>
        /// Fills the time buckets, joins and filters of a Detail query that runs as it stands
        /// (inDynamicSql false) or inside @cmd (true), on the flow views or, when aggregated, on a
        /// TopXX table joined to Interfaces as i.
        /// </summary>
        public static string FinalizeDetailQueryCore(string query, IFilterCollection filters, bool inDynamicSql, bool aggregated)
        {
            var sql = new StringBuilder(query);
            if (aggregated)
            {
                ReplaceTimeBuckets(sql, filters, "TopXXTable.StartTime");
                sql.Replace("[DTJOIN]", Escape(BuildJoins(filters, null), inDynamicSql))
                   .Replace("[DTFILTERS]", Escape(BuildAggregatedFilters(filters), inDynamicSql));
            }
            else
            {
                ReplaceFlowTokens(sql, filters, null);
            }
            sql.Replace("[DTFILTERSID]", FilterIdForComment(filters));
            return sql.ToString();
        }

        /// <summary>
        /// Fills the period and sources handed to the view procedure, the filters' temp tables and
        /// the filter ID comment.
        /// </summary>
        public static string FinalizeDataDumpingQuery(string query, IFilterCollection filters, NativeFilterInfo nativeFilterInfo)
        {
            var declarations = new StringBuilder();
            var drops = new StringBuilder();
            foreach (INetflowFilter filter in SqlFilters(filters))
            {
                declarations.Append(FilterSqlBuilder.GetSqlTempTableDeclaration(filter, nativeFilterInfo));
                drops.Append(FilterSqlBuilder.GetSqlTempTableDrop(filter, nativeFilterInfo));
            }

            INetflowSourceFilter source = filters.NetflowSource;
            var interfaceFilter = source as InterfaceFilter;
            return new StringBuilder(query)
                .Replace("[FILTERSTEMPTABLESDECLARATION]", declarations.ToString())
                .Replace("[FILTERSTEMPTABLESDROP]", drops.ToString())
                .Replace("[DTSTARTTIME]", filters.PeriodFilter.StartTime.ToString("s", CultureInfo.InvariantCulture))
                .Replace("[DTENDTIME]", filters.PeriodFilter.EndTime.ToString("s", CultureInfo.InvariantCulture))
                .Replace("[DTNODES]", source == null ? string.Empty : source.NodeID.ToString(CultureInfo.InvariantCulture))
                .Replace("[DTINTERFACES]", interfaceFilter == null ? string.Empty : interfaceFilter.InterfaceID.ToString(CultureInfo.InvariantCulture))
                .Replace("[DTFILTERSID]", FilterIdForComment(filters))
                .ToString();
        }

        /// <summary>
        /// Puts the account limitations around the batch: #NetflowSources holds the NetFlow
        /// interfaces (and their nodes) the current account may see.
        /// </summary>
        public static string AppendLimitations(string query, ILimitationsFilterBuilder limitationsFilterBuilder)
        {
            string limitations = (limitationsFilterBuilder ?? LimitationsFilterBuilder).GetLimitationsFilter();
            return string.Format(@"
CREATE TABLE #NetflowSources (InterfaceID int NOT NULL PRIMARY KEY, NodeID int NOT NULL)
INSERT INTO #NetflowSources (InterfaceID, NodeID)
SELECT Interfaces.InterfaceID, Nodes.NodeID
FROM NetFlowSources
    JOIN Interfaces ON Interfaces.InterfaceID = NetFlowSources.InterfaceID
    JOIN Nodes ON Nodes.NodeID = Interfaces.NodeID
WHERE (1=1) {0}

{1}

DROP TABLE #NetflowSources
", limitations, query);
        }

        private static string FinalizeTopAggregatedQueryCore(string template, IFilterCollection filters, string sumClause, string topKeyFilter)
        {
            return new StringBuilder(template)
                .Replace("[DTAGGREGATIONSELECT]", sumClause)
                .Replace("[DTINTERFACENODESELECT]", "TopXXTable.InterfaceID, i.NodeID,")
                .Replace("[DTINTERFACENODEGROUP]", ", TopXXTable.InterfaceID, i.NodeID")
                .Replace("[DTTOPKEYWHERE]", string.IsNullOrEmpty(topKeyFilter) ? string.Empty : " AND (" + topKeyFilter + ")")
                .Replace("[DTFILTERS]", " AND " + Escape(BuildAggregatedFilters(filters), true))
                .ToString();
        }

        /// <summary>
        /// The tokens of the per-view flow SQL, which always stands inside @cmd. The native filter
        /// names the tables that the DAL joins to the flows, so it goes into [DTNATIVEFILTER] where
        /// the template holds one, else among the flow filters.
        /// </summary>
        private static void ReplaceFlowTokens(StringBuilder sql, IFilterCollection filters, NativeFilterInfo nativeFilterInfo)
        {
            WhichFilterApply flowScope = sql.ToString().Contains("[DTNATIVEFILTER]") ? WhichFilterApply.Flow : WhichFilterApply.Flow | WhichFilterApply.Native;
            string transmitted = string.Empty, received = string.Empty;
            if (filters.ViewDefinitionFilter != null && _whereClauseBuilder.CanProvideBidirectionalFiltering(filters))
            {
                transmitted = " AND " + _whereClauseBuilder.GetTransmittedFilterSQL(filters);
                received = " AND " + _whereClauseBuilder.GetReceivedFilterSQL(filters);
            }

            ReplaceTimeBuckets(sql, filters, "StartTime");
            sql.Replace("[DTNATIVEFILTER]", Escape(_whereClauseBuilder.BuildWhereClause(filters, nativeFilterInfo, WhichFilterApply.Native), true))
               .Replace("[FLOWFILTERS]", Escape(_whereClauseBuilder.BuildWhereClause(filters, nativeFilterInfo, flowScope), true))
               .Replace("[JOINFILTERS]", Escape(_whereClauseBuilder.BuildWhereClause(filters, nativeFilterInfo, WhichFilterApply.Join), true))
               .Replace("[DTJOIN]", Escape(BuildJoins(filters, nativeFilterInfo), true))
               .Replace("[DTFILTER_SRC]", Escape(transmitted, true))
               .Replace("[DTFILTER_DST]", Escape(received, true))
               .Replace("[DTDIRECTIONCOLUMNS]", string.Empty);
        }

        /// <summary>
        /// Each sample is labelled by the end of its interval of SampleMinutes (see
        /// TimePeriodDbFilter, whose window starts one sample early).
        /// </summary>
        private static void ReplaceTimeBuckets(StringBuilder sql, IFilterCollection filters, string timeColumn)
        {
            int minutes = filters.PeriodFilterDb().SampleMinutes;
            string bucket = string.Format(CultureInfo.InvariantCulture,
                "DATEADD(minute, (DATEDIFF(minute, 0, {0}) / {1} + 1) * {1}, 0)", timeColumn, minutes);
            sql.Replace("[DTFIELDGROUPING]", bucket).Replace("[DTFIELD]", bucket);
        }

        /// <summary>
        /// The correlation joins of the filters that need one, except the native filter, which the
        /// DAL joins itself.
        /// </summary>
        private static string BuildJoins(IFilterCollection filters, NativeFilterInfo nativeFilterInfo)
        {
            return string.Concat(SqlFilters(filters)
                .Where(f => f.RequiresCorrelationJoin && (nativeFilterInfo == null || f.GetType() != nativeFilterInfo.NativeFilterType))
                .Select(FilterSqlBuilder.GetSqlJoin)
                .Distinct());
        }

        /// <summary>
        /// The period and source conditions of a TopXX table joined to Interfaces as i.
        /// </summary>
        private static string BuildAggregatedFilters(IFilterCollection filters)
        {
            var where = new StringBuilder(string.Format(CultureInfo.InvariantCulture,
                "(TopXXTable.StartTime >= '{0:s}' AND TopXXTable.StartTime < '{1:s}')",
                filters.PeriodFilter.StartTime, filters.PeriodFilter.EndTime));
            if (filters.NetflowSource != null)
                where.AppendFormat(CultureInfo.InvariantCulture, " AND (i.NodeID = {0})", filters.NetflowSource.NodeID);
            var interfaceFilter = filters.NetflowSource as InterfaceFilter;
            if (interfaceFilter != null)
                where.AppendFormat(CultureInfo.InvariantCulture, " AND (TopXXTable.InterfaceID = {0})", interfaceFilter.InterfaceID);
            return where.ToString();
        }

        private static IEnumerable<INetflowFilter> SqlFilters(IFilterCollection filters)
        {
            return filters.Where(f => !(f is FlowDirectionFilter));
        }

        private static string FilterIdForComment(IFilterCollection filters)
        {
            return filters.FilterID.Replace("\r", " ").Replace("\n", " ");
        }

        private static string Escape(string sql, bool inDynamicSql)
        {
            return inDynamicSql ? sql.Replace("'", "''") : sql;
        }
    }
}
