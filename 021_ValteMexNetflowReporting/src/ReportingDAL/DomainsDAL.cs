/*
 * Generates T-SQL scripts for a top-domains report and a per-domain detail report, taking each
 * flow's domain from a join of its source or destination IP to FlowCorrelationPostDNS. The two
 * overrides hand off to BuildUnifiedQuery and BuildDomainsDetailQuery, which fill SqlTemplates
 * text and leave the remaining bracketed tokens for FinalizeUnifiedQuery or FinalizeDetailQuery.
 * When a DomainFilter is present, ApplyNativeFilter must run before ApplyNativeJoin, because it
 * inserts joins in front of the join tokens and keeps those tokens for ApplyNativeJoin to expand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ValteMex.Logging;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.Filters;

namespace ValteMex.Netflow.Reporting.ReportingDAL
{
    public class DomainsDAL : ReportingDALBase
    {
        /// <summary>
        /// The script runs a per-table select for each table the stored procedure returns, collects
        /// the rows in #TopDomainspre, ranks domains into #Domains, then returns per-node and
        /// per-interface rows for the ranked domains.
        /// </summary>
        string BuildUnifiedQuery(IFilterCollection filters, int topCount, bool tx, bool rx, bool isAbsolute, string topKey)
        {
            var topSQL = new StringBuilder();
            topSQL.Append("-- Top query for Top Domains");

            // Placeholders {0} to {4} are filled per direction below; the domain test drops flows
            // whose resolved domain is empty text.
            string innerTemplate = SqlTemplates.GetTopInnerTopXxSelect(@"
        SELECT 
            Correlation.Domain,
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
            AND (Correlation.Domain <> '''') AND [FLOWFILTERS]
", rx, tx);

            if (filters.Contains(typeof (DomainFilter)))
            {
                innerTemplate = ApplyNativeFilter(innerTemplate);
            }

            string innerQuery = ApplyNativeJoin(innerTemplate);

            string queryParts = string.Empty;
            // Ingress fills the slots with InterfaceIDRx, TotalBytes, 0, TotalPackets, 0, so its
            // rows carry traffic only in the ingress columns; with both directions the selects are
            // joined by UNION ALL, with neither queryParts stays empty.
            if (filters.Ingress)
            {
                queryParts = string.Format(@"
        SELECT
            TopXXTable.Domain,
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
        GROUP BY Domain [DTTOPXXINTERFACENODEGROUP]
", string.Format(innerQuery, "InterfaceIDRx", "TotalBytes", "0", "TotalPackets", "0"));
            }
            if (filters.Egress)
            {
                if (filters.Ingress)
                {
                    queryParts += @"
        UNION ALL" + Environment.NewLine;
                }
                // Egress swaps the byte and packet slots, so a 500-byte row gives
                // TotalBytesIngress 0 and TotalBytesEgress 500.
                queryParts += string.Format(@"
        SELECT
            TopXXTable.Domain,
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
        GROUP BY Domain [DTTOPXXINTERFACENODEGROUP]
", string.Format(innerQuery, "InterfaceIDTx", "0", "TotalBytes", "0", "TotalPackets"));
            }

            // Each quote becomes four to survive two levels of quoting: O'Neil becomes
            // ''O''''Neil'', the same escaping GetTopFilter uses.
            string topKeys = string.IsNullOrEmpty(topKey) ? string.Empty : string.Format("(Domain = ''{0}'')", topKey.Replace("'", "''''"));

            // The outer select wraps queryParts as table A inside a SET @cmd = @cmd + '...'
            // statement, making it the dynamic command run per table.
            string outerTemplate = string.Format(SqlTemplates.GetTopQueryOuterSelect(@"
SET @cmd = @cmd + '
    SELECT
        Domain,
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
    GROUP BY Domain [DTINTERFACENODEGROUP]
';", topKeys), queryParts);

            topSQL.Append("\n\n--Temp tables creation");
            topSQL.Append(@"
--Temp tables creation
-- Aggregate table
CREATE TABLE #TopDomainspre
(
    Domain varchar(200),
    InterfaceID int NULL,
    NodeID int NULL,
    TotalBytes bigint NOT NULL,
    TotalBytesIngress bigint NOT NULL,
    TotalBytesEgress bigint NOT NULL,
    TotalPacketsIngress bigint NOT NULL,
    TotalPacketsEgress bigint NOT NULL
)

-- Count table
CREATE TABLE #Domains
(
	Domain varchar(200),
    KeyRank bigint NOT NULL,
    TotalBytesIngress bigint NOT NULL,
    TotalBytesEgress bigint NOT NULL,
    TotalPacketsIngress bigint NOT NULL,
    TotalPacketsEgress bigint NOT NULL
)
");
            // This text lands right after SET @cmd = 'INSERT INTO #TopDomainspre', whose insert
            // has no column list, so the select's columns must follow #TopDomainspre's order.
            string dumpCommand = outerTemplate;

            // The cursor yields table name and node ID pairs for the requested range, nodes and
            // interfaces; NOLOCK is added only for the three NetFlowSummary tables.
            topSQL.Append(@"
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
            // These replacements must follow the append above, since the tokens exist only in that
            // text.
            topSQL.Replace("[DTDUMPINGTABLE]", "#TopDomainspre");
            topSQL.Replace("[DTDUMPINGCOMMAND]", dumpCommand);
            topSQL.Append(@"
            CREATE INDEX idx_TopDomainspre on #TopDomainspre(Domain, NodeID, InterfaceID)");

            // Ranks domains by summed bytes, keeping [DTCOUNT]; a rollup added through [DTROLLUP]
            // yields a total row with a NULL Domain.
            topSQL.Append(@"

INSERT INTO #Domains
SELECT TOP [DTCOUNT] Domain, SUM(TotalBytes) AS KeyRank,
    SUM(TotalBytesIngress) AS TotalBytesIngress, 
    SUM(TotalBytesEgress) AS TotalBytesEgress, 
    SUM(TotalPacketsIngress) AS TotalPacketsIngress, 
    SUM(TotalPacketsEgress) AS TotalPacketsEgress
FROM #TopDomainspre
GROUP BY Domain [DTROLLUP]
ORDER BY SUM(TotalBytes) DESC
");

            // The first select returns that NULL-domain total row; the second drops NULL-domain
            // rollup rows via HAVING and orders domains by rank, largest first, then by node and
            // interface.
            topSQL.Append(@"
-- Select From Aggregate and Join
[DTABSOLUTEUNION]
SELECT 
    NULL as DomainName, 
    NULL AS NodeID,
	NULL AS InterfaceID,
    KeysTable.KeyRank  AS TotalBytes, 
    0 AS TotalPackets,
    KeysTable.TotalBytesIngress AS TotalBytesIngress, 
    KeysTable.TotalBytesEgress AS TotalBytesEgress, 
    KeysTable.TotalPacketsIngress AS TotalPacketsIngress, 
    KeysTable.TotalPacketsEgress AS TotalPacketsEgress,
	KeysTable.KeyRank AS KeyRankForOrder
    FROM #Domains KeysTable
	WHERE Domain IS NULL

UNION ALL
[DTABSOLUTEUNIONEND]

SELECT 
	FlowStats.Domain as DomainName,
    NodeID,
    InterfaceID,
    SUM(TotalBytes) AS TotalBytes,
    0 AS TotalPackets,
    SUM(FlowStats.TotalBytesIngress) AS TotalBytesIngress, 
    SUM(FlowStats.TotalBytesEgress) AS TotalBytesEgress, 
    SUM(FlowStats.TotalPacketsIngress) AS TotalPacketsIngress, 
    SUM(FlowStats.TotalPacketsEgress) AS TotalPacketsEgress,
    KeysTable.KeyRank AS KeyRankForOrder
FROM #TopDomainspre AS FlowStats
    INNER JOIN #Domains AS KeysTable ON FlowStats.Domain = KeysTable.Domain
GROUP BY 
    KeysTable.KeyRank, 
    FlowStats.Domain,
    NodeID,
    InterfaceID
    [DTWITHROLLUP]
HAVING
(
FlowStats.Domain IS NOT NULL
)

ORDER BY KeyRankForOrder DESC, NodeID, InterfaceID");

            topSQL.Append(@"
DROP TABLE #Domains
DROP TABLE #TopDomainspre
");
            NativeFilterInfo nativefilterInfo = new NativeFilterInfo("Correlation.Domain", "Correlation2.Domain", typeof(DomainFilter));
            return SqlTemplates.FinalizeUnifiedQuery(topSQL.ToString(), filters, topCount, isAbsolute, topKey, nativefilterInfo);
        }

        /// <summary>
        /// Returns domain byte totals per time bucket: relative mode limits domains in WHERE, while
        /// absolute mode uses WITH ROLLUP and HAVING to also keep the NULL-domain rows, which total
        /// all domains for each time bucket.
        /// </summary>
        string BuildDomainsDetailQuery(IFilterCollection filters, bool tx, bool rx, ArrayList ids, bool absolute)
        {
            string dataCommand, query;
            if (!absolute)
            {
                dataCommand = @"
    SELECT TopXXTable.Domain AS DomainName, [DTFIELD] AS StartTime, SUM(TotalBytes) AS TotalBytes
    FROM [DTDATA]
    [DTJOIN]
    WHERE (TopXXTable.Domain IN ({0})) [JOINFILTERS]
    GROUP BY [DTFIELDGROUPING], TopXXTable.Domain
    
";
            }
            else
            {
                dataCommand = @"
    SELECT TopXXTable.Domain AS DomainName, [DTFIELD] AS StartTime, SUM(TotalBytes) AS TotalBytes
    FROM [DTDATA]
    [DTJOIN]
    WHERE (1=1) [JOINFILTERS]
    GROUP BY [DTFIELDGROUPING], TopXXTable.Domain WITH ROLLUP
    HAVING [DTFIELD] IS NOT NULL AND (TopXXTable.Domain IS NULL OR TopXXTable.Domain IN ({0}))
";
            }

            // Produces the {0} list for both templates; an empty ids list yields an empty string.
            string ApplicationIdFilter = GetTopFilter(ids);

            // [DTDATA] is replaced first, so join tokens brought in by the detail select are
            // expanded by the native steps below.
            dataCommand = dataCommand.Replace("[DTDATA]", SqlTemplates.GetDetailInnerTopXxSelect(rx, tx, true, "Correlation.Domain as Domain,"));
            if (filters.Contains(typeof (DomainFilter)))
            {
                dataCommand = ApplyNativeFilter(dataCommand);
            }

            dataCommand = ApplyNativeJoin(dataCommand);

            NativeFilterInfo nativefilterInfo = new NativeFilterInfo("Correlation.Domain", "Correlation2.Domain", typeof(DomainFilter));
            // string.Format fills {0} with the domain list; the varchar(200) width matches the top
            // report's temp tables.
            query = SqlTemplates.FinalizeDetailQuery(string.Format(dataCommand, ApplicationIdFilter), @"
-- Domain Detail Report
-- [DTFILTERSID]

[INNERQUERY]

SELECT Domain AS DomainName, StartTime, SUM(TotalBytes) AS TotalBytes FROM 
    [DTDUMPEDTABLE]    
AS FlowStats
GROUP BY Domain, StartTime
ORDER BY StartTime

[DTDETAILDUMPTEARDOWN]
", "Domain varchar(200)", filters, nativefilterInfo);

            return query;
        }

        /// <summary>
        /// Adds a LEFT JOIN of FlowCorrelationPostDNS as Correlation2 on the endpoint opposite to
        /// Correlation, before each join token, keeping the token for ApplyNativeJoin.
        /// </summary>
        private string ApplyNativeFilter(string query)
        {
            // With deduplication present only the source token is extended, since the
            // deduplication text already joins Correlation2 on the source IP.
            if (query.Contains("[DTNATIVEDEDUPLICATION]"))
            {
                query = query.Replace("[DTNATIVESOURCEJOIN]", @"      
      -- NATIVE WHERE DESTINATION JOIN
      LEFT JOIN FlowCorrelationPostDNS AS Correlation2 ON Correlation2.IPAddressSort = DestIPSort
      [DTNATIVESOURCEJOIN]");
                query = query.Replace("[DTNATIVEDEDUPLICATION]", "[DTNATIVEDEDUPLICATION] ");
            }
            else
            {
                query = query.Replace("[DTNATIVESOURCEJOIN]", @"      
      -- NATIVE WHERE DESTINATION JOIN
      LEFT JOIN FlowCorrelationPostDNS AS Correlation2 ON Correlation2.IPAddressSort = DestIPSort
      [DTNATIVESOURCEJOIN]");
                query = query.Replace("[DTNATIVEDESTJOIN]", @"      
      -- NATIVE WHERE SOURCE JOIN
      LEFT JOIN FlowCorrelationPostDNS AS Correlation2 ON Correlation2.IPAddressSort = SourceIPSort
      [DTNATIVEDESTJOIN]
      ");
            }
            return query;
        }

        /// <summary>
        /// Expands the tokens into inner joins on source or destination IP, each opening WHERE
        /// (1=1) so template conditions can follow with AND.
        /// </summary>
        private string ApplyNativeJoin(string query)
        {
            query = query.Replace("[DTNATIVESOURCEJOIN]", @"    --NATIVE SOURCE JOIN: joining with domain information, without direction(source/destination) information
      INNER JOIN FlowCorrelationPostDNS AS Correlation ON Correlation.IPAddressSort = SourceIPSort 
      WHERE (1=1) ");
            // WHERE (1=1) is omitted when deduplication follows, because that text supplies its
            // own WHERE.
            query = query.Replace("[DTNATIVEDESTJOIN]", @"    --NATIVE DESTINATION JOIN: joining with domain information, without direction(source/destination) information
      INNER JOIN FlowCorrelationPostDNS AS Correlation ON Correlation.IPAddressSort = DestIPSort      
" + (query.Contains("[DTNATIVEDEDUPLICATION]") ? "" : "\r\n      WHERE (1=1) "));

            // Keeps a destination-joined row only if the source IP has no domain or a different
            // one, so a flow whose two ends share a domain is dropped here.
            query = query.Replace("[DTNATIVEDEDUPLICATION]", @"    --NATIVE DEDUPLICATION: joining with domain information, without direction(source/destination) information
      LEFT JOIN FlowCorrelationPostDNS AS Correlation2 ON Correlation2.IPAddressSort = SourceIPSort 

	  WHERE (Correlation2.Domain IS NULL OR Correlation.Domain <> Correlation2.Domain)
");
            return query;
        }

        protected override string BuildTopQuery(IFilterCollection filters, int count, bool tx, bool rx, Dictionary<string, string> customArguments, bool isAbsolute, string topKey)
        {
            return BuildUnifiedQuery(filters, count, tx, rx, isAbsolute, topKey);
        }

        protected override string BuildDetailQuery(IFilterCollection filters, bool includeAbsolute, bool tx, bool rx, ArrayList ids, Dictionary<string, string> customArguments)
        {
            // GetTopFilter reads ids.Count, so a null list becomes an empty one.
            if (ids == null)
            {
                ids = new ArrayList();
            }          
    
            return BuildDomainsDetailQuery(filters, tx, rx, ids, includeAbsolute);
        }

        /// <summary>
        /// ids a.com and O'Neil give ''a.com'',''O''''Neil''; TrimEnd removes the trailing comma.
        /// </summary>
        private string GetTopFilter(ArrayList ids)
        {
            if (ids.Count > 0)
            {
                StringBuilder range = new StringBuilder();
                foreach (object id in ids)
                {
                    range.AppendFormat("''{0}'',", id.ToString().Replace("'", "''''"));
                }
                return range.ToString().TrimEnd(',');
            }
            return string.Empty;
        }
    }
}
