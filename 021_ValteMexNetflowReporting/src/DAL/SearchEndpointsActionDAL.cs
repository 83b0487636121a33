/*
 * Builds and runs one T-SQL batch that looks for endpoints matching a search text in the flows.
 * GetSearchEndpointsDetails passes the batch from BuildSearchEndpointsQuery and the @Pattern
 * parameter from GetPatternParameter to SqlReportingHelper.GetData. The batch walks the views that
 * dbo.swsp_NetFlowGetParametersForDALs returns for the period. On each view it inserts the
 * matching source and destination addresses, with their NetFlow source, into #SearchResults. It
 * then names them by host name or address. AppendLimitations wraps the batch, and the
 * #NetflowSources table it creates is needed by the inner join of every view read.
 */
namespace ValteMex.Netflow.Reporting.DAL
{
    using ValteMex.Netflow.Reporting.Common.Filters;
    using ValteMex.Netflow.Reporting.Filters;
    using ValteMex.Netflow.Reporting.Filters.SQL;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Finds endpoints (by address, host name, domain, country or IP address group) that sent or
    /// received flows on the NetFlow sources in the time period.
    /// </summary>
    internal class SearchEndpointsActionDAL
    {
        #region Implementation

        /// <summary>
        /// Each record has ItemID, ItemName, NodeCaption, InterfaceCaption, NodeID and InterfaceID.
        /// searchStr must not be null, since GetPatternParameter calls Replace on it.
        /// </summary>
        public IEnumerable<IDataRecord> GetSearchEndpointsDetails(string field, string searchStr, int maxSearchResults, ITimePeriodFilter timePeriodFilter, bool useDnsNames)
        {
            return SqlReportingHelper.GetData(BuildSearchEndpointsQuery(field, maxSearchResults, timePeriodFilter, useDnsNames), GetPatternParameter(searchStr));
        }

        public bool IsSearchQueryValid(string field, string searchStr, out string errorMessage)
        {
            errorMessage = string.Empty;
            return true;
        }
        #endregion

        #region Implementation details

        /// <summary>
        /// The search text as the @Pattern of the query; "*" is the wildcard.
        /// </summary>
        internal static SqlParameter GetPatternParameter(string searchStr)
        {
            // For example "10.1.*" becomes "10.1.%". A % or _ typed by the user stays a LIKE
            // wildcard. The size 4000 matches the nvarchar(4000) that sp_executesql declares for
            // @Pattern.
            return new SqlParameter("@Pattern", SqlDbType.NVarChar, 4000) { Value = searchStr.Replace("*", "%") };
        }

        /// <summary>
        /// The condition an endpoint column ({0}) of a flow must meet, against @Pattern. Host names
        /// and domains are searched only when DNS names may be searched.
        /// </summary>
        private static string GetEndpointCondition(string field, bool useDnsNames)
        {
            // Only these five field names are accepted; any other throws. For Hostname and Domain,
            // the field value itself becomes the column name in FlowCorrelationPostDNS.
            switch (field)
            {
                case "IPAddress":
                    return "dbo.ConvertFromIPSort({0}) LIKE @Pattern";
                case "Hostname":
                case "Domain":
                    // Without DNS names, (1=0) keeps the WHERE clause valid but matches no flow.
                    return useDnsNames
                        ? "{0} IN (SELECT IPAddressSort FROM FlowCorrelationPostDNS WHERE " + field + " LIKE @Pattern)"
                        : "(1=0)";
                case "Country":
                    // An address matches when its sort value lies in a country's Low..High range
                    // and either the country name or its code is like the pattern.
                    return "EXISTS (SELECT * FROM IP2Country c WHERE ({0} BETWEEN c.Low AND c.High) AND (c.Country LIKE @Pattern OR c.CountryCode LIKE @Pattern))";
                case "IPAddressGroupName":
                    return "EXISTS (SELECT * FROM IPAddressGroups g WHERE (g.Enabled=1) AND ({0} BETWEEN g.IPRangeStart AND g.IPRangeEnd) AND g.IPAddressGroupName LIKE @Pattern)";
                default:
                    throw new InvalidOperationException("Unknown searchBy condition " + field);
            }
        }

        /// <summary>
        /// Each view is read by dynamic SQL, which gets @Pattern through sp_executesql.
        /// </summary>
        internal string BuildSearchEndpointsQuery(string field, int maxSearchResults, ITimePeriodFilter timePeriodFilter, bool useDnsNames)
        {
            string condition = GetEndpointCondition(field, useDnsNames);
            // The period condition is put inside the quoted @cmd literal, so its quotes are
            // doubled; the endpoint conditions hold no quotes.
            string periodWhere = FilterSqlBuilder.GetSqlWhere(timePeriodFilter).Replace("'", "''");

            // TOP {0} limits each view's read, and the final select trims again. For example, a
            // maximum of 50 over three views can put up to 150 rows into #SearchResults, and 50 of
            // them are returned. UNION drops rows that both sides produce alike. A flow is kept
            // when either its receive or its transmit interface is in #NetflowSources.
            string dataDumpingCommand = string.Format(@"
SET @cmd = @cmd + '
SELECT DISTINCT TOP {0} E.IPSort, ns.InterfaceID, ns.NodeID
FROM
(
    SELECT SourceIPSort AS IPSort, InterfaceIDRx, InterfaceIDTx FROM ' + @TableName + @WithNoLock + '
    WHERE {1} AND {2}
    UNION
    SELECT DestIPSort AS IPSort, InterfaceIDRx, InterfaceIDTx FROM ' + @TableName + @WithNoLock + '
    WHERE {1} AND {3}
) E
INNER JOIN #NetflowSources ns ON (ns.InterfaceID = E.InterfaceIDRx) OR (ns.InterfaceID = E.InterfaceIDTx)'
", maxSearchResults, periodWhere, string.Format(condition, "SourceIPSort"), string.Format(condition, "DestIPSort"));

            // @cmd is nvarchar because sp_executesql needs a Unicode statement. The final select
            // shows the DNS host name when one is stored and not empty, else the dotted address.
            // The inner joins to Interfaces and Nodes drop results whose interface or node row is
            // gone.
            string sql = @"-- Search endpoints query
CREATE TABLE #SearchResults
(
    IPSort bigint NOT NULL,
    InterfaceID int NULL,
    NodeID int NULL
)
        [FILTERSTEMPTABLESDECLARATION]

DECLARE @Tables CURSOR;
DECLARE @TableName varchar(100)
DECLARE @NodeID varchar(100)
DECLARE @cmd nvarchar(max)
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

    SET @cmd = 'INSERT INTO #SearchResults';
" + dataDumpingCommand + @"
    EXEC sp_executesql @cmd, N'@Pattern nvarchar(4000)', @Pattern

    FETCH FROM @Tables INTO @TableName, @NodeID;
END
CLOSE @Tables
DEALLOCATE @Tables

    [FILTERSTEMPTABLESDROP]
" + string.Format(@"
SELECT DISTINCT TOP {0}
        sr.IPSort AS ItemID,
        COALESCE(NULLIF(dns.Hostname, ''), dbo.ConvertFromIPSort(sr.IPSort)) AS ItemName,
        n.Caption NodeCaption, i.Caption InterfaceCaption,
        n.NodeID, i.InterfaceID
FROM #SearchResults sr
    LEFT JOIN FlowCorrelationPostDNS dns ON dns.IPAddressSort = sr.IPSort
    JOIN Interfaces i ON i.InterfaceID = sr.InterfaceID
    JOIN Nodes n ON n.NodeID = sr.NodeID
ORDER BY ItemName, NodeCaption, InterfaceCaption

DROP TABLE #SearchResults
", maxSearchResults);

            // A collection holding only the time period filter supplies the period tokens and the
            // filter temp tables of the batch.
            var timeFilters = new UniversalFilterCollection(new List<INetflowFilter>() { timePeriodFilter }, FiltersNameProvider.Instance, FiltersParser.Instance);
            // FinalizeDataDumpingQuery fills the [FILTERS...] and [DT...] tokens. Passing null to
            // AppendLimitations uses the shared LimitationsFilterBuilder.
            return SqlTemplates.AppendLimitations(SqlTemplates.FinalizeDataDumpingQuery(sql, timeFilters, null), null);
        }
        #endregion
    }
}
