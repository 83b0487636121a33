/*
 * Builds the T-SQL of the unique visitors reports, which count distinct endpoint addresses. The
 * Top query reads every flow view through a cursor into #Visitors, then ranks node and interface
 * pairs by their distinct addresses. The Detail query hands its per-view select to
 * SqlTemplates.FinalizeDetailQuery, which dumps the rows into a temp table. It then counts
 * distinct addresses per time sample. In both queries the flow text runs inside dynamic SQL, and
 * SqlTemplates fills its tokens.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ValteMex.Netflow.Reporting.Common.Filters;

namespace ValteMex.Netflow.Reporting.ReportingDAL
{
    /// <summary>
    /// Unique visitors: the number of distinct endpoint addresses in the flows, on the
    /// transmitting side (tx) and/or the receiving side (rx). Top ranks interfaces by their
    /// visitors; Detail counts the visitors of each time sample.
    /// </summary>
    public class UniqueVisitorsDAL : ReportingDALBase
    {
        protected override string BuildTopQuery(IFilterCollection filters, int count, bool tx, bool rx, Dictionary<string, string> customArguments, bool isAbsolute, string topKey)
        {
            var branches = new List<string>();
            // With Ingress a visitor counts for the receiving interface, and with Egress for the
            // transmitting one. With both set, UNION makes an address seen on an interface either
            // way count once for it.
            if (filters.Ingress)
                branches.Add("SELECT DISTINCT IPSort, InterfaceIDRx AS InterfaceID, NodeID FROM [DTDATA] [DTJOIN] WHERE (1=1) [JOINFILTERS]");
            if (filters.Egress)
                branches.Add("SELECT DISTINCT IPSort, InterfaceIDTx AS InterfaceID, NodeID FROM [DTDATA] [DTJOIN] WHERE (1=1) [JOINFILTERS]");

            var query = new StringBuilder(@"-- Top query for Unique Visitors
CREATE TABLE #Visitors (IPSort bigint NOT NULL, InterfaceID int NULL, NodeID int NULL)
        [FILTERSTEMPTABLESDECLARATION]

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

    SET @cmd = 'INSERT INTO #Visitors " + string.Join(" UNION ", branches) + @"'

    EXEC (@cmd)

    FETCH FROM @Tables INTO @TableName, @NodeID;
END
CLOSE @Tables
DEALLOCATE @Tables

    [FILTERSTEMPTABLESDROP]

SELECT TOP [DTCOUNT] NodeID, InterfaceID, COUNT(DISTINCT IPSort) AS UniqueVisitors
FROM #Visitors
GROUP BY NodeID, InterfaceID
ORDER BY UniqueVisitors DESC, NodeID, InterfaceID

DROP TABLE #Visitors");
            // [DTDATA] becomes a derived table of the source side (tx) and/or the destination side
            // (rx), each giving its address as IPSort. If neither side is chosen, both sides are
            // read.
            query.Replace("[DTDATA]", SqlTemplates.GetDetailInnerTopXxSelect(rx, tx));
            // This fills [DTCOUNT] with count, along with the joins, the filters, the period, the
            // sources and the filter temp tables.
            return SqlTemplates.FinalizeUnifiedQuery(query.ToString(), filters, count, isAbsolute, topKey);
        }

        protected override string BuildDetailQuery(IFilterCollection filters, bool includeAbsolute, bool tx, bool rx, ArrayList ids, Dictionary<string, string> customArguments)
        {
            // [DTFIELD] labels each flow by the end of its sample. For example, with 5-minute
            // samples a flow at 10:07 is labelled 10:10.
            string innerQuery = @"
SELECT IPSort, [DTFIELD] AS StartTime, SUM(TotalBytes) AS TotalBytes
FROM [DTDATA]
[DTJOIN]
WHERE (1=1) [JOINFILTERS]
GROUP BY [DTFIELDGROUPING], IPSort
".Replace("[DTDATA]", SqlTemplates.GetDetailInnerTopXxSelect(rx, tx));

            // Rows are dumped with an "IPSort bigint" key column. The outer query ignores
            // TotalBytes and counts the distinct addresses of each StartTime.
            return SqlTemplates.FinalizeDetailQuery(innerQuery, @"
-- Unique Visitors Detail Report
-- [DTFILTERSID]

[INNERQUERY]

SELECT StartTime, COUNT(DISTINCT IPSort) AS UniqueVisitors FROM
    [DTDUMPEDTABLE]
GROUP BY StartTime
ORDER BY StartTime

[DTDETAILDUMPTEARDOWN]
", "IPSort bigint", filters);
        }

        /// <summary>
        /// Visitors are counted over all addresses, so no ids are needed.
        /// </summary>
        protected override bool IdsRequired
        {
            // BuildDetailQuery does not read its ids list.
            get { return false; }
        }
    }
}
