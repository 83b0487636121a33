/*
 * Builds T-SQL text for class-based QoS reports by replacing tokens in fixed batch templates. It
 * produces a top query that ranks class maps by bytes over the period, a detail query that splits
 * the period into intervals, and a configuration-details query that runs directly through
 * SqlReportingHelper.GetData. The overrides read the StatsID custom argument and pass it to the
 * private builders. Those builders share BuildCbqosFilter for the extra WHERE conditions on
 * interface, node, direction, policy ids and statistic name. When a class-map filter is present,
 * the top batch first fills a #PolicyIds temp table and drops it at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.Common;
using ValteMex.Netflow.Reporting.Filters;


namespace ValteMex.Netflow.Reporting.ReportingDAL
{
    public class CBQoSDAL : ReportingDALBase
    {
        protected override bool IdsRequired
        {
            get { return false; }
        }

        /// <summary>
        /// Grouped totals per interface, policy and class name go into #TopClass through
        /// sp_executesql. A second select then adds each row's latest polled value and an IsParent
        /// bit, and the batch drops the temp tables. A topCount of -1 leaves out the TOP clause, so
        /// every grouped row is returned.
        /// </summary>
        private static string BuildCbqosTopQuery(IFilterCollection filters, int topCount, bool tx, bool rx, string statId)
        {

            DateTime d = filters.PeriodFilter.StartTime;
            // The "s" format gives an ISO 8601 yyyy-MM-ddTHH:mm:ss string, which is quoted into
            // the batch as a literal.
            string start = d.ToString("s");
            string end = filters.PeriodFilter.EndTime.ToString("s");
            // ids is null here, so a class-map filter becomes the #PolicyIds condition instead of
            // an explicit id list.
            string filterSQL = BuildCbqosFilter(filters, null, tx, rx, statId);
            // This is a statement that appends to @cmd, so it must land between the "SELECT "
            // start and the column list, where [TOPCLAUSE] sits.
            string topClause = topCount != -1 ? string.Format(@"SET @cmd = @cmd + N'TOP {0}';", topCount) : string.Empty;

            string policyIds = GetPolicyIdsQuery(filters);
            // The drop text is non-empty exactly when policyIds is non-empty, so the temp table is
            // only dropped when it was created.
            string dropPolicyIds = GetDropPolicyIds(policyIds);

            // The tokens @StartDate and @EndDate become quoted literals, while @Start and @End
            // inside @cmd stay as sp_executesql parameters because the replaced names are longer.
            // [PolicyDateRestriction] is replaced last, so the "@End" it inserts is not rewritten.
            // IsParent casts a child count to bit, so any count above zero gives 1, and a row with
            // CMObjectIndex 0 never counts as a parent.
            var query = @"
CREATE TABLE #TopClass
(
	InterfaceID INT,
	CMID INT,
    PMID INT,
	ClassName nvarchar(100) COLLATE database_default,
	TotalBytes NUMERIC(20,0),
	Direction INT,
	PolicyName nvarchar(100) COLLATE database_default,
	StatsID int,
    CMObjectIndex int,
    ParentCMObjectIndex int,
    FullPath nvarchar(MAX) COLLATE database_default
)

[POLICYIDS]

DECLARE @cmd AS nvarchar(MAX)
DECLARE @span AS BIGINT
DECLARE @PollInterval INT

SELECT @PollInterval = ISNULL(Value,300) FROM NetFlowGlobalSettings WHERE KeyName = 'CBQoSPollingInterval'
SET @span = DATEDIFF(second, @StartDate, @EndDate)		

SET @cmd = N'
INSERT INTO #TopClass 
SELECT ';

[TOPCLAUSE]

SET @cmd = @cmd + N' p.InterfaceID, p.PolicyID as CMID, MAX(p.PMID) as PMID,
		cm.CMName as ClassName, 
		SUM(dbo.GetBytesForPolicyClassMap(@Start, @End, @PollInterval, s.StartDate, s.EndDate, s.Value)) as TotalBytes, 
		MAX(p.Direction) as Direction, 
		MAX(pm.PolicyName) as PolicyName,
		MAX(s.StatsID) as StatsID,
        MAX(ISNULL(p.CMObjectIndex, 0)) as CMObjectIndex,
        MAX(ISNULL(p.ParentCMObjectIndex, 0)) as ParentCMObjectIndex,
        MAX(dbo.nta_CbqosGetPathForPolicyId(p.PolicyID)) AS FullPath
FROM cbQoSStats s
	JOIN cbQoSStatsDescription d ON d.StatsID = s.StatsID			
		JOIN cbQoSPolicy p ON p.PolicyID = s.PolicyID [PolicyDateRestriction]
			JOIN cbQoSClassMap cm ON cm.CMID = p.CMID
			JOIN cbQoSPolicyMap pm ON pm.PMID = p.PMID
WHERE @Start <= s.EndDate AND @End >= s.StartDate @FilterSQL @AccountLimitation
	GROUP BY p.InterfaceID, p.PolicyID, cm.CMName

ORDER BY TotalBytes DESC';


EXEC sp_executesql @cmd, N'@Start smalldatetime, @End smalldatetime, @PollInterval int', @Start=@StartDate, @End = @EndDate, @PollInterval = @PollInterval


    
SET @cmd = '
SELECT tc.CMID As ClassID, tc.PMID AS PolicyMapID, tc.ClassName, tc.TotalBytes, tc.Direction, tc.PolicyName, tc.CMObjectIndex AS ObjectIndex, tc.ParentCMObjectIndex AS ParentObjectIndex,
       tc.FullPath,
       s.Value as LastPolledValue,
       ' + STR(@PollInterval) + ' as LastPolledIntervalLength,
       CAST((SELECT COUNT(*) FROM #TopClass tcc WHERE tc.CMObjectIndex<>0 AND tcc.ParentCMObjectIndex=tc.CMObjectIndex) AS bit) AS IsParent
FROM #TopClass  tc
    	LEFT JOIN cbQoSStats s ON s.PolicyID = tc.CMID AND tc.StatsID = s.StatsID AND
            s.StartDate = (SELECT MAX(StartDate) FROM cbQoSStats WHERE cbQoSStats.PolicyID=tc.CMID AND cbQoSStats.StatsID=tc.StatsID)
WHERE 0=0 @AccountLimitation
ORDER BY TotalBytes DESC'

EXEC (@cmd)

[DROPPOLICYIDS]
DROP TABLE #TopClass
".Replace("@StartDate", "'"+start+"'")
    .Replace("@EndDate", "'"+end+"'")
    .Replace("@TopCount", topCount.ToString())
    .Replace("@FilterSQL", filterSQL)
    .Replace("@AccountLimitation", string.Empty)
    .Replace("[POLICYIDS]", policyIds)
    .Replace("[DROPPOLICYIDS]", dropPolicyIds)
    .Replace("[TOPCLAUSE]", topClause)
    .Replace("[PolicyDateRestriction]", GetPolicyDateRestriction(filters))
    ;

            return query;
        }

        /// <summary>
        /// The period is cut into slices that are SampleMinutes long, and each slice inserts into
        /// #DetailClass labelled with the slice end. The totals are then summed per StartTime and
        /// class. For example, 60 minutes with 15-minute samples gives 60/15+1 = 5 passes: slices
        /// end at 15, 30, 45 and 60, and the fifth would end at 75, past the end. That fifth slice
        /// is clipped to the end, runs from 60 to 60, and stops the loop.
        /// </summary>
        private static string BuildCbqosDetailQuery(IFilterCollection filters, ArrayList ids, bool tx, bool rx, string statId, bool includeAbsolute)
        {
            DateTime d = filters.PeriodFilter.StartTime;
            string start = d.ToString("s");
            string end = filters.PeriodFilter.EndTime.ToString("s");
            // Unlike the top query, the explicit ids passed here become a PolicyID IN list.
            string filterSQL = BuildCbqosFilter(filters, ids, tx, rx, statId);

            var query = @"
DECLARE @cmd AS nvarchar(MAX)
DECLARE @PollInterval INT
SELECT @PollInterval = ISNULL(Value,300) FROM NetFlowGlobalSettings WHERE KeyName = 'CBQoSPollingInterval'

DECLARE @StartInterval AS INT
DECLARE @NumIntervals AS INT
DECLARE @DetailIntervalCount AS INT

SET @StartInterval = 1
SET @NumIntervals = 1

-- compute number of intervals
SET @DetailIntervalCount = (DATEDIFF(minute, @StartDate, @EndDate)/@DetailIntervalLength) +1;		

-- resest that we do not need latest 2 intervals in next step
SET @NumIntervals = @DetailIntervalCount

IF (@DetailIntervalCount > 0 ) 
BEGIN
	DECLARE @Start As varchar(20)
	DECLARE @End As varchar(20)
	DECLARE @TmpDate As varchar(20)

	SET @Start = @StartDate
	SET @End = @EndDate    

	CREATE TABLE #DetailClass
	(
		StartTime DateTime,
		ClassID int,	
		ClassName NVARCHAR(100) COLLATE database_default,
		TotalBytes NUMERIC(20,0)
	)

	-- generate DETAIL query
	WHILE( @NumIntervals > 0 )
	BEGIN		
		SET @Start = DATEADD(minute, (@StartInterval -1)* @DetailIntervalLength, @StartDate)
		SET @End = DATEADD(minute, @DetailIntervalLength, @Start)		
		
        IF( @End > CAST( @EndDate as datetime) )
		BEGIN
            SET @End = @EndDate;
			SET @NumIntervals = 0;
		END

		SET @cmd = N'
		INSERT INTO #DetailClass
		SELECT @End As StartTime,
			   p.PolicyID As ClassID,
			   cm.CMName As ClassName,
			   dbo.GetBytesForPolicyClassMap(@Start,@End, @PollInterval, s.StartDate, s.EndDate, s.Value) AS TotalBytes
		FROM cbQoSStats	s 	 		
			JOIN cbQoSStatsDescription d ON d.StatsID = s.StatsID	
				JOIN cbQoSPolicy p ON p.PolicyID = s.PolicyID
					JOIN cbQoSPolicyMap pm ON pm.PMID = p.PMID
					JOIN cbQoSClassMap cm ON cm.CMID = p.CMID
		WHERE @Start <= s.EndDate AND @End >= s.StartDate @FilterSQL @AccountLimitation'
		
		EXEC sp_executesql @cmd, N'@Start smalldatetime, @End smalldatetime, @PollInterval int', @Start=@Start, @End = @End, @PollInterval = @PollInterval
		
		-- next interval			
		SET @NumIntervals = @NumIntervals - 1
		SET @StartInterval = @StartInterval + 1
	END

	SET @cmd = N'SELECT ClassID, StartTime, SUM(TotalBytes) AS TotalBytes
	FROM #DetailClass
	GROUP BY StartTime, ClassID '

    [INCLUDEABSOLUTE]
	
	EXEC (@cmd)

	DROP TABLE #DetailClass
END
"
    .Replace("@StartDate", "'"+start+"'")
    .Replace("@EndDate", "'"+end+"'")
    .Replace("@FilterSQL", filterSQL)
    .Replace("@AccountLimitation", string.Empty)
    .Replace("@DetailIntervalLength", filters.PeriodFilterDb().SampleMinutes.ToString());


            // WITH ROLLUP adds a subtotal row per StartTime with ClassID NULL, plus one
            // grand-total row. HAVING StartTime IS NOT NULL removes only the grand total, so
            // absolute per-interval totals remain beside the per-class rows.
            var includeAbsoluteQueryPart = includeAbsolute ? "SET @cmd = @cmd + N' WITH ROLLUP HAVING StartTime IS NOT NULL'" : string.Empty;
            query = query.Replace("[INCLUDEABSOLUTE]", includeAbsoluteQueryPart);

            return query;
        }

        /// <summary>
        /// Only the first class-map filter is used. Its ClassID feeds a SELECT INTO that creates
        /// #PolicyIds; without such a filter this returns "".
        /// </summary>
        private static string GetPolicyIdsQuery(IEnumerable<INetflowFilter> filters)
        {
            var policyFilter = filters.OfType<INetflowCBQoSClassMapFilter>().FirstOrDefault();
            if (policyFilter != null)
            {
                return string.Format("SELECT * INTO #PolicyIds FROM dbo.nta_CbqosGetParentPolicyIdsForPolicyId({0}) ", policyFilter.ClassID);
            }

            return string.Empty;
        }

        private static string GetPolicyDateRestriction(IEnumerable<INetflowFilter> filters)
        {
            var policyFilter = filters.OfType<INetflowCBQoSClassMapFilter>().FirstOrDefault();
            if (policyFilter != null)
            {
                return string.Empty; ////Use all policies if they are specific one is specified
            }

            return "AND p.StartDate <= @End AND p.EndDate >= @End"; ////Use only the correct policies
        }

        private static string GetDropPolicyIds(string policyIds)
        {
            if (string.IsNullOrEmpty(policyIds))
            {
                return string.Empty;
            }

            return "DROP TABLE #PolicyIds";
        }

        /// <summary>
        /// Builds " AND ..." conditions that follow the date-overlap test in the dynamic WHERE.
        /// Interface and node ids are collected as comma-terminated lists, and the last comma is
        /// removed. For example, interfaces 5 and 9 give "5,9," and then " AND p.InterfaceID IN
        /// (5,9)".
        /// </summary>
        private static string BuildCbqosFilter(IFilterCollection filters, ArrayList ids, bool tx, bool rx, string statId)
        {
            var baseFilter = new StringBuilder();

            var nodeFilters = new StringBuilder();
            var interfaceFilters = new StringBuilder();

            foreach (INetflowFilter f in filters)
            {
                if (f is INetflowInterfaceFilter)
                {
                    interfaceFilters.AppendFormat("{0},", (f as INetflowInterfaceFilter).InterfaceID);
                }
                else if (f is INetflowSourceFilter)
                {
                    nodeFilters.AppendFormat("{0},", (f as INetflowSourceFilter).NodeID);
                }
                else if (ids == null && f is INetflowCBQoSClassMapFilter) ////If top level properties are expanded, we want to see not only that specific class map/policy, but the whole tree including child ones, so get those additional policyIds in different way
                {
                    // One such condition is appended for each class-map filter, and only when no
                    // explicit ids are given.
                    baseFilter.AppendFormat(" AND p.PolicyID IN (SELECT DISTINCT PolicyID FROM #PolicyIds)");
                }
            }

            // Direction is left open only when both tx and rx are set. Otherwise rx alone gives 1,
            // and any other case gives 2, including when both are false.
            if (!tx || !rx)
            {
                baseFilter.AppendFormat(" AND p.Direction={0} ", rx ? "1" : "2");
            }

            // The report source adds to the same lists as the per-filter loop: an interface source
            // adds its interface, and any other source adds its node.
            if (filters.NetflowSource != null)
            {
                if (filters.NetflowSource is INetflowInterfaceFilter)
                {
                    interfaceFilters.AppendFormat("{0},", (filters.NetflowSource as INetflowInterfaceFilter).InterfaceID);
                }
                else
                {
                    nodeFilters.AppendFormat("{0},", filters.NetflowSource.NodeID);
                }
            }

            if (interfaceFilters.Length > 0)
            {
                interfaceFilters.Remove(interfaceFilters.Length - 1, 1);
                baseFilter.AppendFormat(" AND p.InterfaceID IN ({0})", interfaceFilters.ToString());
            }

            if (nodeFilters.Length > 0)
            {
                nodeFilters.Remove(nodeFilters.Length - 1, 1);
                baseFilter.AppendFormat(" AND p.NodeID IN ({0})", nodeFilters.ToString());
            }

            // Each id goes through Convert.ToInt64 with the invariant culture, so the list holds
            // only integers, and a non-numeric entry throws. For example, ids {3, "7"} give " AND
            // p.PolicyID IN ( 3,7 ) ".
            if (ids != null && ids.Count > 0)
            {
                baseFilter.Append(" AND p.PolicyID IN ( ");

                for (int i = 0; i < ids.Count; i++)
                {
                    object obj = ids[i];
                    if (i != 0)
                    {
                        baseFilter.Append(",");
                    }

                    baseFilter.Append(Convert.ToInt64(obj, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
                }

                baseFilter.Append(" ) ");
            }

            // This text lands inside the N'...' literal that builds @cmd, so its quotes are
            // doubled once for that literal. Each quote in the value becomes four, which turns
            // back into two when @cmd is built and into one when @cmd runs.
            baseFilter.AppendFormat(" AND d.StatsName=N''{0}'' ", statId == null ? null : statId.Replace("'", "''''"));

            return baseFilter.ToString();
        }

        /// <summary>
        /// Builds a standalone batch that returns the configuration of each policy on a node. Each
        /// row includes the last-hour and last-day bit rates and their percentage of the interface
        /// OutBandwidth, which is 0 when the bandwidth is not positive. An interfaceId of 0 matches
        /// any interface, and a policyId of 0 also admits policies active at GETDATE(). The
        /// template is a string.Format pattern, so any literal brace added to it must be doubled.
        /// </summary>
        private string BuildConfigurationDetailsQuery(int nodeId, int interfaceId, int policyId)
        {
            const string sqlFmt =
@"
DECLARE @NodeID int
DECLARE @InterfaceID int
DECLARE @PolicyID int

SET @NodeID = {0}
SET @InterfaceID = {1}
SET @PolicyID = {2}

SELECT * INTO #PolicyIds FROM dbo.nta_CbqosGetParentPolicyIdsForPolicyId(@PolicyID)

-- Insert statements for procedure here
	SELECT	
		p.InterfaceID,
		pm.PolicyName, 
		(CASE p.Direction WHEN 1 THEN 'input' WHEN 2 THEN 'output' END) AS [Direction], 
		pm.PolicyDesc AS [PolicyDescription],
		cm.CMName AS [ClassMapName],
		(CASE cm.CMInfo WHEN 1 THEN 'none' WHEN 2 THEN 'matchAll' WHEN 3 THEN 'matchAny' END) AS [Condition],
		cm.CMDesc AS [ClassMapDescription],
		cm.CMID AS [ClassMapID],
		p.PolicyID,
        pm.PMID AS PolicyMapID,
		ISNULL(p.CMObjectIndex, 0) AS CMObjectIndex,
		ISNULL(p.ParentCMObjectIndex, 0) AS ParentCMObjectIndex,
		CONVERT(NUMERIC(20,2), 0) AS [LastHourRate],
		CONVERT(NUMERIC(20,2), 0) AS [LastDayRate],
		CONVERT(NUMERIC(20,2), 0) AS [LastHourRatePerc],
		CONVERT(NUMERIC(20,2), 0) AS [LastDayRatePerc]
	INTO #TmpResults
	FROM cbQoSPolicy p 
		JOIN cbQoSPolicyMap pm ON p.PMID=pm.PMID
				JOIN cbQoSClassMap cm ON p.CMID=cm.CMID
	WHERE(p.NodeID=@NodeID) AND
	     (p.InterfaceID=@InterfaceID OR @InterfaceID=0) AND
		 ((@PolicyID=0 AND (GETDATE() BETWEEN p.StartDate AND p.EndDate)) OR (p.PolicyID IN (SELECT PolicyID FROM #PolicyIds)))	
	UPDATE #TmpResults
	SET 
		LastHourRate = dbo.GetBitRateForPolicyClassMap (DATEADD(hour, -1, GETDATE()), GETDATE(), 'cbQosCMPostPolicyByte64', PolicyID),
		LastDayRate = dbo.GetBitRateForPolicyClassMap (DATEADD(day, -1, GETDATE()), GETDATE(), 'cbQosCMPostPolicyByte64', PolicyID)
	
	UPDATE #TmpResults
	SET
		LastHourRatePerc = CASE WHEN OutBandwidth>0 THEN LastHourRate * 100 / OutBandwidth ELSE 0 END,
		LastDayRatePerc = CASE WHEN OutBandwidth>0 THEN LastDayRate * 100 / OutBandwidth ELSE 0 END
	FROM
		#TmpResults t JOIN dbo.Interfaces i ON t.InterfaceID=i.InterfaceID 		
			
	SELECT * FROM #TmpResults
	
DROP TABLE #TmpResults
DROP TABLE #PolicyIds
";
            return string.Format(sqlFmt, nodeId, interfaceId, policyId);
        }

        /// <summary>
        /// The batch only runs when the caller enumerates the returned sequence.
        /// </summary>
        public IEnumerable<System.Data.IDataRecord> GetConfigurationDetailsData(int nodeId, int interfaceId, int policyId)
        {
            var sql = BuildConfigurationDetailsQuery(nodeId, interfaceId, policyId);
            return SqlReportingHelper.GetData(sql);
        }

        /// <summary>
        /// Both overrides need StatsID; the statement text below compares it with d.StatsName, so
        /// it selects which statistic is summed.
        /// </summary>
        private string GetStatsId(Dictionary<string, string> customArguments)
        {
            string statId;
            if (!customArguments.TryGetValue("StatsID", out statId))
            {
                throw new ArgumentException("Custom arguments do not contain StatsID.");
            }

            return statId;
        }

        protected override string BuildTopQuery(IFilterCollection filters, int count, bool tx, bool rx, Dictionary<string, string> customArguments, bool isAbsolute,
            string topKey)
        {
            //Since poller creates directed CBQOS policies, sampled direction algorithm have to be ignored for CBQoS.
            //Poller writes correct transmitted/received values to correct directions.
            tx = filters.Egress;
            rx = filters.Ingress;

            // Throws ArgumentException before any SQL is built when StatsID is missing.
            var param = GetStatsId(customArguments);

            var query = BuildCbqosTopQuery(filters, count, tx, rx, param);

            return query;
        }

        /// <summary>
        /// Unlike BuildTopQuery, the tx and rx passed in are used as given.
        /// </summary>
        protected override string BuildDetailQuery(IFilterCollection filters, bool includeAbsolute, bool tx, bool rx, ArrayList ids,
            Dictionary<string, string> customArguments)
        {
            var param = GetStatsId(customArguments);
            return BuildCbqosDetailQuery(filters, ids, tx, rx, param, includeAbsolute);
        }
    }
}
