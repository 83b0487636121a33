/*
 * Reads flow-source data by filling query templates and running them through an
 * IInformationServiceProxy, which is taken from the provider and disposed after each call. Most
 * queries filter sources with the clause from BuildParams. That clause selects NetFlow, CBQoS or
 * either source from two flags and throws when both are false. Rows become counts, strings, or
 * Node and Interface objects built from "N:" and "I:" ids, and rows that fail to build are logged
 * and skipped. The traffic checks combine an enabled check, the last received time and the
 * retention setting.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

using ValteMex.Netflow.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.NPM.Web;
using ValteMex.Orion.Web;
using Resources = ValteMex.Netflow.Strings.Resources;
using ValteMex.Logging;
using System.IO;
using ValteMex.Netflow.Web.DALInterfaces;

namespace ValteMex.Netflow.Web.DAL
{
    public partial class AllNetflowSourcesDAL : ValteMex.Netflow.Web.DALInterfaces.IAllNetFlowSourcesDAL
    {
        private static readonly Log _log = new Log("AllNetFlowSourcesDAL");
        /// <summary>
        /// Templates are filled with String.Format; the slot that takes a filter receives the
        /// clause from BuildParams.
        /// </summary>
        private const string QUERY_ROUTERS = @"SELECT DISTINCT n.NodeID, n.Caption
FROM Orion.NetFlow.Source ns
     INNER JOIN Orion.NPM.Interfaces i ON i.InterfaceID = ns.InterfaceID 
     INNER JOIN Orion.Nodes n ON i.NodeID = n.NodeID
WHERE {0}
ORDER BY n.Caption ASC ";

        private const string QUERY_INTERFACES = @"
SELECT ns.InterfaceID
FROM Orion.NetFlow.Source ns
INNER JOIN Orion.NPM.Interfaces i ON i.InterfaceID = ns.InterfaceID
WHERE i.NodeID = {0} AND {1}
ORDER BY InterfaceName, InterfaceIndex
";
        private const string QUERY_COUNT = @"
SELECT COUNT(ns.InterfaceID) AS Quantity
FROM Orion.NetFlow.Source ns
JOIN Orion.NPM.Interfaces i ON i.InterfaceID = ns.InterfaceID
WHERE {0}";
        private const string QUERY_LAST_TRAFFIC = @"
SELECT ns.LastTime AS NetFlowLastTime, ns.cbQoSLastTime AS CBQoSLastTime
FROM Orion.NetFlow.Source ns
WHERE ns.InterfaceID={0} AND {1}";
        /// <summary>
        /// Aggregates over all of a node's source interfaces, so each time is the latest found on
        /// any of them.
        /// </summary>
        private const string QUERY_LAST_TRAFFIC_FOR_NODE =@"
SELECT MAX(ns.LastTime) as NetFlowLastTime, MAX(ns.cbQoSLastTime) as CBQoSLastTime
FROM Orion.NetFlow.Source ns
INNER JOIN Orion.NPM.Interfaces i ON i.InterfaceID = ns.InterfaceID
WHERE NodeID={0} AND {1} 
";

        /// <summary>
        /// Set once by a constructor; each method asks it for a new proxy per query.
        /// </summary>
        private ISWISProxyProvider _proxyProvider;

        public AllNetflowSourcesDAL()
        {
            _proxyProvider = new SWISProxyProvider();
        }

        public AllNetflowSourcesDAL(ISWISProxyProvider proxyProvider)
        {
            // The provider is not null-checked here, so a null provider fails on the first query.
            _proxyProvider = proxyProvider;
        }

        #region IAllNetFlowSourcesDAL Members

        /// <summary>
        /// Returns the number of matching source interfaces. It returns 0 when the result is
        /// missing or empty, or when it lacks a Quantity column.
        /// </summary>
        public int GetTotalCountNumber(bool netflow, bool cbqos)
        {
            using (IInformationServiceProxy proxy = _proxyProvider.GetProxy())
            {
                DataTable result = proxy.Query(String.Format(QUERY_COUNT, this.BuildParams(netflow, cbqos)));
                if (result != null && result.Rows.Count > 0 && result.Columns.Contains("Quantity"))
                {
                    return Convert.ToInt32(result.Rows[0]["Quantity"].ToString());
                }
                return 0;
            }
        }

        /// <summary>
        /// Gives the same count as GetTotalCountNumber, formatted with a localized resource string.
        /// An empty result gives String.Empty rather than a zero text.
        /// </summary>
        public string GetTotalCount(bool netflow, bool cbqos)
        {
            string ret = String.Empty;
            using (IInformationServiceProxy proxy = _proxyProvider.GetProxy())
            {
                DataTable result = proxy.Query(String.Format(QUERY_COUNT, this.BuildParams(netflow, cbqos)));
                if (result != null && result.Rows.Count > 0 && result.Columns.Contains("Quantity"))
                {
                    ret = result.Rows[0]["Quantity"].ToString();
                }
            }
            if (!String.IsNullOrEmpty(ret))
                return String.Format(Resources.NTALIBCODE_AK0_1, ret);
            return String.Empty;
        }

        public List<Node> GetRouters(bool netflow, bool cbqos)
        {
            List<Node> list = new List<Node>();
            using (IInformationServiceProxy proxy = _proxyProvider.GetProxy())
            {
                DataTable result = proxy.Query(String.Format(QUERY_ROUTERS, this.BuildParams(netflow, cbqos)));
                if (result != null && result.Rows.Count > 0)
                {
                    foreach (DataRow row in result.Rows)
                    {
                        try
                        {
                            // Each NodeID becomes an id such as "N:12" for NetObjectFactory. A row
                            // whose object cannot be created or cast is logged at debug level and
                            // dropped, so the list can be shorter than the result.
                            string netObjectID = String.Format("N:{0}", row[0]);
                            list.Add((Node)NetObjectFactory.Create(netObjectID));
                        }
                        catch (Exception ex)
                        {
                            _log.Debug(ex);
                        }
                    }
                }
            }
            return list;
        }

        public List<Interface> GetRouterInterfacesForView(string nodeID, bool netflow, bool cbqos, int viewID)
        {
            // A positive viewID whose view is found adds that view's limitation to the query;
            // otherwise no limitation applies.
            ViewInfo viewRestriction = viewID > 0 ? ViewManager.GetViewById(viewID) : null;
            int viewLimitationId = viewRestriction != null ? viewRestriction.LimitationID : 0;

            List<Interface> list = new List<Interface>();
            int parsedNodeID;
            // Parsing to an int keeps the node id in the query text numeric. An unparsable id
            // returns an empty list without querying.
            if (!int.TryParse(nodeID, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsedNodeID))
                return list;
            using (IInformationServiceProxy proxy = _proxyProvider.GetProxy())
            {
                // The limitation clause is appended after the template's ORDER BY. Rows then map
                // to "I:" ids the same way GetRouters maps nodes.
                DataTable result = proxy.Query(String.Format(QUERY_INTERFACES, parsedNodeID.ToString(CultureInfo.InvariantCulture), this.BuildParams(netflow, cbqos)) + (viewLimitationId > 0 ? (" WITH LIMITATION " + viewLimitationId.ToString()) : ""));
                if (result != null && result.Rows.Count > 0)
                {
                    foreach (DataRow row in result.Rows)
                    {
                        try
                        {
                            string netObjectID = String.Format("I:{0}", row[0]);
                            list.Add((Interface)NetObjectFactory.Create(netObjectID));
                        }
                        catch (Exception ex)
                        {
                            _log.Debug(ex);
                        }
                    }
                }
            }
            return list;
        }

        public List<Interface> GetRouterInterfaces(string nodeID, bool netflow, bool cbqos)
        {
            // viewID 0 skips the view lookup, so no limitation is applied.
            return GetRouterInterfacesForView(nodeID, netflow, cbqos, 0);
        }

        public bool IsInterfaceManageable(int interfaceID)
        {
            const string query = @"SELECT Status,InterfaceSubType FROM Orion.NPM.Interfaces WHERE InterfaceID={0}";
            using (IInformationServiceProxy proxy = _proxyProvider.GetProxy())
            {
                string formattedQuery = String.Format(query, interfaceID);
                using (DataTable result = proxy.Query(formattedQuery))
                {
                    if (result.Rows.Count == 0)
                    {
                        // An unknown interface throws instead of returning false.
                        throw new InvalidOperationException(String.Format("InterfaceID: '{0}' doesn't exist.", interfaceID));
                    }
                    // Returns false only when Status is 0 and InterfaceSubType is 2, both compared
                    // as text; every other pair returns true.
                    return !(result.Rows[0]["Status"].ToString() == Convert.ToString(0, CultureInfo.InvariantCulture) && result.Rows[0]["InterfaceSubType"].ToString() == "2");
                }          
            }        
        }

        /// <summary>
        /// Reads the node's FlowVersionFormated property. A missing row or column gives
        /// String.Empty.
        /// </summary>
        public string GetNodeFlowVersion(int nodeID)
        {
            string ret = String.Empty;
            const string VERSION_QUERY = @"SELECT Value FROM Orion.NetFlow.NodeProperties
WHERE NodeID={0} AND KeyName='FlowVersionFormated'";
            using (IInformationServiceProxy proxy = _proxyProvider.GetProxy())
            {
                DataTable result = proxy.Query(String.Format(VERSION_QUERY, nodeID));
                if (result != null && result.Rows.Count > 0 && result.Columns.Contains("Value"))
                {
                    ret = result.Rows[0]["Value"].ToString();
                }
            }
            if (!String.IsNullOrEmpty(ret))
                return ret;
            return String.Empty;
        }

        #endregion

        /// <summary>
        /// Builds the WHERE fragment. Both flags give an OR of the two enabled columns, one flag
        /// gives that column alone, and neither flag throws ArgumentException.
        /// </summary>
        private string BuildParams(bool netflow, bool cbqos)
        {
            string ret;
            if (netflow && cbqos != false)
                ret = " (ns.Enabled=1 OR ns.cbQoSEnabled=1) ";
            else if (netflow)
                ret = " ns.Enabled=1 ";
            else if (cbqos)
                ret = " ns.cbQoSEnabled=1 ";
            else
                throw new ArgumentException("At eleast one source must be valid");
            return ret;
        }

        /// <summary>
        /// True when an enabled NetFlow row exists for the interface; a source enabled only for
        /// CBQoS does not count.
        /// </summary>
        public bool IsInterfaceNetFlowEnabled(int interfaceId)
        {
            const string QUERY = @"SELECT TOP 1 ns.InterfaceID FROM Orion.NetFlow.Source ns 
WHERE Enabled=1 AND InterfaceID={0}";
            using (IInformationServiceProxy proxy = _proxyProvider.GetProxy())
            {
                DataTable result = proxy.Query(String.Format(QUERY, interfaceId));
                return result != null && result.Rows.Count > 0;
            }
        }

        public bool IsNodeNetFlowEnabled(int nodeId)
        {
            const string QUERY = @"SELECT TOP 1 ns.InterfaceID FROM Orion.NetFlow.Source ns 
JOIN Orion.NPM.Interfaces i ON ns.InterfaceID = i.InterfaceID WHERE NodeID={0} AND Enabled=1";
            using (IInformationServiceProxy proxy = _proxyProvider.GetProxy())
            {
                DataTable result = proxy.Query(String.Format(QUERY, nodeId));
                return result != null && result.Rows.Count > 0;
            }
        }

        public bool HasInterfaceHadNetFlowTraffic(int interfaceId)
        {
            DateTime netflowTime, cbqosTime;
            // The three checks short-circuit left to right, so the time lookup runs only for
            // enabled sources. Only the NetFlow time is requested and tested.
            return this.IsInterfaceNetFlowEnabled(interfaceId) && this.GetLastReceivedTime(interfaceId, true, false, out netflowTime, out cbqosTime) && HasHadNetFlowTraffic(netflowTime);
        }

        public bool HasNodeHadNetFlowTraffic(int nodeId)
        {
            DateTime netflowTime, cbqosTime;
            return this.IsNodeNetFlowEnabled(nodeId) && this.GetLastReceivedTimeForNode(nodeId, true, false, out netflowTime, out cbqosTime) && HasHadNetFlowTraffic(netflowTime);
        }

        /// <summary>
        /// Traffic counts as recent when the last time lies within the retention days before now.
        /// For example, retention 30 and a last time 10 days ago gives true. An unparsable setting
        /// is logged and treated as true.
        /// </summary>
        private bool HasHadNetFlowTraffic(DateTime lastReceiveTime)
        {
            string keepCompressedData = GlobalSettingsDALCached.KeepCompressedData;
            int daysOfRetention;
            if(int.TryParse(keepCompressedData, out daysOfRetention))
            {
                return lastReceiveTime >= DateTime.Now.Subtract(TimeSpan.FromDays(daysOfRetention));    
            }
            _log.DebugFormat("Failed parsing RetainCompressedDataInDays in setting, value '{0}' doesnt appear to be a number.", keepCompressedData);
            return true;
        }
    }
}
