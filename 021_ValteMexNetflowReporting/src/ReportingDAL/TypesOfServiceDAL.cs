/*
 * Builds the SQL text for type-of-service reports and looks up a single type-of-service name. The
 * top query works in stages. A cursor loop over the views returned by
 * swsp_NetFlowGetParametersForDALs fills a temp aggregate table with per-direction byte and packet
 * sums. TosIDs are then ranked by total bytes, and the ranked rows are joined to TypesOfService
 * for names. The bracketed placeholders left in the text are passed on to
 * SqlTemplates.FinalizeUnifiedQuery. The detail query sums bytes per time bucket for the chosen
 * ids and is wrapped by SqlTemplates.FinalizeDetailQuery. The two overrides route the base class's
 * requests to these builders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Orion.Common;
using System.Data.SqlClient;

namespace ValteMex.Netflow.Reporting.ReportingDAL
{
    public class TypesOfServiceDAL : ReportingDALBase
    {
         /// <summary>
        /// Returns TOS name with specified ID from database.
        /// </summary>
        /// <param name="tosID">ID of TOS.</param>
        /// <returns>Name of TOS.</returns>
        public static string GetTypeOfServiceName(int tosID)
        {
            // tosID is an int, so the concatenated text holds only its decimal digits and an
            // optional minus sign.
            var sql = "SELECT ToSName FROM TypesOfService WHERE ToSID=" + tosID;
            using (var cmd = SqlHelper.GetTextCommand(sql))
            {
                return (string)SqlHelper.ExecuteScalar(cmd);
            }
        }
        /// <summary>
        /// topCount and isAbsolute are not used while building the text and are only forwarded to
        /// FinalizeUnifiedQuery along with filters and topKey.
        /// </summary>
        private string BuildUnifiedQuery(IFilterCollection filters, int topCount, bool isAbsolute, string topKey)
        {
            StringBuilder sqlQueryBuilder = new StringBuilder();
            sqlQueryBuilder.Append("-- Top query for Top Types of Service");

            // The {0} column becomes InterfaceID, and the opposite direction's totals are filled
            // with 0 so each source row counts in one direction only. The ' + @TableName +
            // @WithNoLock + ' part splices into a T-SQL string literal, because this text ends up
            // inside @cmd.
            string topXxSelect =
                "\r\n            SELECT \r\n" +
                "\t\t\t\t{0} AS InterfaceID,\r\n" +
                "\t\t\t\t{1} AS TotalBytesIngress,\r\n" +
                "                {2} AS TotalBytesEgress,\r\n" +
                "                {3} AS TotalPacketsIngress,\r\n" +
                "                {4} AS TotalPacketsEgress,\r\n" +
                "\t\t\t\t*\r\n" +
                "\t\t\t FROM \r\n" +
                "\t\t\t\t ' + @TableName + @WithNoLock + '\r\n" +
                "             WHERE [FLOWFILTERS]\r\n";

            string innerQuery = string.Empty;

            // The ingress branch takes the interface from InterfaceIDRx and puts TotalBytes and
            // TotalPackets into the ingress columns.
            if (filters.Ingress)
            {
                innerQuery = @"
        SELECT
			ToS as TosID,
            [DTTOPXXINTERFACENODESELECT]
            SUM(TotalBytesIngress) AS TotalBytesIngress,
            SUM(TotalBytesEgress) AS TotalBytesEgress,
            SUM(TotalPacketsIngress) AS TotalPacketsIngress,
            SUM(TotalPacketsEgress) AS TotalPacketsEgress
		FROM
		(
			 " + string.Format(topXxSelect, "InterfaceIDRx", "TotalBytes", "0", "TotalPackets", "0") + @"
		) TopXXTable
        [DTJOIN]
        WHERE (1=1) [JOINFILTERS]
        GROUP BY ToS [DTTOPXXINTERFACENODEGROUP]
";
            }
            // The egress branch mirrors ingress using InterfaceIDTx and the egress columns. When
            // both directions are set, UNION ALL joins the two branches so one flow contributes a
            // row per direction.
            if (filters.Egress)
            {
                if (filters.Ingress)
                {
                    innerQuery += @"
        UNION ALL" + Environment.NewLine;
                }
                innerQuery += @"
        SELECT
			ToS as TosID,
            [DTTOPXXINTERFACENODESELECT]
            SUM(TotalBytesIngress) AS TotalBytesIngress,
            SUM(TotalBytesEgress) AS TotalBytesEgress,
            SUM(TotalPacketsIngress) AS TotalPacketsIngress,
            SUM(TotalPacketsEgress) AS TotalPacketsEgress
		FROM
		(
			 " + string.Format(topXxSelect, "InterfaceIDTx", "0", "TotalBytes", "0", "TotalPackets") + @"
		) TopXXTable
        [DTJOIN]
        WHERE (1=1) [JOINFILTERS]
        GROUP BY ToS [DTTOPXXINTERFACENODEGROUP]
";
            }

            // top query
            int topKeyId;
            // A topKey of "6" yields "(TosID = 6)". A null, empty or non-numeric topKey such as
            // "abc" yields an empty string.
            string topWhereClause = string.IsNullOrEmpty(topKey) || !int.TryParse(topKey, out topKeyId) ? 
                string.Empty : string.Format("(TosID = {0})", topKeyId);

            //// JOIN: TOS join
            string sqlJoinString = string.Format(
				SqlTemplates.GetTopQueryOuterSelect(@"
SET @cmd = @cmd + '
    SELECT
        TosID,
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
    GROUP BY TosID [DTINTERFACENODEGROUP]
';", topWhereClause),
				innerQuery);

            // end of JOIN: TOS join

            sqlQueryBuilder.Append(@"
--Temp tables creation
-- Aggregate table
CREATE TABLE #TopTosIDspre
(
    TosID int NOT NULL,
	InterfaceID int NULL,
    NodeID int NULL,
	TotalBytes bigint NOT NULL,
    TotalBytesIngress bigint NOT NULL,
    TotalBytesEgress bigint NOT NULL,
    TotalPacketsIngress bigint NOT NULL,
    TotalPacketsEgress bigint NOT NULL

)
-- Count table
CREATE TABLE #TosIDs
(
    TosID int,
    KeyRank bigint NOT NULL,
    TotalBytesIngress bigint NOT NULL,
    TotalBytesEgress bigint NOT NULL,
    TotalPacketsIngress bigint NOT NULL,
    TotalPacketsEgress bigint NOT NULL
)
");
            // This text replaces [DTDUMPINGCOMMAND], so in each loop pass the SELECT is appended
            // to @cmd, which starts as 'INSERT INTO #TopTosIDspre'.
            string sqlHeader = sqlJoinString;
			// For each view the stored procedure returns, the loop sets a NOLOCK hint for the
			// three NetFlowSummary tables only. It then builds @cmd and runs it, inserting that
			// view's rows into the aggregate table.
			sqlQueryBuilder.Append(@"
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
            // StringBuilder.Replace only affects text already appended, so these replacements must
            // come after the loop block is added.
            sqlQueryBuilder.Replace("[DTDUMPINGTABLE]", "#TopTosIDspre");
            sqlQueryBuilder.Replace("[DTDUMPINGCOMMAND]", sqlHeader);
            // The clustered index is created after the loop has loaded all rows and before the
            // ranking and join read them.
            sqlQueryBuilder.Append(@"

CREATE CLUSTERED INDEX [IX_TopTosIDspre] ON #TopTosIDspre (TosID, NodeID, InterfaceID ASC)");
            // Presence check
            sqlQueryBuilder.AppendFormat(@"
IF (SELECT COUNT(*) FROM #TopTosIDspre WHERE TosID<>0) = 0 AND (SELECT COUNT(*) FROM #TopTosIDspre) > 0
BEGIN
        SELECT 0 as TosID, 'Unsupported' as TosName, 0 as NodeID, 0 as InterfaceID, 0 as TotalBytes, 0 as TotalPackets;
END
ELSE 
BEGIN");

            // This keeps the top [DTCOUNT] nonzero TosIDs ranked by summed bytes, with KeyRank
            // later used as KeyRankForOrder to sort. If [DTROLLUP] expands to a rollup, its
            // NULL-TosID total row is what the block between the [DTABSOLUTEUNION] markers
            // returns. In the main select, the inner join to TypesOfService drops ids that have no
            // name row, and HAVING removes rollup rows with a NULL TosID or name.
            sqlQueryBuilder.AppendFormat(@"
INSERT INTO #TosIDs
SELECT TOP [DTCOUNT] TosID, SUM(TotalBytes) AS KeyRank,
    SUM(TotalBytesIngress) AS TotalBytesIngress, 
    SUM(TotalBytesEgress) AS TotalBytesEgress, 
    SUM(TotalPacketsIngress) AS TotalPacketsIngress, 
    SUM(TotalPacketsEgress) AS TotalPacketsEgress
FROM #TopTosIDspre
WHERE TosID<>0
GROUP BY TosID [DTROLLUP]
ORDER BY SUM(TotalBytes) DESC
");
            
            // Select From Aggregate and Join
            sqlQueryBuilder.Append(@"
-- Select From Aggregate and Join
[DTABSOLUTEUNION]
SELECT 
    NULL as TosID, 
    NULL as ToSName,
	NULL AS NodeID,
	NULL AS InterfaceID, 
    KeysTable.KeyRank  AS TotalBytes, 
    0 AS TotalPackets,
    KeysTable.TotalBytesIngress AS TotalBytesIngress, 
    KeysTable.TotalBytesEgress AS TotalBytesEgress, 
    KeysTable.TotalPacketsIngress AS TotalPacketsIngress, 
    KeysTable.TotalPacketsEgress AS TotalPacketsEgress,
	KeysTable.KeyRank AS KeyRankForOrder
FROM #TosIDs KeysTable
WHERE TosID IS NULL

UNION ALL
[DTABSOLUTEUNIONEND]

SELECT 
    FlowStats.TosID, 
	ToSName AS TosName,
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
    #TopTosIDspre AS FlowStats   
    INNER JOIN #TosIDs AS KeysTable ON FlowStats.TosID = KeysTable.TosID
    -- NATIVE JOIN: joining with information about types of service
    INNER JOIN TypesOfService ON FlowStats.TosID = TypesOfService.ToSID
GROUP BY 
    KeysTable.KeyRank, 
    FlowStats.TosID,
    ToSName,
    NodeID,
    InterfaceID
    [DTWITHROLLUP]
HAVING
(
FlowStats.TosID IS NOT NULL
AND ToSName IS NOT NULL
)
ORDER BY KeyRankForOrder DESC, NodeID, InterfaceID");

            // The drops follow END, so both temp tables are removed whichever branch of the
            // presence check ran.
            sqlQueryBuilder.Append(@"
END

DROP TABLE #TosIDs
DROP TABLE #TopTosIDspre");

            string result = SqlTemplates.FinalizeUnifiedQuery(sqlQueryBuilder.ToString(), filters, topCount, isAbsolute, topKey);

            return result;
        }

        /// <summary>
        /// Builds the time-series query that gives bytes per TosID and time bucket for the ids
        /// chosen by the top query.
        /// </summary>
        private string BuildToSDetailQuery(IFilterCollection filters, ArrayList ids, bool absolute)
        {
            string innerQuery;
            // Without absolute, the id list filters rows directly. With absolute, ROLLUP adds a
            // NULL-ToS total per bucket over all types of service. HAVING then keeps only that
            // total and the listed ids, so the total is not limited to the listed ids.
            if (!absolute)
            {
                innerQuery = @"
SELECT ToS AS TosID, [DTFIELD] as StartTime, SUM(TotalBytes) AS TotalBytes
FROM [DTDATA]
[DTJOIN]
WHERE ToS IN ({0}) [JOINFILTERS]
GROUP BY [DTFIELDGROUPING], ToS
";
            }
            else
            {
                innerQuery = @"
SELECT ToS AS TosID, [DTFIELD] as StartTime, SUM(TotalBytes) AS TotalBytes
FROM [DTDATA]
[DTJOIN]
WHERE (1=1) [JOINFILTERS] 
GROUP BY [DTFIELDGROUPING], ToS WITH ROLLUP
HAVING [DTFIELD] IS NOT NULL AND (ToS IS NULL OR (ToS IN ({0})))
";
            }
            // The list fills {0} in either inner query, e.g. "3,7" gives "ToS IN (3,7)".
            string topFilter = GetTopFilter(ids);
            
            // [DTDATA] is replaced before string.Format, so only {0} from the template is
            // formatted.
            innerQuery = innerQuery.Replace(@"[DTDATA]", SqlTemplates.GetDetailInnerTopXxSelect());

            // The outer select sums the dumped table again by TosID and StartTime and orders the
            // result by time.
            string sqlQuery = SqlTemplates.FinalizeDetailQuery(
                string.Format(innerQuery, topFilter),
                @"
-- TypesOfService Detail Report
-- [DTFILTERSID]

[INNERQUERY]

SELECT FlowStats.TosID AS TosID, StartTime, SUM(TotalBytes) AS TotalBytes FROM 
    [DTDUMPEDTABLE]
AS FlowStats
GROUP BY FlowStats.TosID, StartTime
ORDER BY StartTime

[DTDETAILDUMPTEARDOWN]
",
                "TosID tinyint",
                filters
            );

            return sqlQuery;
        }

        /// <summary>
        /// tx, rx and customArguments are ignored here. Direction comes from filters.Ingress and
        /// filters.Egress inside BuildUnifiedQuery.
        /// </summary>
        protected override string BuildTopQuery(IFilterCollection filters, int count, bool tx, bool rx, Dictionary<string, string> customArguments, bool isAbsolute, string topKey)
        {
            return BuildUnifiedQuery(filters, count, isAbsolute, topKey);
        }

        /// <summary>
        /// tx, rx and customArguments are ignored, and includeAbsolute selects the rollup form of
        /// the inner query.
        /// </summary>
        protected override string BuildDetailQuery(IFilterCollection filters, bool includeAbsolute, bool tx, bool rx, ArrayList ids, Dictionary<string, string> customArguments)
        {
            return BuildToSDetailQuery(filters, ids, includeAbsolute);
        }

        /// <summary>
        /// Turns the ids into a comma-separated list, skipping null entries and any entry whose
        /// text does not parse as a long. For example, {5, null, "x", "12"} gives "5,12", and an
        /// empty list gives an empty string.
        /// </summary>
        private string GetTopFilter(ArrayList ids)
        {
            if (ids.Count > 0)
            {
                StringBuilder topFlter = new StringBuilder();
                foreach (var key in ids)
                {
                    long keyValue;
                    if (key == null || !long.TryParse(key.ToString(), out keyValue))
                    {
                        continue;
                    }
                    topFlter.Append(keyValue.ToString());
                    topFlter.Append(",");
                }
                // TrimEnd drops the comma left after the last value.
                return topFlter.ToString().TrimEnd(',');
            }
            return String.Empty;
        }
    }
}
