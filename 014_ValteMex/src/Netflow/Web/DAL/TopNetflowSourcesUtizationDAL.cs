/*
 * Queries the information service for the top N flow sources. A source is included only when it is
 * enabled and its interface's inbound plus outbound utilization is above zero. Rows are ordered by
 * that sum, highest first, then by node name and interface caption. The proxy provider can be
 * passed in, which allows it to be replaced in tests; otherwise a default provider is created.
 */
using System.Data;

using ValteMex.Netflow.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Netflow.Web.DALInterfaces;

namespace ValteMex.Netflow.Web.DAL
{
    public class TopNetflowSourcesUtizationDAL : ITopNetflowSourcesUtizationDAL
    {
        /// <summary>
        /// {0} is replaced with the row count by string.Format in GetTopSources.
        /// </summary>
        private const string QUERY_SOURCES = "\r\n    SELECT TOP {0} n.NodeID, n.VendorIcon, n.Caption as NodeName, \r\n    n.GroupStatus, i.InterfaceID, i.InterfaceIcon, i.Caption, i.StatusLED, i.InPercentUtil, i.OutPercentUtil\r\n    FROM Orion.NetFlow.Source ns\r\n    INNER JOIN Orion.NPM.Interfaces i ON ns.InterfaceID = i.InterfaceID\r\n    INNER JOIN Orion.Nodes n ON i.NodeID = n.NodeID\r\n    WHERE ((i.InPercentUtil+i.OutPercentUtil)>0 AND (ns.Enabled =1))\r\n    ORDER BY (i.InPercentUtil+i.OutPercentUtil) DESC, NodeName, i.Caption\r\n";

        private ISWISProxyProvider _proxyProvider;

        public TopNetflowSourcesUtizationDAL()
        {
            _proxyProvider = new SWISProxyProvider();
        }

        public TopNetflowSourcesUtizationDAL(ISWISProxyProvider proxyProvider)
        {
            _proxyProvider = proxyProvider;
        }

        public DataTable GetTopSources(int count)
        {
            // A new proxy is taken for each call and disposed when the query returns.
            using (IInformationServiceProxy proxy = _proxyProvider.GetProxy())
            {
                DataTable sources = proxy.Query(string.Format(QUERY_SOURCES, count));
                return sources;
            }
        }
    }
}
