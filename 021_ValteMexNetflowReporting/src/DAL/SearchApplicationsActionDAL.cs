/*
 * Builds and runs T-SQL that finds applications by port or name and lists the node and interface
 * each was seen on. The accelerated path queries NetFlowSearchByPort directly. The other path
 * collects matching app IDs into #AppIDs. It loops over the tables returned by
 * dbo.swsp_NetFlowGetParametersForDALs, dumping matches into #SearchResults through dynamic SQL,
 * then joins names and captions. The search text is embedded in the SQL: '*' becomes the LIKE
 * wildcard '%' and single quotes are stripped.
 */
namespace ValteMex.Netflow.Reporting.DAL
{
    using ValteMex.Netflow.Reporting.Common.Filters;
    using ValteMex.Netflow.Reporting.Filters;
    using ValteMex.Netflow.Reporting.Filters.SQL;
    using ValteMex.Netflow.Reporting.ReportingDAL;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;
    
    /// <summary>
    /// Finds applications on the NetFlow sources.
    /// It will query all applications for the given sources.
    /// </summary>
    internal class SearchApplicationsActionDAL
    {    
        #region Implementation

        public IEnumerable<IDataRecord> GetSearchApplicationsDetails(string field, string searchStr, int maxSearchResults)
        {
            // Uses no time filter and always takes the accelerated path.
            return GetSearchApplicationsDetails(field, searchStr, maxSearchResults, null, true);
        }

        public IEnumerable<IDataRecord> GetSearchApplicationsDetails(string field, string searchStr, int maxSearchResults, ITimePeriodFilter timePeriodFilter, bool useAcceleratedSearch)
        {
            string query;
            if (useAcceleratedSearch)
                query = BuildSearchApplicationsAcceleratedQuery(field, searchStr, maxSearchResults);
            else
                query = BuildSeachApplicationsQuery(field, searchStr, maxSearchResults, timePeriodFilter);
            return SqlReportingHelper.GetData(query);
        }


        /// <summary>
        /// Accepts every input and reports an empty error message.
        /// </summary>
        public bool IsSearchQueryValid(string field, string searchStr, out string errorMessage)
        {
            errorMessage = string.Empty;
            return true;
        }
        #endregion

        #region Implementation details

        private string BuildSeachApplicationsQuery(string searchBy, string searchString, int maxSearchResults, ITimePeriodFilter timePeriodFilter)
        {
            // For example "http*" becomes "http%", and "O'Brien" becomes "OBrien".
            searchString = searchString.Replace("*", "%");
            searchString = searchString.Replace("'", string.Empty);

            string appIDsWhere;
            int port;
            if (searchBy == "Port")
            {
                // A numeric port such as 8080 matches exactly. The appended IF block runs after
                // the INSERT and, if no application matched, adds a row with AppID and MapTo both
                // 8080 so the bare port can still be found.
                if(int.TryParse(searchString, out port) )
                {
                    appIDsWhere = string.Format(
@"Port = {0}
IF (SELECT COUNT(*) FROM #AppIDs) = 0
BEGIN
	INSERT INTO #AppIDs(AppID, MapTo) VALUES({0}, {0})
END
", port);
                }
                else
                {
                    // Non-numeric text keeps wildcards, e.g. "80%" gives Port LIKE '80%'.
                    appIDsWhere = string.Format("Port LIKE '{0}'", searchString);
                }
            }             
            else if (searchBy == "AppName")
                appIDsWhere = string.Format("AppName LIKE N'{0}'", searchString);
            else throw new System.InvalidOperationException("Unknown searchBy condition " + searchBy);


            StringBuilder sql = new StringBuilder();
            sql.AppendLine("-- Search applications query");

            //searching all IDs
            sql.Append( String.Format (@"
CREATE TABLE #AppIDs (AppID int NOT NULL PRIMARY KEY, MapTo int NULL)
INSERT INTO #AppIDs
SELECT DISTINCT ap.AppID, ap.MapTo
FROM NetFlowApps ap
JOIN NetFlowAppPorts pp ON ap.AppID=pp.AppID
WHERE {0}

CREATE TABLE #SearchResults
(
    AppID int NOT NULL,
    InterfaceID int NULL,
    NodeID int NULL
)
",appIDsWhere));

            //Filters handling
            var filtersSqlWhere = FilterSqlBuilder.GetSqlWhere(timePeriodFilter); 
            // The filter text ends up inside a quoted literal assigned to @cmd and run by EXEC, so
            // its quotes must be doubled.
            filtersSqlWhere = filtersSqlWhere.Replace("'", "''");

            //searching though data
            string dataDumpingCommand =  @"
SET @cmd = @cmd + '
SELECT DISTINCT TOP {1}
	pp.AppID,
	ns.InterfaceID,
	NodeID
FROM ' + @TableName + ' AS TopXXTable '+ @WithNoLock +'
--joining with limitations information for top table
INNER JOIN #NetflowSources ns ON (ns.InterfaceID = TopXXTable.InterfaceIDRx) OR (ns.InterfaceID = TopXXTable.InterfaceIDTx)
JOIN #AppIDs pp ON (pp.MapTo = TopXXTable.SourcePort) OR (pp.MapTo = TopXXTable.DestPort)
WHERE {0}'
";

            // Only the dumping placeholders are replaced in this method; the date, node, interface
            // and filter placeholders are left for SqlTemplates.FinalizeDataDumpingQuery. Summary
            // tables 1 to 3 are read WITH (NOLOCK), and others are not.
            sql.Append(@"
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
            sql.Replace("[DTDUMPINGTABLE]", "#SearchResults");
            // TOP applies to each table separately, so with three tables and a limit of 50,
            // #SearchResults can hold up to 150 rows before the final TOP 50.
            sql.Replace("[DTDUMPINGCOMMAND]", string.Format(dataDumpingCommand, filtersSqlWhere, maxSearchResults));

            //renaming and joining tables
            sql.AppendFormat(@"
SELECT DISTINCT TOP {0}
        COALESCE(ap.MapTo, sr.AppID) AS ItemID,
        COALESCE(ap.AppName, 'Application ' + CONVERT(varchar, sr.AppID)) AS ItemName,
        n.Caption NodeCaption, i.Caption InterfaceCaption,
        n.NodeID, i.InterfaceID
FROM #SearchResults sr
    LEFT JOIN NetFlowApps ap ON sr.AppID = ap.AppID
    JOIN Interfaces i ON i.InterfaceID = sr.InterfaceID
    JOIN Nodes n ON n.NodeID = sr.NodeID
ORDER BY ItemName, NodeCaption, InterfaceCaption

DROP TABLE #AppIDs
DROP TABLE #SearchResults
", maxSearchResults);

            // The time period filter is wrapped in a filter collection so that
            // FinalizeDataDumpingQuery can fill in the time-related placeholders.
            var timeFilters = new UniversalFilterCollection(new List<INetflowFilter>() { timePeriodFilter }, FiltersNameProvider.Instance, FiltersParser.Instance);
            var finalSql = SqlTemplates.AppendLimitations(
                SqlTemplates.FinalizeDataDumpingQuery(sql.ToString(), timeFilters, null), null);

            return finalSql;
        }

        private string BuildSearchApplicationsAcceleratedQuery(string field, string searchStr, int maxSearchResults)
        {
            // The field is inserted as a column name, so only the two known names are accepted.
            if (field != "Port" && field != "AppName")
                throw new System.InvalidOperationException("Unknown searchBy condition " + field);

            searchStr = searchStr.Replace("*", "%");
            searchStr = searchStr.Replace("'", string.Empty);
            // {0} limits only the app ID list, not the final rows. For Port, {3} becomes app.Port
            // to name NetFlowAppPorts explicitly in the second query, which also reads
            // NetFlowSearchByPort.
            string sql = string.Format(
@"
-- SearchApplicationsActionDAL

DECLARE @AppIDs TABLE (AppID int NOT NULL PRIMARY KEY);

INSERT INTO @AppIDs
SELECT DISTINCT TOP {0} ap.AppID
    FROM NetFlowApps ap
        JOIN NetFlowAppPorts pp ON ap.AppID=pp.AppID
    WHERE {1} LIKE N'{2}'
--
SELECT DISTINCT ap.MapTo AS ItemID,
       ap.AppName AS ItemName,
        n.Caption NodeCaption, i.Caption InterfaceCaption,    
        n.NodeID, i.InterfaceID
FROM NetFlowSearchByPort np    
    JOIN NetFlowApps ap ON ap.MapTo = np.Port
    JOIN NetFlowAppPorts app ON ap.AppID = app.AppID
    JOIN @AppIDs pp ON ap.AppID = pp.AppID
    INNER JOIN #NetflowSources ns ON ns.InterfaceID = np.InterfaceId
    JOIN Interfaces i ON i.InterfaceID = np.InterfaceId
    JOIN Nodes n ON n.NodeID = i.NodeID    
WHERE {3} LIKE N'{2}'
ORDER BY AppName, NodeCaption, InterfaceCaption
", maxSearchResults, field, searchStr, field == "Port" ? "app.Port" : field);

            var finalSql = SqlTemplates.AppendLimitations(sql, null);
            return finalSql; 
        }
        #endregion
    }
}
