/*
 * Builds T-SQL text for transferred-data reports, either the top list per node and interface or
 * the time series, measured in bytes or packets, split into Received and Transmitted rows or
 * merged as Transferred. Both overrides call PopulateCustomArguments first, because the two
 * builders read the measure and direction mode from fields that call sets. The top query wraps
 * per-direction selects in a dynamic @cmd string run once per table returned by the cursor, and
 * leaves bracketed tokens for SqlTemplates to fill. The detail query stacks the same direction
 * rows and may add per-time totals across directions.
 */
namespace ValteMex.Netflow.Reporting.ReportingDAL
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Text;
    using Common;
    using Common.Filters;
    using Filters;
    using Strings;

    public class TransferredDataDAL : ReportingDALBase
    {
        /// <summary>
        /// Selects the measure. Bytes is 0 and Packets is 1, and it is set from the
        /// "TransferredDataType" custom argument.
        /// </summary>
        private enum TransferredDataType
        {
            [Description("TotalBytes")]
            Bytes = 0,

            [Description("TotalPackets")]
            Packets = 1
        }

        internal const string TRANSFERRED = "Transferred";
        internal const string RECEIVED = "Received";
        internal const string TRANSMITTED = "Transmitted";

        /// <summary>
        /// Instance state written by PopulateCustomArguments on every build call, so each build
        /// uses the arguments of its own call.
        /// </summary>
        private TransferredDataType transferredDataType;
        /// <summary>
        /// When true, both directions are reported as one Transferred row, and the tx and rx flags
        /// are not checked.
        /// </summary>
        private bool returnAsTransferred;

        /// <summary>
        /// Gets its result by first building a direction template, then filling it per requested
        /// direction, then embedding it in a cursor loop that inserts into a temp table, and
        /// finally aggregating that table.
        /// </summary>
        private string BuildUnifiedQuery(IFilterCollection filters, int topCount, bool tx, bool rx, bool isAbsolute, string topKey)
        {
            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append(string.Format("-- Top query for Total Transferred Data ({0})", transferredDataType.ToString()));

            // This column feeds both TotalData sums, so in packet mode the bytes-named output
            // columns carry packet counts.
            var totalTxVariable = transferredDataType == TransferredDataType.Bytes ? "TotalBytes" : "TotalPackets";
            var netFlowInterfacesSelectQuery = string.Empty;
            //when one ingress and one egress view is unified
            if (filters.Ingress)
            {
                // The outer Format passes "{0}" and "{1}" back in as arguments, so the result
                // still holds {0} for the DirectionID literal and {1} for the direction filter,
                // which are filled later. Ingress rows take the interface from InterfaceIDRx and
                // put the measure in TotalDataIngress, with 0 for egress.
                netFlowInterfacesSelectQuery = string.Format(@"
        SELECT
			{1} AS DirectionID,
			[DTTOPXXINTERFACENODESELECT]
			SUM(TotalDataIngress) AS TotalDataIngress,
	        SUM(TotalDataEgress) AS TotalDataEgress
		FROM
		(
			 {0}
		) TopXXTable
        [DTJOIN]
        WHERE (1=1) [JOINFILTERS] {2}
        [CONDITIONGROUPBYCLAUSE] [DTTOPXXINTERFACENODEGROUP]
",
                    string.Format(@"
            SELECT 
				{0} AS InterfaceID,
				{1} AS TotalDataIngress,
				{2} AS TotalDataEgress,
				*
			 FROM 
				 ' + @TableName + @WithNoLock + '
             WHERE [FLOWFILTERS]   
",
                        "InterfaceIDRx",
                        totalTxVariable,
                        "0"),
                    "{0}",
                    "{1}");
            }

            // Egress mirrors ingress, using InterfaceIDTx and putting the measure in
            // TotalDataEgress. With both flags set, each direction gets a row per interface side.
            if (filters.Egress)
            {
                // if ingress filters are applied, add Union ALL
                if (filters.Ingress)
                {
                    netFlowInterfacesSelectQuery += @"
        UNION ALL" + Environment.NewLine;
                }

                netFlowInterfacesSelectQuery += string.Format(@"
        SELECT
			{1} AS DirectionID,
			[DTTOPXXINTERFACENODESELECT]
			SUM(TotalDataIngress) AS TotalDataIngress,
	        SUM(TotalDataEgress) AS TotalDataEgress
		FROM
		(
			 {0}
		) TopXXTable
        [DTJOIN]
        WHERE (1=1) [JOINFILTERS] {2}
        [CONDITIONGROUPBYCLAUSE] [DTTOPXXINTERFACENODEGROUP]
",
                    string.Format(@"
            SELECT 
				{0} AS InterfaceID,
				{1} AS TotalDataIngress,
				{2} AS TotalDataEgress,
				*
			 FROM 
				 ' + @TableName + @WithNoLock + '
             WHERE [FLOWFILTERS]   
",
                        "InterfaceIDTx",
                        "0",
                        totalTxVariable),
                    "{0}",
                    "{1}");

            }

            // The direction literals use doubled quotes because this SQL ends up inside the @cmd
            // string literal. That is also why the inner select breaks out with ' + @TableName +
            // '.
            string innerSQL = string.Empty;

            // ReSharper disable once InconsistentNaming
            const string javascriptTramsferredData = "''Transferred''";

            if (returnAsTransferred == false)
            {
                // At least one of rx or tx is needed here, or no SELECT would be produced.
                if (!(rx || tx))
                {
                    throw new System.InvalidOperationException("Rx or Tx has to be true in case returnAsTransferred is false.");
                }

                // ReSharper disable once InconsistentNaming
                const string javascriptReceivedData = "''Received''";

                // ReSharper disable once InconsistentNaming
                const string javascriptTransmittedData = "''Transmitted''";

                var receivedFilter = "[DTFILTER_DST]";
                var transmittedFilter = "[DTFILTER_SRC]";

                // an interface view needs no direction filter
                if (filters.ViewDefinitionFilter is InterfaceFilter)
                {
                    receivedFilter = string.Empty;
                    transmittedFilter = string.Empty;
                }

                if (rx)
                {
                    // Fills {0} with the direction name and {1} with its filter token. For
                    // example, with rx and tx both set and both interface sides, the result holds
                    // four SELECTs joined by UNION ALL.
                    innerSQL = string.Format(netFlowInterfacesSelectQuery, javascriptReceivedData, receivedFilter);
                }

                if (tx)
                {
                    if (rx)
                    {
                        // concat with previous
                        innerSQL += @"
        UNION ALL" + Environment.NewLine;
                    }

                    innerSQL += string.Format(netFlowInterfacesSelectQuery, javascriptTransmittedData, transmittedFilter);
                }

            }
            else
            {
                innerSQL = string.Format(netFlowInterfacesSelectQuery, javascriptTramsferredData, string.Empty);
            }

            // The inner GROUP BY keyword appears only when a top key is given. With no top key,
            // the clause placeholder becomes empty.
            var temporaryDumpngQuery = innerSQL.Replace("[CONDITIONGROUPBYCLAUSE]", string.IsNullOrEmpty(topKey) ? string.Empty : "GROUP BY");

            // Each quote in topKey becomes four, because the value sits inside a ''...'' literal
            // that is itself within the @cmd literal. For example, a'b is written as a''''b and
            // executes as 'a''b'.
            var topKeyWhere = string.IsNullOrEmpty(topKey) ? string.Empty : string.Format("(DirectionID = ''{0}'')", topKey.Replace("'", "''''"));
            // GetTopQueryOuterSelect receives the top-key condition and " AND". The remaining {0}
            // is then filled with the direction selects, so the whole block appends one SELECT
            // onto @cmd.
            var netFlowInterfacesOuterSelect = string.Format(SqlTemplates.GetTopQueryOuterSelect(@"
SET @cmd = @cmd + '
    SELECT
		DirectionID,
        [DTINTERFACENODESELECT]
		SUM(TotalDataIngress + TotalDataEgress) AS TotalData,
        SUM(TotalDataIngress) AS TotalDataIngress,
        SUM(TotalDataEgress) AS TotalDataEgress 
    FROM
    (
        {0}

    ) AS A
    WHERE (TotalDataIngress IS NOT NULL) [DTTOPKEYWHERE]
    GROUP BY DirectionID [DTINTERFACENODEGROUP]
';",
                topKeyWhere, " AND"), temporaryDumpngQuery);

            sqlQuery.Append(@"

--Temp tables creation");

            // Create the Temp tables that will hold the aggregated and time series data
            sqlQuery.Append(
@"
--Temp tables creation
-- Aggregate table
CREATE TABLE #TopTransferredDataPre
(
    DirectionID VARCHAR(12),
	InterfaceID int NULL,
    NodeID int NULL,
	TotalData bigint NOT NULL,
    TotalDataIngress bigint NOT NULL,
    TotalDataEgress bigint NOT NULL
)
");

            // The cursor walks the tables returned by swsp_NetFlowGetParametersForDALs for the
            // date range, nodes and interfaces. Only the three NetFlowSummary tables are read WITH
            // (NOLOCK). Each pass runs INSERT INTO the temp table plus the outer select.
            sqlQuery.Append(@"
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


            // Final aggregation query
            sqlQuery.Replace("[DTDUMPINGTABLE]", "#TopTransferredDataPre");
            // This must run after the loop text is appended, because [DTDUMPINGCOMMAND] only
            // exists in the builder from then on.
            sqlQuery.Replace("[DTDUMPINGCOMMAND]", netFlowInterfacesOuterSelect);

            // Maps each DirectionID to a localized name. Resource quotes are doubled so the text
            // stays a valid N'' literal. TotalBytes holds whichever measure was chosen, and the
            // HAVING drops any group row with a NULL DirectionID, such as a rollup total.
            sqlQuery.Append(@"
-- Select From Aggregate and Join
-- first union is not present
SELECT 
    FlowStats.DirectionID,
    CASE FlowStats.DirectionID
        WHEN 'Transferred' THEN N'" + ValteMex.Netflow.Strings.Resources.TransferredData_Transferred.Replace("'", "''") + @"'        
        WHEN 'Transmitted' THEN N'" + ValteMex.Netflow.Strings.Resources.TransferredData_Transmitted.Replace("'", "''") + @"'
        WHEN 'Received' THEN N'" + ValteMex.Netflow.Strings.Resources.TransferredData_Received.Replace("'", "''") + @"'
    END AS DirectionName,
    NodeID, 
    InterfaceID,
    SUM(TotalData) AS TotalBytes,
    0 AS TotalPackets,
    SUM(TotalDataIngress) AS TotalBytesIngress, 
    SUM(TotalDataEgress) AS TotalBytesEgress 
FROM
    #TopTransferredDataPre AS FlowStats
GROUP BY 
    FlowStats.DirectionID,
    NodeID, 
    InterfaceID
    [DTWITHROLLUP]
HAVING
(
    FlowStats.DirectionID IS NOT NULL
)
ORDER BY TotalBytes DESC, NodeID, InterfaceID");

            // Always drop temp table
            sqlQuery.Append(@"
DROP TABLE #TopTransferredDataPre");

            // Remaining tokens such as dates, nodes, filters and rollup are left to
            // FinalizeUnifiedQuery, which also gets the count, the absolute flag and the top key.
            string sql = SqlTemplates.FinalizeUnifiedQuery(sqlQuery.ToString(), filters, topCount, isAbsolute, topKey);

            // Remove unused group by
            sql = sql.Replace("GROUP BY ,", "GROUP BY ");
            return sql;
        }

        /// <summary>
        /// Builds one SELECT per direction over the detail source, grouped by time. The ids
        /// argument is not read here.
        /// </summary>
        public string BuildDetailDataQuery(IFilterCollection filters, bool tx, bool rx, ArrayList ids, bool absolute)
        {
            // declare SQL
            string detailQuery = string.Empty;

            // when fetching bi-directional traffic as transferred => this will be ignored
            if (returnAsTransferred == false)
            {
                // ReSharper disable once InconsistentNaming
                const string javascriptReceivedData = "''Received''";

                // ReSharper disable once InconsistentNaming
                const string javascriptTransmittedData = "''Transmitted''";

                // check that tx or rx is selected - at least one type has to be selected
                if (!(rx || tx))
                {
                    // As in the top query, a direction-split report with neither flag set cannot
                    // produce a SELECT.
                    throw new System.InvalidOperationException("Rx or Tx has to be true in case returnAsTransferred is false.");
                }

                var receivedFilter = "[DTFILTER_DST]";
                var transmittedFilter = "[DTFILTER_SRC]";

                // an interface view needs no direction filter
                if (filters.ViewDefinitionFilter is InterfaceFilter)
                {
                    receivedFilter = string.Empty;
                    transmittedFilter = string.Empty;
                }

                if (rx)
                {
                    detailQuery = string.Format(@"
SELECT {0} AS DirectionID, [DTFIELD] as StartTime, [SUM_TEMPLATE]
FROM [DTDATA]
[DTJOIN]
WHERE  (1=1) [JOINFILTERS] {1}
GROUP BY [DTFIELDGROUPING]
", javascriptReceivedData, receivedFilter);
                }

                if (tx)
                {
                    if (rx)
                    {
                        // Direction SELECTs are stacked with UNION ALL, so each row keeps its
                        // DirectionID.
                        detailQuery += string.Format("{0}{0}UNION ALL{0}{0}", Environment.NewLine);
                    }

                    detailQuery += string.Format(@"
SELECT {0} AS DirectionID, [DTFIELD] as StartTime, [SUM_TEMPLATE]
FROM [DTDATA]
[DTJOIN]
WHERE  (1=1) [JOINFILTERS] {1}
GROUP BY [DTFIELDGROUPING]
", javascriptTransmittedData, transmittedFilter);
                }
            }
            else
            {
                detailQuery = string.Format(@"
SELECT {0} AS DirectionID, [DTFIELD] as StartTime, [SUM_TEMPLATE]
FROM [DTDATA]
[DTJOIN]
WHERE  (1=1) [JOINFILTERS] {1}
GROUP BY [DTFIELDGROUPING]
", "''Transferred''", string.Empty);
            }

            if (absolute)
            {
                // WITH ROLLUP adds a row per StartTime with a NULL DirectionID holding the sum
                // over directions. HAVING removes only the grand total. For example, Received 100
                // and Transmitted 50 at one StartTime add a row of NULL with 150.
                detailQuery = string.Format(@"
SELECT DirectionID, StartTime, SUM(TotalBytes) AS TotalBytes
FROM 
(
    {0}
) A
GROUP BY StartTime, DirectionID WITH ROLLUP
HAVING StartTime IS NOT NULL
", detailQuery);
            }

            // Packet mode still aliases to TotalBytes, so the wrapping and final selects work
            // unchanged.
            var totalBytes = transferredDataType == TransferredDataType.Bytes ? "SUM(TotalBytes) AS TotalBytes" : "SUM(TotalPackets) AS TotalBytes";
            detailQuery = detailQuery.Replace("[SUM_TEMPLATE]", totalBytes);
            detailQuery = detailQuery.Replace("[DTDATA]", SqlTemplates.GetDetailInnerTopXxSelect());

            // FinalizeDetailQuery gets the outer report text, the Direction column definition for
            // the dumped table, and the filters. [INNERQUERY] and the dump tokens are resolved
            // there.
            var sql = SqlTemplates.FinalizeDetailQuery(detailQuery,
        @"
-- Transferred Bytes/Packets Detail Report
-- [DTFILTERSID]

[INNERQUERY]

SELECT FlowStats.Direction AS DirectionID, StartTime, SUM(TotalBytes) AS TotalBytes FROM
    [DTDUMPEDTABLE]
AS FlowStats
GROUP BY FlowStats.Direction, StartTime
ORDER BY StartTime

[DTDETAILDUMPTEARDOWN]
", "Direction VARCHAR(12)", filters);

            return sql;
        }

        /// <summary>
        /// Missing keys throw ArgumentNullException named after the key. Enum.Parse accepts member
        /// names or numbers, and bool.Parse accepts true or false in any case, otherwise
        /// FormatException. A number outside the enum is treated as Packets by the ternaries.
        /// </summary>
        private void PopulateCustomArguments(Dictionary<string, string> customArguments)
        {
            string temp;
            if (customArguments.TryGetValue("TransferredDataType", out temp))
            {
                transferredDataType = (TransferredDataType)Enum.Parse(typeof(TransferredDataType), temp);
            }
            else
            {
                throw new ArgumentNullException("TransferredDataType");
            }

            if (customArguments.TryGetValue("ReturnAsTransferred", out temp))
            {
                returnAsTransferred = bool.Parse(temp);
            }
            else
            {
                throw new ArgumentNullException("ReturnAsTransferred");
            }
        }

        #region implemented abstract members of ReportingDALBase
        /// <summary>
        /// Arguments are loaded first, because BuildDetailDataQuery depends on both fields.
        /// </summary>
        protected override string BuildDetailQuery(IFilterCollection filters, bool includeAbsolute, bool tx, bool rx, ArrayList ids, Dictionary<string, string> customArguments)
        {
            PopulateCustomArguments(customArguments);
            return this.BuildDetailDataQuery(filters, tx, rx, ids, includeAbsolute);
        }

        /// <summary>
        /// Arguments are loaded first, because BuildUnifiedQuery depends on both fields.
        /// </summary>
        protected override string BuildTopQuery(IFilterCollection filters, int count, bool tx, bool rx, Dictionary<string, string> customArguments, bool isAbsolute, string topKey)
        {
            PopulateCustomArguments(customArguments);
            return this.BuildUnifiedQuery(filters, count, tx, rx, isAbsolute, topKey);
        }
        #endregion
    }
}
