using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Linq;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.Filters;
using ValteMex.Netflow.Strings;
using ValteMex.Logging;

namespace ValteMex.Netflow.Reporting.ReportingDAL
{
    public class ConversationTotalBytesDAL : ReportingDALBase
    {
        private static readonly Log _log = new Log();
        
        private ConversationType conversationType;

        private enum ConversationType
        {
            Conversation = 1,
            AutonomousSystemConversation = 2
        }

        private Type NativeFilterType
        {
            get
            {
                switch (conversationType)
                {
                    case ConversationType.Conversation:
                        return typeof(ConversationFilter);
                    case ConversationType.AutonomousSystemConversation:
                        return typeof(AutonomousSystemConversationFilter);
                    default:
                        throw new InvalidOperationException("NativeFilterType is not supported: " + conversationType);
                }
            }
        }

        private string GetSourceKey(IFilterCollection filters)
        {
            return ToSqlNumber(GetConversation(filters).Key);
        }

        private string GetDestKey(IFilterCollection filters)
        {
            return ToSqlNumber(GetConversation(filters).Value);
        }

        private static string ToSqlNumber(string value)
        {
            long number;
            if (value == null || !long.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                throw new ArgumentException(string.Format("Invalid conversation key: '{0}'", value));
            }
            return number.ToString(CultureInfo.InvariantCulture);
        }

        private KeyValuePair<string, string> GetConversation(IFilterCollection filters)
        {
            List<KeyValuePair<string, string>> conversations = new List<KeyValuePair<string, string>>();
            switch (conversationType)
            {
                case ConversationType.Conversation:
                    if (filters.ViewDefinitionFilter is ConversationFilter)
                    {
                        conversations = ((ConversationFilter)filters.ViewDefinitionFilter).Conversations;
                    }
                    break;
                case ConversationType.AutonomousSystemConversation:
                    if (filters.ViewDefinitionFilter is AutonomousSystemConversationFilter)
                    {
                        conversations = ((AutonomousSystemConversationFilter)filters.ViewDefinitionFilter).Conversations;
                    }
                    break;
                default:
                    throw new ArgumentException(string.Format("Incorrect ViewDefinitionFilter. ViewDefinitionFilter is: '{0}'", filters.ViewDefinitionFilter));
            }
            if (conversations.Count == 0)
            {
                throw new ArgumentException(string.Format("Missing Conversation. ViewDefinitionFilter is: '{0}' but conversation is invalid.", filters.ViewDefinitionFilter));
            }
            return conversations[0];
        }

        private void CheckCorrectConversationFilter(IFilterCollection filters)
        {
            if(filters.ViewDefinitionFilter.GetType().Equals(NativeFilterType) && !string.IsNullOrEmpty(GetConversation(filters).Key))
            {
                return;
            }
            throw new ArgumentException(string.Format("ConversationType doesn't correnspond to filter or Conversation filter invalid! ConversationType={0}, filter={1}", conversationType, filters.ViewDefinitionFilter.GetType()));
        }

        private string BuildUnifiedQuery(IFilterCollection filters, int topCount, bool isAbsolute, string topKey)
        {
            CheckCorrectConversationFilter(filters);
            StringBuilder fullQuery = new StringBuilder();
            fullQuery.Append(string.Format("-- Top query for Conversation Total Bytes: ({0})", conversationType));

            string topQuery = string.Empty;
            if (filters.Ingress)
            {
                string topIngressQuery = string.Format(@"
            SELECT 
				{0} AS InterfaceID,
				{1} AS TotalDataIngress,
				{2} AS TotalDataEgress,
				*
			 FROM 
				 ' + @TableName + @WithNoLock + '
             WHERE [FLOWFILTERS] AND ({3})   
", "InterfaceIDRx", "TotalBytes", "0", "{2}");

                topQuery = string.Format(@"
        SELECT
			{1} AS TopKey,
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
", topIngressQuery, "{0}", "{1}");
            }


            if (filters.Egress)
            {
                if (filters.Ingress)
                {
                    topQuery += @"
        UNION ALL" + Environment.NewLine;
                }
                string topEgressQuery = string.Format(@"
            SELECT 
				{0} AS InterfaceID,
				{1} AS TotalDataIngress,
				{2} AS TotalDataEgress,
				*
			 FROM 
				 ' + @TableName + @WithNoLock + '
             WHERE [FLOWFILTERS] AND ({3})   
", "InterfaceIDTx", "0", "TotalBytes", "{2}");
                topQuery += string.Format(@"
        SELECT
			{1} AS TopKey,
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
", topEgressQuery, "{0}", "{1}");
            }


            string combinedTopQuery = string.Empty;

            string filterSrc = "[DTFILTER_SRC]";
            string filterDst = "[DTFILTER_DST]";
            combinedTopQuery = string.Format(topQuery, "''" + (GetSourceKey(filters)) + "''", filterDst, "[FROM_1]");
            combinedTopQuery += @"
        UNION ALL" + Environment.NewLine;
            combinedTopQuery += string.Format(topQuery, "''" + (GetDestKey(filters)) + "''", filterSrc, "[FROM_2]");
            combinedTopQuery = ApplyNativeFilter(combinedTopQuery, filters);

            combinedTopQuery = combinedTopQuery.Replace("[CONDITIONGROUPBYCLAUSE]", string.IsNullOrEmpty(topKey) ? "" : "GROUP BY");

            #region Unified query - outer query, incl. targeting pre-agg tables
            string topKeyWhereCondition = string.IsNullOrEmpty(topKey) ? string.Empty : string.Format("(TopKey = ''{0}'')", topKey.Replace("'", "''''"));
            string outerQuery = string.Format(SqlTemplates.GetTopQueryOuterSelect(@"
SET @cmd = @cmd + '
    SELECT
		TopKey,
        [DTINTERFACENODESELECT]
		SUM(TotalDataIngress + TotalDataEgress) AS TotalData,
        SUM(TotalDataIngress) AS TotalDataIngress,
        SUM(TotalDataEgress) AS TotalDataEgress 
    FROM
    (
        {0}

    ) AS A
    WHERE (TotalDataIngress IS NOT NULL) [DTTOPKEYWHERE]
    GROUP BY TopKey [DTINTERFACENODEGROUP]
';", topKeyWhereCondition, " AND"), combinedTopQuery);
            #endregion

            #region Unified query - middle query, filter temp tables by NodeID/InterfaceID declared in the outer query
            // Insert single aggregation table into fullQuery, the aggregation/filtering command (filling TDT by Node) is then inserted on a later line
            fullQuery.Append("\n\n--Temp tables creation");
            fullQuery.Append(@"
--Temp tables creation
-- Aggregate table
CREATE TABLE #TopTransferredDataPre
(
    TopKey bigint,
	InterfaceID int NULL,
    NodeID int NULL,
	TotalData bigint NOT NULL,
    TotalDataIngress bigint NOT NULL,
    TotalDataEgress bigint NOT NULL
)
");
            string dumpingCommand = outerQuery;


            fullQuery.Append(@"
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

            fullQuery.Replace("[DTDUMPINGTABLE]", "#TopTransferredDataPre");
            fullQuery.Replace("[DTDUMPINGCOMMAND]", dumpingCommand);
            #endregion

            #region Unified query - inner query - Select <- Join <- GroupBy

            #region Insert SELECT of TopKey and KeyName
            InsertSelectSQL(fullQuery);
            #endregion
            fullQuery.Append(@"
    NodeID, 
    InterfaceID,
    SUM(TotalData) AS TotalBytes,
    0 AS TotalPackets,
    SUM(TotalDataIngress) AS TotalBytesIngress, 
    SUM(TotalDataEgress) AS TotalBytesEgress 
FROM
    #TopTransferredDataPre AS FlowStats");
            #region Insert LEFT JOIN providing KeyName
            InsertJoinSQL(fullQuery);
            #endregion

            fullQuery.Append(@"
GROUP BY 
    FlowStats.TopKey,
    NodeID, 
    InterfaceID
    [DTWITHROLLUP]
HAVING
(
    FlowStats.TopKey IS NOT NULL
)
ORDER BY TotalBytes DESC, NodeID, InterfaceID");
            #endregion

            fullQuery.Append(@"
DROP TABLE #TopTransferredDataPre");

            NativeFilterInfo nativeFilter = new NativeFilterInfo(NativeFilterType);
            // Complete unifiedQuery by inserting filter and frequency parameter into each dynamic table
            return SqlTemplates.FinalizeUnifiedQuery(fullQuery.ToString(), filters, topCount, isAbsolute, topKey, nativeFilter).Replace("GROUP BY ,", "GROUP BY ");
        }

        private void InsertSelectSQL(StringBuilder queryBuilder)
        {
            switch (conversationType)
            {
                case ConversationType.Conversation:
                    queryBuilder.Append("-- Select From Aggregate and Join\r\n" + "                    SELECT FlowStats.TopKey,\r\n" + "                    MAX(ISNULL(NULLIF(SourceCorrelation.FullHostname,''), dbo.ConvertFromIPSort(FlowStats.TopKey))) AS KeyName, ");
                    break;
                case ConversationType.AutonomousSystemConversation:
                    queryBuilder.Append("-- Select From Aggregate and Join\r\n" + "                SELECT FlowStats.TopKey,\r\n" + "                MAX(CASE WHEN NULLIF(SourceCorrelation.Name,'') IS NULL THEN CONVERT(varchar,FlowStats.TopKey) \r\n\t                ELSE SourceCorrelation.Name + ' ('+CONVERT(varchar,FlowStats.TopKey)+')' END) AS KeyName,");
                    break;
                default:
                    throw new InvalidOperationException("InsertSelectSQL, unknown ConversationType: " + conversationType);
            }
        }

        private void InsertJoinSQL(StringBuilder queryBuilder)
        {
            switch (conversationType)
            {
                case ConversationType.Conversation:
                    queryBuilder.Append(@"  
    LEFT JOIN FlowCorrelationPostDNS AS SourceCorrelation ON FlowStats.TopKey = SourceCorrelation.IPAddressSort");
                    break;
                case ConversationType.AutonomousSystemConversation:
                    queryBuilder.Append(@"  
    LEFT JOIN NetFlowAutonomousSystems AS SourceCorrelation ON FlowStats.TopKey = SourceCorrelation.ID");
                    break;
                default:
                    throw new InvalidOperationException("InsertJoinSQL, unknown ConversationType: " + conversationType);
            }
        }

        public string BuildDetailDataQuery(IFilterCollection filters, ArrayList ids, bool absolute)
        {
            CheckCorrectConversationFilter(filters);
            string innerQuery = string.Empty;

            string filterSrc = "[DTFILTER_SRC]";
            string filterDst = "[DTFILTER_DST]";
            innerQuery = string.Format(@"
SELECT {0} AS TopKey, [DTFIELD] as StartTime, [SUM_TEMPLATE]
FROM [DTDATA]
[DTJOIN]
WHERE  (1=1) [JOINFILTERS] {1} AND {2}
GROUP BY [DTFIELDGROUPING]
", "''" + (GetSourceKey(filters)) + "''", filterDst, "[FROM_1]");

            innerQuery += string.Format("{0}{0}UNION ALL{0}{0}", Environment.NewLine);

            innerQuery += string.Format(@"
SELECT {0} AS TopKey, [DTFIELD] as StartTime, [SUM_TEMPLATE]
FROM [DTDATA]
[DTJOIN]
WHERE  (1=1) [JOINFILTERS] {1} AND {2}
GROUP BY [DTFIELDGROUPING]
", "''" + (GetDestKey(filters)) + "''", filterSrc, "[FROM_2]");


            // This hack is here because of accounting of old reports
            if (absolute)
            {
                innerQuery = string.Format(@"
SELECT TopKey, StartTime, SUM(TotalBytes) AS TotalBytes
FROM 
(
    {0}
) A
GROUP BY StartTime, TopKey WITH ROLLUP
HAVING StartTime IS NOT NULL
", innerQuery);
            }

            //Apply the native conversation filters
            innerQuery = ApplyNativeFilter(innerQuery, filters);

            //Finally, inject the sum template that works with TopXX*
            innerQuery = innerQuery.Replace("[SUM_TEMPLATE]", "SUM(TotalBytes) AS TotalBytes");
            innerQuery = innerQuery.Replace("[DTDATA]", SqlTemplates.GetDetailInnerTopXxSelect());

            NativeFilterInfo nativeFilter = new NativeFilterInfo(NativeFilterType);
            string detailedFlowStatsQuery = SqlTemplates.FinalizeDetailQuery(innerQuery,
@"
-- Transferred Bytes/Packets Detail Report
-- [DTFILTERSID]

[INNERQUERY]

SELECT FlowStats.TopKey AS TopKey, StartTime, SUM(TotalBytes) AS TotalBytes FROM
    [DTDUMPEDTABLE]
AS FlowStats
GROUP BY FlowStats.TopKey, StartTime
ORDER BY StartTime

[DTDETAILDUMPTEARDOWN]
",
                    "TopKey bigint", filters, nativeFilter);

            return detailedFlowStatsQuery;
        }

        private string ApplyNativeFilter(string innerQuery, IFilterCollection filters)
        {
            string sourceKey = GetSourceKey(filters);
            string destKey = GetDestKey(filters);

            string replaceFrom1 =
                conversationType == ConversationType.Conversation
                    ? string.Format("SourceIPSort = {0} AND DestIPSort = {1}", sourceKey, destKey)
                    : string.Format("SourceAS = {0} AND DestAS = {1}", sourceKey, destKey);
            string replaceFrom2 =
                conversationType == ConversationType.Conversation
                    ? string.Format("DestIPSort = {0} AND SourceIPSort = {1}", sourceKey, destKey)
                    : string.Format("DestAS = {0} AND SourceAS = {1}", sourceKey, destKey);

            string query = innerQuery.Replace("[FROM_1]", replaceFrom1);
            query = query.Replace("[FROM_2]", replaceFrom2);
            return query;
        }

        #region Query building methods

        private void PopulateCustomArguments(Dictionary<string, string> customArguments)
        {
            string strValue;
            int conversationTypeValue;
            if (customArguments.TryGetValue("ConversationType", out strValue) && int.TryParse(strValue, out conversationTypeValue))
            {
                conversationType = (ConversationType)conversationTypeValue;
            }
            else
            {
                throw new ArgumentNullException("ConversationType");
            }
            if (conversationTypeValue != (int)ConversationType.Conversation && conversationTypeValue != (int)ConversationType.AutonomousSystemConversation)
            {
                throw new ArgumentException("ConversationType should be 1 or 2 for Conversation or ASConversation!");
            }
        }

        protected override string BuildDetailQuery(IFilterCollection filters, bool includeAbsolute, bool tx, bool rx, ArrayList ids, Dictionary<string, string> customArguments)
        {
            PopulateCustomArguments(customArguments);
            return BuildDetailDataQuery(filters, ids, includeAbsolute);
        }

        protected override string BuildTopQuery(IFilterCollection filters, int count, bool tx, bool rx, Dictionary<string, string> customArguments, bool isAbsolute, string topKey)
        {
            PopulateCustomArguments(customArguments);
            return BuildUnifiedQuery(filters, count, isAbsolute, topKey);
        }
        #endregion
    }
}
