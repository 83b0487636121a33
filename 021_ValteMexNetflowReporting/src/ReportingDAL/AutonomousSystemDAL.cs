/*
 * Builds T-SQL text for autonomous-system top and detail reports, and looks up AS names by ID. The
 * top script creates two temp tables and walks the tables listed by
 * swsp_NetFlowGetParametersForDALs. For each table it runs a dynamic INSERT into #TopAsIdsPre,
 * then ranks the top ASes by bytes into #AsIds and joins back for per-node and per-interface rows
 * with names. Bracketed placeholders are passed with the filters to SqlTemplates for completion.
 * ApplyNativeJoin replaces the native placeholders in both the top and detail queries.
 */
using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using ValteMex.Logging;

namespace ValteMex.Netflow.Reporting.ReportingDAL
{
    /// <summary>
    /// Data Access Layer for Autonomous Systems
    /// Class is for retrieving data related to Autonomous System Reports
    /// </summary>
    public class AutonomousSystemDAL : ReportingDALBase
    {
        private static readonly Log log = new Log();
        /// <summary>
        /// Return the name of the Autonomous System with matching ID
        /// </summary>
        public static string GetAutonomousSystemName(int asID)
        {
            string asName;
            try {
                // asID is an int, so the formatted query carries only digits.
                asName = (string)GetSingleParameter(string.Format("SELECT Name FROM NetFlowAutonomousSystems WHERE ID={0}", asID));
            }
            catch (Exception ex) {
                // Any failure, including a result that is not a string, is logged, and the ID text
                // is returned instead.
                log.WarnFormat("Failure obtaining AS Name for ID {0}: {1}", asID, ex);
                return asID.ToString();
            }

            // Callers always get a non-empty string: a missing name for ID 42 yields "42".
            if (string.IsNullOrEmpty(asName))
                return asID.ToString();
            return asName;
        }

        private string BuildUnifiedQuery(Common.Filters.IFilterCollection filters, int topCount, bool tx, bool rx,
            bool isAbsolute, string topKey)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            // #TopAsIdsPre receives one row per AS, node and interface from each source table.
            // #AsIds holds the ranked top ASes with their summed totals.
            sqlBuilder.Append(string.Format(@"-- Top query for Autonomous Systems
--Temp tables creation
-- Aggregate table
CREATE TABLE #TopAsIdsPre
(
	AsId int,
	InterfaceID int NULL,
    NodeID int NULL,
	TotalBytes bigint NOT NULL,
    TotalBytesIngress bigint NOT NULL,
    TotalBytesEgress bigint NOT NULL,
    TotalPacketsIngress bigint NOT NULL,
    TotalPacketsEgress bigint NOT NULL

)
-- Count table
CREATE TABLE #AsIds
(
	AsId int,
    KeyRank bigint NOT NULL,
    TotalBytesIngress bigint NOT NULL,
    TotalBytesEgress bigint NOT NULL,
    TotalPacketsIngress bigint NOT NULL,
    TotalPacketsEgress bigint NOT NULL
)
"));
            string union = String.Empty;

            // Ingress rows take InterfaceIDRx and put TotalBytes and TotalPackets into the ingress
            // columns, with zeros for egress. The format arguments map in that order to {0}
            // through {4}.
            if (filters.Ingress)
            {
                union =  ApplyNativeJoin(string.Format(@"
        SELECT
			AsId,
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
        GROUP BY AsId [DTTOPXXINTERFACENODEGROUP]
",string.Format(SqlTemplates.GetTopInnerTopXxSelect(@"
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

            [DTNATIVEJOIN] AND [FLOWFILTERS]
",rx,tx),"InterfaceIDRx","TotalBytes","0","TotalPackets","0")));
            }
            // Egress rows mirror the ingress branch with InterfaceIDTx and the egress columns.
            // UNION ALL is inserted only when both directions are requested.
            if (filters.Egress)
            {
                if (filters.Ingress)
                {
                    union = union + @"
        UNION ALL" + Environment.NewLine;
                }
                union = union + ApplyNativeJoin(string.Format(@"
        SELECT
			AsId,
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
        GROUP BY AsId [DTTOPXXINTERFACENODEGROUP]
", string.Format(SqlTemplates.GetTopInnerTopXxSelect(@"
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

            [DTNATIVEJOIN] AND [FLOWFILTERS]
", rx, tx), "InterfaceIDTx", "0", "TotalBytes", "0", "TotalPackets")));
            }

            string mainTopXXSelect = union;

            // topKey is parsed as a long and printed back, so " 42 " becomes "(AsId = 42)".
            // Non-numeric keys throw, and an empty key adds no restriction.
            var keyFilter = string.IsNullOrEmpty(topKey) ? string.Empty : string.Format("(AsId = {0})",
                long.Parse(topKey.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));

            // This text appends to the T-SQL variable @cmd, so the inner select is SQL inside a
            // string literal. The "' + @TableName + @WithNoLock + '" pieces splice the current
            // cursor table into that literal at run time.
            string dumpingCommand = string.Format(SqlTemplates.GetTopQueryOuterSelect(@"
SET @cmd = @cmd + '
    SELECT
        AsId,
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
    GROUP BY AsId [DTINTERFACENODEGROUP]
';", keyFilter), mainTopXXSelect);

            // The procedure returns a cursor of table and node names. Only NetFlowSummary1 to 3
            // get the NOLOCK hint. Every iteration rebuilds @cmd from "INSERT INTO", appends the
            // dumping command, and executes it.
            sqlBuilder.Append(@"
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

            // These replacements must follow the append above, because that is the only place the
            // two placeholders appear.
            sqlBuilder.Replace("[DTDUMPINGTABLE]", "#TopAsIdsPre");
            sqlBuilder.Replace("[DTDUMPINGCOMMAND]", dumpingCommand);

            // The index is created after all cursor iterations have loaded the table.
            sqlBuilder.Append("CREATE CLUSTERED INDEX [IX_#TopAsIdsPre] ON #TopAsIdsPre (AsId, NodeID, InterfaceID ASC)");

            // Ranks ASes by their summed total bytes and keeps only the top [DTCOUNT]. KeyRank
            // stores that sum for ordering the final rows.
            sqlBuilder.AppendFormat(@"
INSERT INTO #AsIds
SELECT TOP [DTCOUNT] AsId, SUM(TotalBytes) AS KeyRank,
    SUM(TotalBytesIngress) AS TotalBytesIngress, 
    SUM(TotalBytesEgress) AS TotalBytesEgress, 
    SUM(TotalPacketsIngress) AS TotalPacketsIngress, 
    SUM(TotalPacketsEgress) AS TotalPacketsEgress
FROM #TopAsIdsPre
GROUP BY AsId [DTROLLUP]
ORDER BY SUM(TotalBytes) DESC");

            // The optional leading block returns the #AsIds rows whose AsId is NULL as a total
            // row. The main select names each AS as "Name (42)", or just "42" when the name is
            // null or empty. HAVING drops rows whose AsId is NULL. Ordering by KeyRank keeps ASes
            // in rank order, with node and interface breaking ties.
            sqlBuilder.Append(@"
-- Select From Aggregate and Join

[DTABSOLUTEUNION]
SELECT 
    NULL AS AsId, 
    NULL AS AsName, 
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
    #AsIds KeysTable
WHERE
    AsId IS NULL

UNION ALL
[DTABSOLUTEUNIONEND]

SELECT 
    FlowStats.AsId, 
    MAX(CASE WHEN NULLIF(SourceCorrelation.Name,'') IS NULL THEN CONVERT(varchar,FlowStats.AsId) 
	ELSE SourceCorrelation.Name + ' ('+CONVERT(varchar,FlowStats.AsId)+')' END) AS AsName, 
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
    #TopAsIdsPre AS FlowStats
    INNER JOIN #AsIds AS KeysTable ON FlowStats.AsId = KeysTable.AsId
    LEFT JOIN NetFlowAutonomousSystems AS SourceCorrelation ON FlowStats.AsId=SourceCorrelation.ID
GROUP BY 
    KeysTable.KeyRank, 
    FlowStats.AsId, 
    NodeID,
    InterfaceID
    [DTWITHROLLUP]
HAVING
( 
FlowStats.AsId IS NOT NULL
)
ORDER BY KeyRankForOrder DESC, NodeID, InterfaceID");

            // The temp tables are dropped inside the same script that created them.
            sqlBuilder.Append(@"
DROP TABLE #TopAsIdsPre
DROP TABLE #AsIds");

            return SqlTemplates.FinalizeUnifiedQuery(sqlBuilder.ToString(), filters, topCount, isAbsolute, topKey);
        }




        /// <summary>
        /// In absolute mode, WITH ROLLUP adds a per-time total row with a NULL AsId. HAVING keeps
        /// that total together with the listed IDs. Otherwise only the listed IDs are read, through
        /// the WHERE clause. The final select sums bytes per AS and StartTime, ordered by time.
        /// </summary>
        private string BuildAssDetailQuery(Common.Filters.IFilterCollection filters, bool tx, bool rx, ArrayList ids, bool absolute)
        {
            string SQL;

            string topFilter = GetTopFilter(ids);
            string detailFilter = absolute ?
@"
    SELECT AsId, [DTFIELD] AS StartTime, SUM(TotalBytes) AS TotalBytes
    FROM 
    [DTDATA]
    [DTJOIN]
    WHERE (1=1) [JOINFILTERS]
    GROUP BY [DTFIELDGROUPING], AsId WITH ROLLUP
    HAVING [DTFIELD] IS NOT NULL AND (AsId IS NULL OR AsId IN ({0}))
" :
@"
    SELECT AsId, [DTFIELD] AS StartTime, SUM(TotalBytes) AS TotalBytes
    FROM 
    [DTDATA]
    [DTJOIN]
    WHERE AsId IN ({0}) [JOINFILTERS]
    GROUP BY [DTFIELDGROUPING], AsId
";


            string tempFilterSQL = string.Format(detailFilter, topFilter);

            tempFilterSQL = tempFilterSQL.Replace("[DTDATA]", SqlTemplates.GetDetailInnerTopXxSelect(rx, tx, true, ""));

            // "AsId int" declares the column type of the dumped table alongside the other detail
            // columns.
            SQL = ApplyNativeJoin(SqlTemplates.FinalizeDetailQuery(tempFilterSQL, @"
-- AutonomousSystems Detail Report
-- [DTFILTERSID]

[INNERQUERY]

SELECT FlowStats.AsId AS AsId, StartTime, SUM(TotalBytes) AS TotalBytes FROM 
    [DTDUMPEDTABLE]
AS FlowStats
GROUP BY FlowStats.AsId, StartTime
ORDER BY StartTime

[DTDETAILDUMPTEARDOWN]
", 
"AsId int", filters));

                return SQL;
        }

        /// <summary>
        /// Replaces the native-join placeholders. Flows whose source and destination AS numbers are
        /// both zero are removed. The deduplication placeholder keeps only flows whose SourceAS
        /// differs from DestAS.
        /// </summary>
        private string ApplyNativeJoin(string query)
        {
            return query
                .Replace("[DTNATIVESOURCEJOIN]", @"
WHERE (SourceAS <> 0 OR DestAS <> 0)
")
                .Replace("[DTNATIVEDESTJOIN]", @"
WHERE (SourceAS <> 0 OR DestAS <> 0)
")
                .Replace("[DTNATIVEDEDUPLICATION]", @"		--NATIVE DEDUPLICATION: 
		AND (SourceAS <> DestAS)
");
        }

        protected override string BuildTopQuery(Common.Filters.IFilterCollection filters, int count, bool tx, bool rx, Dictionary<string, string> customArguments, bool isAbsolute, string topKey)
        {
            // At least one traffic direction is required before the top query is built.
            if (!rx && !tx)
            {
                throw new ArgumentException(@"At least one of ""tx"" and ""rx"" must be true.");
            }
            return BuildUnifiedQuery(filters, count, tx, rx, isAbsolute, topKey);
        }

        /// <summary>
        /// Each ID goes through Convert.ToInt64, so [1, "2"] yields "1,2". A non-numeric entry
        /// throws.
        /// </summary>
        private string GetTopFilter(ArrayList ids)
        {
            if (ids.Count > 0)
            {
                StringBuilder asIDs = new StringBuilder();
                foreach (object o in ids)
                {
                    asIDs.Append(Convert.ToInt64(o, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
                    asIDs.Append(",");
                }
                return asIDs.ToString().TrimEnd(new char[] { ',' });
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// includeAbsolute selects the rollup variant of the detail query.
        /// </summary>
        protected override string BuildDetailQuery(Common.Filters.IFilterCollection filters, bool includeAbsolute, bool tx, bool rx, ArrayList ids, Dictionary<string, string> customArguments)
        {
            return BuildAssDetailQuery(filters, tx, rx, ids, includeAbsolute);
        }
    }
}
