/*
 * Generates the T-SQL batches for the Top Countries report: a top-N ranking query and a
 * per-time-bucket detail query for chosen countries. Both builders fill SQL text templates. If a
 * CountryFilter is present they first call ApplyNativeFilter, then always ApplyNativeJoin, which
 * maps flow IP addresses to country codes through range lookups in IP2Country. The text then goes
 * to the SqlTemplates finalizers along with a NativeFilterInfo that names the two country columns.
 * BuildTopQuery and BuildDetailQuery are the overrides that route into these builders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.Filters;
using ValteMex.Data;

namespace ValteMex.Netflow.Reporting.ReportingDAL
{
    /// <summary>
    /// DAL used to fetch data for the Top Countries report
    /// </summary>
    public class CountriesDAL:ReportingDALBase
    {
        /// <summary>
        /// Single quotes in the code are doubled so the value stays inside the SQL literal, and a
        /// null code is searched as an empty string. The scalar result is cast directly to string.
        /// </summary>
        public static string GetCountryName(string countryCode)
        {
            return (string)GetSingleParameter(string.Format(
                    "SELECT TOP 1 Country FROM IP2Country WHERE CountryCode='{0}'",
                    (countryCode ?? string.Empty).Replace("'", "''")));
        }


       private string BuildUnifiedQuery(IFilterCollection filters, int topCount, bool tx, bool rx, bool isAbsolute, string topKey)
        {
            StringBuilder topQuery = new StringBuilder();
            topQuery.Append("-- Top query for Top Countries");
            string topQueryInner = SqlTemplates.GetTopInnerTopXxSelect(@"
            SELECT 
                CountryCorrelation.CountryCode as CountryCode,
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
             AND [FLOWFILTERS]
", rx, tx);

            // ApplyNativeFilter must run before ApplyNativeJoin, because it adds the opposite-end
            // country join and leaves the placeholders in place for ApplyNativeJoin to resolve.
            if (filters.Contains(typeof(CountryFilter)))
            {
                topQueryInner = ApplyNativeFilter(topQueryInner);
            }
            topQueryInner = ApplyNativeJoin(topQueryInner);

            string topQueryOuter = string.Empty;

            // For ingress, the inner select is formatted with InterfaceIDRx and puts TotalBytes
            // and TotalPackets in the ingress columns with 0 for egress. For example, a 100-byte
            // flow yields TotalBytesIngress 100 and TotalBytesEgress 0.
            if (filters.Ingress)
            {
                topQueryOuter = string.Format(@"
        SELECT
			CountryCode,
            [DTTOPXXINTERFACENODESELECT]
            SUM(TotalBytesIngress +TotalBytesEgress) AS TotalBytes,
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
        GROUP BY CountryCode [DTTOPXXINTERFACENODEGROUP]
", string.Format(topQueryInner, "InterfaceIDRx", "TotalBytes", "0", "TotalPackets", "0"));
            }

            // The egress select mirrors the ingress one with InterfaceIDTx and the totals moved to
            // the egress columns. UNION ALL is added only when both directions are requested; if
            // neither is, topQueryOuter stays empty.
            if (filters.Egress)
            {
                if (filters.Ingress)
                {
                    topQueryOuter += @"
        UNION ALL" + Environment.NewLine;
                }

                topQueryOuter += string.Format(@"
        SELECT
			CountryCode,
            [DTTOPXXINTERFACENODESELECT]
            SUM(TotalBytesIngress +TotalBytesEgress) AS TotalBytes,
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
        GROUP BY CountryCode [DTTOPXXINTERFACENODEGROUP]
", string.Format(topQueryInner, "InterfaceIDTx", "0", "TotalBytes", "0", "TotalPackets"));
            }

            // TopKeys filter (MSSQL string escape)
            string topwhere = String.IsNullOrEmpty(topKey) ? String.Empty : String.Format("(CountryCode = ''{0}'')", topKey.Replace("'", "''''")); 

            // This text is appended to @cmd and run with EXEC, so it sits inside a T-SQL string
            // literal. That is why topwhere writes its delimiters as two quotes and turns each
            // quote in the key into four. For example, topKey "US" becomes (CountryCode = ''US''),
            // which reads as (CountryCode = 'US') when executed. The combined directional selects
            // fill the {0} slot.
            string whilequery = String.Format(SqlTemplates.GetTopQueryOuterSelect(@"
SET @cmd = @cmd + '
    SELECT
        CountryCode,
        [DTINTERFACENODESELECT]
        SUM(TotalBytes) AS TotalBytes,
        SUM(TotalBytesIngress) AS TotalBytesIngress, 
        SUM(TotalBytesEgress) AS TotalBytesEgress, 
        SUM(TotalPacketsIngress) AS TotalPacketsIngress, 
        SUM(TotalPacketsEgress) AS TotalPacketsEgress
    FROM
    (
       {0}
    ) AS A
    [DTTOPKEYWHERE] 
    GROUP BY CountryCode [DTINTERFACENODEGROUP]
';", topwhere)
    , topQueryOuter);

            // TopN  query
            topQuery.Append(@"
--Temp tables creation
-- Aggregate table
CREATE TABLE #TopCountryCodespre
(
    CountryCode varchar(2) COLLATE DATABASE_DEFAULT,
    InterfaceID int NULL,
    NodeID int NULL,
    TotalBytes bigint NOT NULL,
    TotalBytesIngress bigint NOT NULL,
    TotalBytesEgress bigint NOT NULL,
    TotalPacketsIngress bigint NOT NULL,
    TotalPacketsEgress bigint NOT NULL
)

-- Count table
CREATE TABLE #CountryCodes
(
	CountryCode varchar(2) COLLATE DATABASE_DEFAULT,
    KeyRank bigint,
    TotalBytesIngress bigint NOT NULL,
    TotalBytesEgress bigint NOT NULL,
    TotalPacketsIngress bigint NOT NULL,
    TotalPacketsEgress bigint NOT NULL
)

");
            // The aggregation text is kept for the per-table loop below, where it completes the
            // INSERT statement.
            string topAggregation = whilequery;
            // NOLOCK is added only for the tables named NetFlowSummary1 to 3. Each loop pass
            // starts @cmd with INSERT INTO, adds the aggregation select for the current
            // @TableName, and executes it. The cursor is closed and deallocated after the last
            // fetch.
            topQuery.Append(@"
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
            // These replacements turn the loop's @cmd into INSERT INTO #TopCountryCodespre
            // followed by the aggregation select.
            topQuery.Replace("[DTDUMPINGTABLE]", "#TopCountryCodespre");
            topQuery.Replace("[DTDUMPINGCOMMAND]", topAggregation);

            // The index covers CountryCode, NodeID and InterfaceID, the columns the later grouping
            // and join use on this table.
            topQuery.Append(@"
            CREATE CLUSTERED INDEX idx_TopCountryCodespre on #TopCountryCodespre(CountryCode, NodeID, InterfaceID)");

            // KeyRank is each country's byte total across all collected rows. Only the [DTCOUNT]
            // largest are kept, and KeyRank later sets the output order.
            topQuery.Append(@"
INSERT INTO #CountryCodes
SELECT TOP [DTCOUNT] CountryCode, SUM(TotalBytes) AS KeyRank,
    SUM(TotalBytesIngress) AS TotalBytesIngress, 
    SUM(TotalBytesEgress) AS TotalBytesEgress, 
    SUM(TotalPacketsIngress) AS TotalPacketsIngress, 
    SUM(TotalPacketsEgress) AS TotalPacketsEgress
FROM #TopCountryCodespre
GROUP BY CountryCode [DTROLLUP]
ORDER BY SUM(TotalBytes) DESC
");

            // The block between the absolute-union markers returns any #CountryCodes row whose
            // CountryCode is NULL as a total row. The main select joins the top countries back to
            // the per-node and per-interface rows and takes names from the CountryCode table.
            // HAVING drops grouped rows that lack a code or a name.
            topQuery.Append(@"
-- Select From Aggregate and Join
[DTABSOLUTEUNION]
SELECT 
    NULL AS CountryCode, 
    NULL AS CountryName, 
    NULL AS NodeID,
	NULL AS InterfaceID,
    KeysTable.KeyRank AS TotalBytes, 
    0 AS TotalPackets,
    KeysTable.TotalBytesIngress AS TotalBytesIngress, 
    KeysTable.TotalBytesEgress AS TotalBytesEgress, 
    KeysTable.TotalPacketsIngress AS TotalPacketsIngress, 
    KeysTable.TotalPacketsEgress AS TotalPacketsEgress,
    KeysTable.KeyRank AS KeyRankForOrder
    FROM #CountryCodes KeysTable
    WHERE CountryCode IS NULL

UNION ALL
[DTABSOLUTEUNIONEND]

SELECT 
	FlowStats.CountryCode, 
	sc.Country as CountryName,
	NodeID,
    InterfaceID,
    SUM(TotalBytes) AS TotalBytes,
    0 AS TotalPackets,
    SUM(FlowStats.TotalBytesIngress) AS TotalBytesIngress, 
    SUM(FlowStats.TotalBytesEgress) AS TotalBytesEgress, 
    SUM(FlowStats.TotalPacketsIngress) AS TotalPacketsIngress, 
    SUM(FlowStats.TotalPacketsEgress) AS TotalPacketsEgress,
    KeysTable.KeyRank AS KeyRankForOrder
FROM #TopCountryCodespre AS FlowStats
    INNER JOIN #CountryCodes AS KeysTable ON FlowStats.CountryCode = KeysTable.CountryCode
	INNER JOIN CountryCode AS sc WITH(NOLOCK) ON sc.CountryCode = FlowStats.CountryCode
GROUP BY 
    KeysTable.KeyRank, 
    FlowStats.CountryCode, 
    sc.Country, 
    NodeID,
    InterfaceID
    [DTWITHROLLUP]
HAVING
(
FlowStats.CountryCode IS NOT NULL
AND sc.Country IS NOT NULL
)

ORDER BY KeyRankForOrder DESC, NodeID, InterfaceID");

            // The temp tables are dropped at the end of the batch, after the final select has read
            // them.
            topQuery.Append(@"
DROP TABLE #CountryCodes
DROP TABLE #TopCountryCodespre
");

            // CountryCorrelation is the country joined for one flow end and CountryCorrelation2
            // the one that ApplyNativeFilter joins for the opposite end. The info is tied to
            // CountryFilter, so only that filter's provider receives it for temp tables.
            NativeFilterInfo nativeFilterInfo = new NativeFilterInfo("CountryCorrelation.CountryCode", 
                "CountryCorrelation2.CountryCode", typeof(CountryFilter));
            return SqlTemplates.FinalizeUnifiedQuery(topQuery.ToString(), filters, topCount, isAbsolute, topKey, nativeFilterInfo);
        }

        /// <summary>
        /// Builds a time series of bytes per country for the requested ids. The id list fills the
        /// {0} slot of the chosen template, and FinalizeDetailQuery wraps the result with the dump
        /// table that has a CountryCode varchar(2) column.
        /// </summary>
        private string BuildCountriesDetailQuery(IFilterCollection filters, bool tx, bool rx, ArrayList ids, bool absolute)
        {
            string absoluteQuery, nonabsoluteQuery;

            if (absolute)
            {
                // Only rows for the listed countries are grouped by time bucket and country.
                nonabsoluteQuery = @"
SELECT TopXXTable.CountryCode AS CountryCode, [DTFIELD] AS StartTime, SUM(TotalBytes) AS TotalBytes
FROM [DTDATA]
[DTJOIN]
WHERE (TopXXTable.CountryCode IN ({0})) [JOINFILTERS]
GROUP BY [DTFIELDGROUPING], TopXXTable.CountryCode
";

                // WITH ROLLUP also produces per-time-bucket rows with a NULL CountryCode summing
                // all countries. HAVING keeps those subtotal rows and the listed countries, and
                // drops the grand total, whose time field is NULL.
                absoluteQuery = @"
SELECT TopXXTable.CountryCode AS CountryCode, [DTFIELD] AS StartTime, SUM(TotalBytes) AS TotalBytes
FROM [DTDATA]
[DTJOIN]
WHERE (1=1) [JOINFILTERS]
GROUP BY [DTFIELDGROUPING], TopXXTable.CountryCode WITH ROLLUP
HAVING [DTFIELD] IS NOT NULL AND (TopXXTable.CountryCode IS NULL OR TopXXTable.CountryCode IN ({0}))
";
            }
            else
            {
                nonabsoluteQuery = @"
SELECT TopXXTable.CountryCode AS CountryCode, [DTFIELD] AS StartTime, SUM(TotalBytes) AS TotalBytes
FROM [DTDATA]
[DTJOIN]
WHERE (TopXXTable.CountryCode IN ({0})) [JOINFILTERS]
GROUP BY [DTFIELDGROUPING], TopXXTable.CountryCode
";

                absoluteQuery = @"
SELECT TopXXTable.CountryCode AS CountryCode, [DTFIELD] AS StartTime, SUM(TotalBytes) AS TotalBytes
FROM [DTDATA]
[DTJOIN]
WHERE (1=1) [JOINFILTERS]
GROUP BY [DTFIELDGROUPING], TopXXTable.CountryCode WITH ROLLUP
HAVING [DTFIELD] IS NOT NULL AND (TopXXTable.CountryCode IS NULL OR TopXXTable.CountryCode IN ({0}))
";
            }

            // The id list is built before the template is chosen, and String.Format inserts it
            // after the native joins are applied.
            string sqlTopFilter = GetTopFilter(ids);

            string sql = !absolute ? nonabsoluteQuery : absoluteQuery;

            // The detail inner select is asked to emit CountryCorrelation.CountryCode as its
            // CountryCode column, and the native joins below define that alias.
            sql = sql.Replace("[DTDATA]", SqlTemplates.GetDetailInnerTopXxSelect(rx, tx, true, "CountryCorrelation.CountryCode AS CountryCode,"));

            if (filters.Contains(typeof(CountryFilter)))
            {
                sql = ApplyNativeFilter(sql);
            }
            sql = ApplyNativeJoin(sql);
         
            NativeFilterInfo nativeFilterInfo = new NativeFilterInfo("CountryCorrelation.CountryCode", 
                "CountryCorrelation2.CountryCode", typeof(CountryFilter));
            string finalDetailQuery = SqlTemplates.FinalizeDetailQuery(
                String.Format(sql, sqlTopFilter),
                @"
-- Country Detail Report
-- [DTFILTERSID]

[INNERQUERY]


SELECT CountryCode, StartTime, SUM(TotalBytes) AS TotalBytes FROM
    [DTDUMPEDTABLE]
AS FlowStats
GROUP BY CountryCode, StartTime
ORDER BY StartTime

[DTDETAILDUMPTEARDOWN]
"
                , "CountryCode varchar(2)",
                filters, nativeFilterInfo);
            return finalDetailQuery;
        }

        /// <summary>
        /// Joins CountryCorrelation2, the country of the opposite flow end, and re-inserts each
        /// placeholder after its new text so ApplyNativeJoin can still replace it. When a
        /// deduplication placeholder exists, only the source placeholder gets the destination-IP
        /// join.
        /// </summary>
        private string ApplyNativeFilter(string query)
        {
            if (query.Contains("[DTNATIVEDEDUPLICATION]"))
            {
                query = query.Replace("[DTNATIVESOURCEJOIN]", @"      
      -- NATIVE WHERE DESTINATION JOIN
      JOIN IP2Country AS CountryCorrelation2 WITH(NOLOCK) ON (CountryCorrelation2.Low = ( SELECT Top 1 c.Low FROM dbo.IP2Country c WITH(NOLOCK) 
																							  WHERE c.Low  <= DestIPSort ORDER BY c.Low DESC))    
      [DTNATIVESOURCEJOIN]");
                query = query.Replace("[DTNATIVEDEDUPLICATION]", "[DTNATIVEDEDUPLICATION] ");
            }
            else
            {
                // Without deduplication the pairing is crossed: the source placeholder receives
                // the destination-IP country and the destination placeholder receives the
                // source-IP country.
                query = query.Replace("[DTNATIVESOURCEJOIN]", @"      
      -- NATIVE WHERE DESTINATION JOIN
      JOIN IP2Country AS CountryCorrelation2 WITH(NOLOCK) ON (CountryCorrelation2.Low = ( SELECT Top 1 c.Low FROM dbo.IP2Country c WITH(NOLOCK) 
																							  WHERE c.Low  <= DestIPSort ORDER BY c.Low DESC))    
      [DTNATIVESOURCEJOIN]");

                query = query.Replace("[DTNATIVEDESTJOIN]", @"
      -- NATIVE WHERE SOURCE JOIN
	  JOIN IP2Country AS CountryCorrelation2 WITH(NOLOCK) ON (CountryCorrelation2.Low = ( SELECT Top 1 c.Low FROM dbo.IP2Country c WITH(NOLOCK) 
																							  WHERE c.Low  <= SourceIPSort ORDER BY c.Low DESC))    

      [DTNATIVEDESTJOIN]
      ");
            }

            return query;
        }

        /// <summary>
        /// Replaces the country placeholders with joins to IP2Country. Each join picks the row with
        /// the largest Low not above the address sort value. For example, with Low values 10, 20
        /// and 30, an address sorting as 25 maps to the row with Low 20.
        /// </summary>
        private string ApplyNativeJoin(string query)
        {
            // WHERE (1=1) opens a WHERE clause so that conditions added later can each start with
            // AND.
            query = query.Replace("[DTNATIVESOURCEJOIN]", @"		--NATIVE SOURCE JOIN: joining with country information, without direction(source/destination) information
		JOIN IP2Country AS CountryCorrelation WITH(NOLOCK) ON (CountryCorrelation.Low = ( SELECT Top 1 c.Low FROM dbo.IP2Country c WITH(NOLOCK) 		
																							  WHERE c.Low  <= SourceIPSort ORDER BY c.Low DESC))
        WHERE (1=1) ");

            // The WHERE is left out when a deduplication placeholder exists, because that
            // replacement supplies its own WHERE clause.
            query = query.Replace("[DTNATIVEDESTJOIN]", @"		--NATIVE DEST JOIN: joining with country information, without direction(source/destination) information
		JOIN IP2Country AS CountryCorrelation WITH(NOLOCK) ON (CountryCorrelation.Low = ( SELECT Top 1 c.Low FROM dbo.IP2Country c WITH(NOLOCK) 
																							  WHERE c.Low  <= DestIPSort ORDER BY c.Low DESC))    
" + (!query.Contains("[DTNATIVEDEDUPLICATION]")? @"
        WHERE (1=1) ": ""));

            // Deduplication keeps only flows whose destination country differs from the source
            // country, which is looked up by SourceIPSort as CountryCorrelation2.
            query = query.Replace("[DTNATIVEDEDUPLICATION]", @"		--NATIVE DEDUPLICATION: joining with country information, without direction(source/destination) information
		JOIN IP2Country AS CountryCorrelation2 WITH(NOLOCK) ON (CountryCorrelation2.Low = ( SELECT Top 1 c.Low FROM dbo.IP2Country c WITH(NOLOCK) 
																							  WHERE c.Low  <= SourceIPSort ORDER BY c.Low DESC))    

		WHERE (CountryCorrelation.CountryCode <> CountryCorrelation2.CountryCode) 
");

            return query;
        }


        /// <summary>
        /// customArguments are not used, and count becomes the TOP value in the finalized query.
        /// </summary>
        protected override string BuildTopQuery(IFilterCollection filters, int count, bool tx, bool rx, Dictionary<string, string> customArguments, bool isAbsolute, string topKey)
        {
            return BuildUnifiedQuery(filters, count, tx, rx, isAbsolute, topKey); // TopKeys
        }

        /// <summary>
        /// includeAbsolute selects the ROLLUP template that adds all-country subtotals per time
        /// bucket.
        /// </summary>
        protected override string BuildDetailQuery(IFilterCollection filters, bool includeAbsolute, 
            bool tx, bool rx, ArrayList ids, Dictionary<string, string> customArguments)
        {
            return BuildCountriesDetailQuery(filters, tx, rx, ids, includeAbsolute);
        }

        /// <summary>
        /// Each id is wrapped in doubled quotes and its own quotes are quadrupled, the same
        /// two-level quoting as the top-key filter. The trailing comma is trimmed, so ids US and DE
        /// give ''US'',''DE''. An empty list returns an empty string.
        /// </summary>
        private string GetTopFilter(ArrayList ids)
        {
            if (ids.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (var id in ids)
                {
                    sb.AppendFormat("''{0}'',", Convert.ToString(id).Replace("'", "''''"));
                }

                return sb.ToString().TrimEnd(',');
            }

            return String.Empty;
        }
    }
}
