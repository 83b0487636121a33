/*
 * Builds and runs SQL Server queries for endpoint (host) traffic reports, and looks up hostnames
 * and addresses for single hosts. Top reports fill a temporary table with per-host byte and packet
 * sums, keep the top N hosts by total bytes, and join names from FlowCorrelationPostDNS. The sums
 * come either from NetFlowTopXXEndpoints or from a cursor loop over the tables the stored
 * procedure returns, depending on AggregationHelper.CanQueryPreaggregatedData. Detail reports
 * return bytes per host per time bucket for a given list of IPSort keys. The base class calls the
 * overridden BuildTopQuery and BuildDetailQuery and executes what they return.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Net;
using System.Text;
using ValteMex.Logging;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Orion.NetFlow.Interfaces;

namespace ValteMex.Netflow.Reporting.ReportingDAL
{
    /// <summary>
    /// Endpoint report data layer; the two protected overrides produce query text for
    /// ReportingDALBase, while the two static lookups query single rows directly.
    /// </summary>
    public class HostsDAL : ReportingDALBase
    {
        private static readonly Log _log = new Log();

        /// <summary>
        /// Returns the resolved hostname for an IPSort key, or the dotted address from
        /// Utils.IPFromIPSort when no usable name exists.
        /// </summary>
        public static string GetHostname(string ipSort)
        {
            string hostname;
            try
            {
                hostname = (string)GetSingleParameter(
                    "SELECT Hostname FROM FlowCorrelationPostDNS WHERE IPAddressSort=@ipSort",
                    new SqlParameter("@ipSort", (object)ipSort ?? DBNull.Value));
            }
            catch (Exception ex)
            {
                // Any failure in the lookup, including a failed cast of the scalar to string, is
                // logged as a warning rather than rethrown, so callers always get a displayable
                // value.
                _log.WarnFormat("Failure obtaining hostname for IPSort {0}: {1}", ipSort, ex);
                return Common.Filters.Utils.IPFromIPSort(ipSort);
            }
            // A missing row or an empty stored name gives the same address fallback as a failure.
            if (String.IsNullOrEmpty(hostname))
            {
                hostname = Common.Filters.Utils.IPFromIPSort(ipSort);
            }
            return hostname;
        }

        /// <summary>
        /// Finds an address whose resolved hostname starts with the given text; returns false and
        /// IPAddress.None when nothing matches.
        /// </summary>
        public static bool TryGetIPAddress(string hostname, out IPAddress ipAddr)
        {
            string query =
                "SELECT TOP 1 IPAddress FROM NetFlowResolvedAddress WHERE Hostname LIKE @hostname + '%'";
            // The parameter is joined with '%' in SQL, so a null hostname becomes an empty string
            // and the pattern matches any hostname, returning one arbitrary row.
            object result = GetSingleParameter(query, new SqlParameter("@hostname", hostname ?? string.Empty));
            if (result == null || result == DBNull.Value)
            {
                ipAddr = IPAddress.None;
                return false;
            }
            // IPAddress.Parse throws FormatException if the stored text is not a valid address;
            // that exception is not caught here.
            ipAddr = System.Net.IPAddress.Parse(result.ToString());
            return true;
        }

        /// <summary>
        /// Builds one SQL batch: create #TopIPSortspre and #IPSorts, fill #TopIPSortspre by either
        /// strategy below, index it, insert the [DTCOUNT] hosts with the most bytes into #IPSorts,
        /// select rows joined to hostnames, then drop both tables. Rows come back ordered by each
        /// host's rank, then NodeID and InterfaceID; hostname falls back to the converted address
        /// when FullHostname is null or empty.
        /// </summary>
        private string BuildUnifiedQuery(IFilterCollection filters, int topCount, bool tx, bool rx, bool isAbsolute, string topKey)
        {
            StringBuilder query = new StringBuilder();
            query.Append("-- Top query for Endpoints");
            query.Append(@"
--Temp tables creation
-- Aggregate table
CREATE TABLE #TopIPSortspre
(
	IPSort bigint,
	InterfaceID int NULL,
    NodeID int NULL,
	TotalBytes bigint NOT NULL,
    TotalBytesIngress bigint NOT NULL,
    TotalBytesEgress bigint NOT NULL,
    TotalPacketsIngress bigint NOT NULL,
    TotalPacketsEgress bigint NOT NULL

)
-- Count table
CREATE TABLE #IPSorts
(
	IPSort bigint,
    KeyRank bigint NOT NULL,
    TotalBytesIngress bigint NOT NULL,
    TotalBytesEgress bigint NOT NULL,
    TotalPacketsIngress bigint NOT NULL,
    TotalPacketsEgress bigint NOT NULL
)
");
            // Pre-aggregated branch: one dynamic INSERT reading NetFlowTopXXEndpoints. Its SQL
            // sits inside a quoted string, so the template text must not add unescaped single
            // quotes.
            if (AggregationHelper.CanQueryPreaggregatedData(AggregatedEntity.Endpoints, filters, topCount))
            {
                query.AppendLine("DECLARE @cmd varchar(max)");
                query.Append("SET @cmd = 'INSERT INTO #TopIPSortspre ");
                // An empty or null top key adds no filter; otherwise it becomes IPSort=<value>,
                // for example IPSort=3232235777.
                string topKeyFilter = string.IsNullOrEmpty(topKey) ? "" : string.Format("IPSort={0}", topKey);
                query.Append(SqlTemplates.FinalizeTopAggregatedQuery(
@"
        SELECT
            IPSort,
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
                NetFlowTopXXEndpoints
        ) TopXXTable 
        INNER JOIN Interfaces as i ON i.InterfaceID = TopXXTable.InterfaceID
        [DTJOIN]
        WHERE (1=1) [DTTOPKEYWHERE] [DTFILTERS]
        GROUP BY IPSort [DTINTERFACENODEGROUP]
        HAVING (SUM(TotalBytesIngress + TotalBytesEgress) <> 0)",
                    filters,
                    rx,
                    tx,
                    topKeyFilter
                ));

                // Closes the quoted literal opened by SET @cmd and runs it with EXEC.
                query.Append(@"'
                    EXEC (@cmd)
                ");
            }
            else
            {
                //////////////////////////////////////////////////////////////////////
                // Prepare query
                string reportingQuery = string.Empty;

                //////////////////
                // ingress
                if (filters.Ingress)
                {
                    // Per-flow select for the ingress side. The ' + @TableName + @WithNoLock + '
                    // fragment ends and reopens the string literal, so at run time it takes the
                    // table name from the cursor loop below.
                    string ingressTopXxSelect =
                        SqlTemplates.GetTopInnerTopXxSelect(
@"
            SELECT 
				{0} AS InterfaceID,
				{1} AS TotalBytesIngress,
                {2} AS TotalBytesEgress,
                {3} AS TotalPacketsIngress,
                {4} AS TotalPacketsEgress,
                [DTDIRECTIONCOLUMNS]
				*
			 FROM 
				 ' + @TableName + @WithNoLock + '
             WHERE [FLOWFILTERS]
", rx, tx);

                    // Ingress rows put flow bytes and packets in the ingress columns and zero the
                    // egress ones; for example a 1000-byte, 10-packet flow gives TotalBytesIngress
                    // 1000, TotalBytesEgress 0, TotalPacketsIngress 10, TotalPacketsEgress 0,
                    // keyed by InterfaceIDRx.
                    reportingQuery = String.Format(
@"
        SELECT
			IPSort,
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
       GROUP BY IPSort [DTTOPXXINTERFACENODEGROUP]
",
                        String.Format(ingressTopXxSelect, "InterfaceIDRx", "TotalBytes", "0", "TotalPackets", "0")

                    );
                }

                //////////////////
                // egress
                if (filters.Egress)
                {
                    // When both directions are selected, their grouped results are concatenated
                    // with UNION ALL; if neither flag is set, reportingQuery stays empty.
                    if (filters.Ingress)
                    {
                        reportingQuery += "\r\n        UNION ALL" + Environment.NewLine;
                    }

                    string egressTopXxSelect =
                        SqlTemplates.GetTopInnerTopXxSelect(
@"
            SELECT 
				{0} AS InterfaceID,
				{1} AS TotalBytesIngress,
                {2} AS TotalBytesEgress,
                {3} AS TotalPacketsIngress,
                {4} AS TotalPacketsEgress,
                [DTDIRECTIONCOLUMNS]
				*
			 FROM 
				 ' + @TableName + @WithNoLock + '
             WHERE [FLOWFILTERS]
", rx, tx);

                    // Egress mirrors ingress: InterfaceIDTx becomes the interface, and bytes and
                    // packets go into the egress columns.
                    reportingQuery += String.Format(
@"
        SELECT
			IPSort,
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
       GROUP BY IPSort [DTTOPXXINTERFACENODEGROUP]
",
                        String.Format(egressTopXxSelect, "InterfaceIDTx", "0", "TotalBytes", "0", "TotalPackets")
                    );
                }

                //////////////////////////////////////////////////////////////////////
                // Finish query and execute Dump

                // --- Inner ---
                string innerQuery = reportingQuery;

                // --- Outter ---
                string topKeyFilter = string.IsNullOrEmpty(topKey) ? "" : string.Format("IPSort={0}", topKey);
                // The outer select re-sums the union per IPSort, so a host seen in both directions
                // yields one row per interface and node group with TotalBytes equal to ingress
                // plus egress. Its text is appended to @cmd, after the INSERT prefix set in the
                // loop.
                string outterQuery = String.Format(
SqlTemplates.GetTopQueryOuterSelect(
@"
SET @cmd = @cmd + '
    SELECT
        IPSort,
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
    GROUP BY IPSort [DTINTERFACENODEGROUP]
';", topKeyFilter),
                    innerQuery);

                // Asks swsp_NetFlowGetParametersForDALs for a cursor of (table name, node) pairs
                // for the period, nodes and interfaces. It then builds and runs one INSERT per
                // table, adding WITH (NOLOCK) only for NetFlowSummary1, 2 and 3.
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
                // These two replacements must follow the Append above, because
                // StringBuilder.Replace only affects text already in the builder.
                query.Replace("[DTDUMPINGTABLE]", "#TopIPSortspre");
                query.Replace("[DTDUMPINGCOMMAND]", outterQuery);
            }
            
            //////////////////////////////////////////////////////////////////////
            // Add indexes in between (semi-up in code)
            query.Append(
                @"CREATE CLUSTERED INDEX [IX_#TopIPSortspre] ON #TopIPSortspre (IPSort, NodeID, InterfaceID ASC)");
            //////////////////////////////////////////////////////////////////////
            // Create TopXX
            query.AppendFormat(@"
INSERT INTO #IPSorts
SELECT TOP [DTCOUNT] IPSort, SUM(TotalBytes) AS KeyRank,
    SUM(TotalBytesIngress) AS TotalBytesIngress, 
    SUM(TotalBytesEgress) AS TotalBytesEgress, 
    SUM(TotalPacketsIngress) AS TotalPacketsIngress, 
    SUM(TotalPacketsEgress) AS TotalPacketsEgress
FROM #TopIPSortspre
GROUP BY IPSort [DTROLLUP]
ORDER BY SUM(TotalBytes) DESC");
        


            //////////////////////////////////////////////////////////////////////
            // Join 
            query.Append(
                @"
-- Select From Aggregate and Join

[DTABSOLUTEUNION]
SELECT 
    NULL AS IPSort, 
    NULL AS IPAddress, 
    NULL AS HostName, 
    NULL AS NodeID,
    NULL AS InterfaceID,
    KeysTable.KeyRank  AS TotalBytes,
    0 AS TotalPackets,
    KeysTable.TotalBytesIngress AS TotalBytesIngress, 
    KeysTable.TotalBytesEgress AS TotalBytesEgress, 
    KeysTable.TotalPacketsIngress AS TotalPacketsIngress, 
    KeysTable.TotalPacketsEgress AS TotalPacketsEgress,
    KeysTable.KeyRank AS KeyRankForOrder
FROM
    #IPSorts KeysTable
WHERE
    IPSort IS NULL

UNION ALL
[DTABSOLUTEUNIONEND]

SELECT 
    FlowStats.IPSort, 
    dbo.ConvertFromIPSort(FlowStats.IPSort) AS IPAddress, 
    ISNULL(NULLIF(SourceCorrelation.FullHostname,''), dbo.ConvertFromIPSort(FlowStats.IPSort)) AS HostName, 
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
    #TopIPSortspre AS FlowStats
    INNER JOIN #IPSorts AS KeysTable ON FlowStats.IPSort = KeysTable.IPSort
    LEFT JOIN FlowCorrelationPostDNS AS SourceCorrelation ON FlowStats.IPSort=SourceCorrelation.IPAddressSort
GROUP BY 
    KeysTable.KeyRank, 
    FlowStats.IPSort, 
    ISNULL(NULLIF(SourceCorrelation.FullHostname,''), dbo.ConvertFromIPSort(FlowStats.IPSort)), 
    NodeID,
    InterfaceID
    [DTWITHROLLUP]
HAVING
( 
FlowStats.IPSort IS NOT NULL
AND dbo.ConvertFromIPSort(FlowStats.IPSort) IS NOT NULL
AND ISNULL(NULLIF(SourceCorrelation.FullHostname,''), dbo.ConvertFromIPSort(FlowStats.IPSort)) IS NOT NULL
AND KeysTable.KeyRank IS NOT NULL
)
ORDER BY KeyRankForOrder DESC, NodeID, InterfaceID");

            // The temp tables are dropped at the end of the batch, after the final select. The
            // index, top-N insert and final select appended above all read #TopIPSortspre, so they
            // must stay in that order. When #IPSorts holds a row with NULL IPSort, the optional
            // [DTABSOLUTEUNION] block returns it with its KeyRank as TotalBytes. Its rank is the
            // sum over all hosts, so it sorts ahead of the hosts under KeyRankForOrder DESC.
            query.Append(
                @"
DROP TABLE #TopIPSortspre
DROP TABLE #IPSorts");


            // The text still holds placeholders such as [DTCOUNT], [DTROLLUP] and [DTSTARTTIME]
            // when it is passed on with the count, absolute flag and top key.
            return SqlTemplates.FinalizeUnifiedQuery(query.ToString(), filters, topCount, isAbsolute, topKey);
        }
        /// <summary>
        /// Checks arguments before building the unified top query.
        /// </summary>
        private string BuildTopHostsQuery(int count, IFilterCollection filters, bool tx, bool rx, bool isAbsolute, string topKey)
        {
            // With neither direction selected, neither branch of the unified query would have byte
            // columns to sum.
            if (!rx && !tx)
            {
                throw new ArgumentException("At least one of \"tx\" and \"rx\" must be true.");
            }
            // A non-empty top key is pasted into SQL as IPSort=<value>, so it must parse as a
            // 64-bit integer. " 42" with a leading space passes NumberStyles.Integer and is
            // rewritten as "42"; "abc" throws.
            if (!string.IsNullOrEmpty(topKey))
            {
                long topKeyValue;
                if (!long.TryParse(topKey, NumberStyles.Integer, CultureInfo.InvariantCulture, out topKeyValue))
                {
                    throw new ArgumentException("The top key must be a numeric IPSort value.", "topKey");
                }
                topKey = topKeyValue.ToString(CultureInfo.InvariantCulture);
            }
            return BuildUnifiedQuery(filters, count, tx, rx, isAbsolute, topKey);
        }
        /// <summary>
        /// Builds a per-host, per-time-bucket byte series for the given IPSort keys; absolute adds
        /// rows that total each bucket.
        /// </summary>
        private string BuildHostDetailQuery(IFilterCollection filters, bool tx, bool rx, ArrayList ids, bool absolute, int topCount)
        {
            string returnQuery;
            // Turns the id list into a comma-separated list for IN (...).
            string topFilter = GetTopFilter(ids);

            if (AggregationHelper.CanQueryPreaggregatedData(AggregatedEntity.Endpoints, filters, topCount))
            {
                // In absolute mode, WITH ROLLUP adds rows with NULL IPSort for each time value.
                // The HAVING clause keeps those rows and the listed hosts and drops the grand
                // total, whose time value is NULL. The totals cover every host the filters match,
                // not only the listed ones.
                string innerQuery = absolute ? @"
    SELECT IPSort, [DTFIELD] AS StartTime, SUM([SUMBYTESCLAUSE]) AS TotalBytes
    FROM 
        NetFlowTopXXEndpoints as TopXXTable
	    INNER JOIN Interfaces as i ON i.InterfaceID = TopXXTable.InterfaceID
    [DTJOIN]
    WHERE (1=1) AND [DTFILTERS]
    GROUP BY [DTFIELDGROUPING], IPSort WITH ROLLUP
    HAVING [DTFIELD] IS NOT NULL AND (IPSort IS NULL OR IPSort IN ({0}))
" : @"
    SELECT IPSort, [DTFIELD] AS StartTime, SUM([SUMBYTESCLAUSE]) AS TotalBytes
    FROM
        NetFlowTopXXEndpoints as TopXXTable
	    INNER JOIN Interfaces as i ON i.InterfaceID = TopXXTable.InterfaceID
    [DTJOIN]
    WHERE IPSort IN ({0}) AND [DTFILTERS]
    GROUP BY [DTFIELDGROUPING], IPSort
";
                innerQuery = string.Format(innerQuery, topFilter);
                // The byte expression depends on the selected directions and comes from
                // AggregationHelper.SumBytesClause.
                innerQuery = innerQuery.Replace("[SUMBYTESCLAUSE]", AggregationHelper.SumBytesClause(filters, tx, rx));
                // The pre-aggregated path dumps nothing into a table, so [INNERQUERY] and the
                // teardown are removed. [DTDUMPEDTABLE] becomes a derived table "({0})" that the
                // inner query fills through string.Format.
                string outerQuery = @"
-- Hosts Detail Report
-- [DTFILTERSID]

[INNERQUERY]

SELECT FlowStats.IPSort AS IPSort, StartTime, SUM(TotalBytes) AS TotalBytes FROM 
    [DTDUMPEDTABLE]
AS FlowStats
GROUP BY FlowStats.IPSort, StartTime
ORDER BY StartTime

[DTDETAILDUMPTEARDOWN]
"
                    .Replace("[INNERQUERY]", string.Empty)
                    .Replace("[DTDETAILDUMPTEARDOWN]", string.Empty)
                    .Replace("[DTDUMPEDTABLE]", "({0})")
                    .Replace("[DTFILTERSID]", filters.FilterID);

                innerQuery = innerQuery.Replace("[DTDATA]", SqlTemplates.GetDetailInnerTopXxSelect(rx, tx));
                // The two booleans are passed to FinalizeDetailQueryCore as given; their meaning
                // depends on that helper.
                returnQuery = SqlTemplates.FinalizeDetailQueryCore(
                    string.Format(outerQuery, innerQuery),
                    filters, false, true);
            }
            else {
                // Same two shapes as above, but the data comes from [DTDATA], which is replaced
                // with the per-table select for the chosen directions.
                string innerQuery = absolute ? @"
    SELECT IPSort, [DTFIELD] AS StartTime, SUM(TotalBytes) AS TotalBytes
    FROM 
    [DTDATA]
    [DTJOIN]
    WHERE (1=1) [JOINFILTERS]
    GROUP BY [DTFIELDGROUPING], IPSort WITH ROLLUP
    HAVING [DTFIELD] IS NOT NULL AND (IPSort IS NULL OR IPSort IN ({0}))
" : @"
    SELECT IPSort, [DTFIELD] AS StartTime, SUM(TotalBytes) AS TotalBytes
    FROM 
    [DTDATA]
    [DTJOIN]
    WHERE IPSort IN ({0}) [JOINFILTERS]
    GROUP BY [DTFIELDGROUPING], IPSort
";
                innerQuery = String.Format(innerQuery, topFilter);
                innerQuery = innerQuery.Replace("[DTDATA]", SqlTemplates.GetDetailInnerTopXxSelect(rx, tx));

                // Passes the inner query, the outer report template and the key column definition
                // "IPSort bigint" to FinalizeDetailQuery for the table-dump path.
                returnQuery = SqlTemplates.FinalizeDetailQuery(
                    innerQuery, @"
-- Hosts Detail Report
-- [DTFILTERSID]

[INNERQUERY]

SELECT FlowStats.IPSort AS IPSort, StartTime, SUM(TotalBytes) AS TotalBytes FROM 
    [DTDUMPEDTABLE]
AS FlowStats
GROUP BY FlowStats.IPSort, StartTime
ORDER BY StartTime

[DTDETAILDUMPTEARDOWN]
",
                    "IPSort bigint",
                    filters);
            }
            return returnQuery;
        }

        /// <summary>
        /// Ignores customArguments and delegates to BuildTopHostsQuery.
        /// </summary>
        protected override string BuildTopQuery(
            IFilterCollection filters,
            int count,
            bool tx, bool rx,
            Dictionary<string, string> customArguments,
            bool isAbsolute, string topKey)
        {
            return BuildTopHostsQuery(count, filters, tx, rx, isAbsolute, topKey);
        }

        /// <summary>
        /// Converts each id with Convert.ToInt64 and joins them: {5, "12"} gives "5,12". An id that
        /// cannot be converted throws, and an empty list gives an empty string.
        /// </summary>
        private string GetTopFilter(ArrayList ids)
        {
            if (ids.Count > 0)
            {
                StringBuilder topXXFilter = new StringBuilder();
                foreach (object value in ids)
                {
                    topXXFilter.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
                    topXXFilter.Append(",");
                }
                // TrimEnd removes the trailing comma left by the loop.
                return topXXFilter.ToString().TrimEnd(',');
            }
            return String.Empty;
        }

        protected override string BuildDetailQuery(
            IFilterCollection filters,
            bool includeAbsolute,
            bool tx, bool rx, ArrayList ids,
            Dictionary<string, string> customArguments)
        {
            // The top count from the custom arguments only decides whether pre-aggregated data can
            // be queried.
            int topCount = AggregationHelper.GetTopCountFromCustomArguments(customArguments);

            return BuildHostDetailQuery(filters, tx, rx, ids, includeAbsolute, topCount);
        }
    }
}
