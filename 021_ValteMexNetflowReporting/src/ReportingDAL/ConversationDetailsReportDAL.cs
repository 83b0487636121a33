/*
 * Builds the detail query for exactly one conversation; top queries are refused. The inner query
 * groups flow rows by time, endpoints, protocol and ports. The outer query adds the protocol name
 * and the application ID and name for each port. It also adds a single-port value taken from
 * NetFlowAppPorts when the matched application is single-port.
 */
using System;
using ValteMex.Netflow.Reporting.Common.Filters;

namespace ValteMex.Netflow.Reporting.ReportingDAL
{
    /// <summary>
    /// Data Access Layer for Detail of Conversation Reports
    /// Class is for retrieving data related the Details report for Conversations
    /// </summary>
    public class ConversationDetailsReportDAL : ReportingDALBase
    {
        /// <summary>
        /// BuildDetailQuery ignores the ids argument and reads the conversation from the
        /// view-definition filter instead.
        /// </summary>
        protected override bool IdsRequired
        {
            get { return false; }
        }

        protected string BuildConversationDetailReportQuery(IFilterCollection filters)
        {
            // The as cast yields null for any other filter type, which is reported as a missing
            // conversation filter.
            ConversationFilter filter = filters.ViewDefinitionFilter as ConversationFilter;
            if (filter == null)
                throw new InvalidOperationException("Conversation filter must be specified.");

            // Both zero and several conversation IDs are rejected, because the report describes
            // one pair.
            if (filter.FilterIDs.Length != 1)
                throw new InvalidOperationException("Exactly one conversation muset be specified.");


            string conversationDetailsInnerQuery = @"
SELECT DestIPSort , SourceIPSort , Protocol, DestPort, SourcePort, SUM(TotalPackets) AS TotalPackets, StartTime, SUM(TotalBytes) AS TotalBytes
FROM [DTDATA]
[DTJOIN]
WHERE (1=1) [JOINFILTERS]
GROUP BY StartTime, DestIPSort, SourceIPSort, Protocol, DestPort, SourcePort
";
            // Unlike the AS detail report, this calls GetDetailInnerTopXxSelect without direction
            // or other arguments.
            conversationDetailsInnerQuery = conversationDetailsInnerQuery.Replace("[DTDATA]", SqlTemplates.GetDetailInnerTopXxSelect());
            // An application joins a port only when its TCP or UDP flag times 6 or 17 equals
            // Protocol. A single-port value comes from NetFlowAppPorts only for applications whose
            // MultiPort is 0. Otherwise the raw port is used when it is below 100000, and -2 when
            // it is not.
            string query = SqlTemplates.FinalizeDetailQuery(conversationDetailsInnerQuery, @"
-- Conversation details Detail Report
-- [DTFILTERSID]

[INNERQUERY]

SELECT StartTime, TotalBytes, TotalPackets, SourceIPSort, DestIPSort, Protocol,
       SourcePort,
       dbo.BuildAppID(srcapp.MapTo, srcapp.TCP, srcapp.UDP) AS SourceAppID,
       srcapp.AppName AS SourcePortName,
       DestPort,
       dbo.BuildAppID(dstapp.MapTo, dstapp.TCP, dstapp.UDP)  AS DestAppID,
       dstapp.AppName AS DestPortName,
       tp.ProtocolName AS ProtocolName,
       COALESCE(srcport.Port, CASE WHEN SourcePort<100000 THEN SourcePort ELSE -2 END) AS SourceSinglePort,
       COALESCE(dstport.Port, CASE WHEN DestPort<100000 THEN DestPort ELSE -2 END) AS DestSinglePort
FROM [DTDUMPEDTABLE] AS FlowStats
  LEFT JOIN TransportProtocols tp ON tp.ProtocolID = Protocol
  LEFT JOIN NetFlowApps srcapp ON srcapp.MapTo=SourcePort  AND ((srcapp.TCP * 6 = Protocol) OR (srcapp.UDP * 17 = Protocol))
  LEFT JOIN NetFlowApps dstapp ON dstapp.MapTo=DestPort  AND ((dstapp.TCP * 6 = Protocol) OR (dstapp.UDP * 17 = Protocol))
  LEFT JOIN NetFlowAppPorts srcport ON srcport.AppID = srcapp.AppID AND srcapp.MultiPort=0
  LEFT JOIN NetFlowAppPorts dstport ON dstport.AppID = dstapp.AppID AND dstapp.MultiPort=0
ORDER BY StartTime DESC

[DTDETAILDUMPTEARDOWN]
", "DestIPSort bigint, SourceIPSort bigint, Protocol tinyint, DestPort int, SourcePort int, TotalPackets real", filters);

            return query;
        }

        /// <summary>
        /// Callers must request the detail query, because this report builds no top query.
        /// </summary>
        protected override string BuildTopQuery(IFilterCollection filters, int count, bool tx, bool rx, System.Collections.Generic.Dictionary<string, string> customArguments, bool isAbsolute, string topKey)
        {
            throw new InvalidOperationException("Top query is not valid for Conversation detail report");
        }

        protected override string BuildDetailQuery(IFilterCollection filters, bool includeAbsolute, bool tx, bool rx, System.Collections.ArrayList ids, System.Collections.Generic.Dictionary<string, string> customArguments)
        {
            return BuildConversationDetailReportQuery(filters);
        }
    }
}
