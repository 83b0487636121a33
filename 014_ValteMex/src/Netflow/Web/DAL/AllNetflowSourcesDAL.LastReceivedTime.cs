using System;
using System.Data;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Netflow.Web.DAL
{
    public partial class AllNetflowSourcesDAL
    {
        /// <summary>
        /// Last flow and CBQoS times of one interface's source. False when no enabled source matches or it has
        /// received nothing yet; a time never received comes back as DateTime.MinValue.
        /// </summary>
        public bool GetLastReceivedTime(int interfaceID, bool netflow, bool cbqos, out DateTime netFlowLastTime, out DateTime cbqosLastTime)
        {
            return GetLastTimes(String.Format(QUERY_LAST_TRAFFIC, interfaceID, this.BuildParams(netflow, cbqos)), out netFlowLastTime, out cbqosLastTime);
        }

        /// <summary>
        /// As GetLastReceivedTime, with the latest times over all sources of the node.
        /// </summary>
        public bool GetLastReceivedTimeForNode(int nodeID, bool netflow, bool cbqos, out DateTime netFlowLastTime, out DateTime cbqosLastTime)
        {
            return GetLastTimes(String.Format(QUERY_LAST_TRAFFIC_FOR_NODE, nodeID, this.BuildParams(netflow, cbqos)), out netFlowLastTime, out cbqosLastTime);
        }

        private bool GetLastTimes(string query, out DateTime netFlowLastTime, out DateTime cbqosLastTime)
        {
            netFlowLastTime = DateTime.MinValue;
            cbqosLastTime = DateTime.MinValue;
            using (IInformationServiceProxy proxy = _proxyProvider.GetProxy())
            {
                DataTable result = proxy.Query(query);
                if (result == null || result.Rows.Count == 0)
                {
                    return false;
                }
                DataRow row = result.Rows[0];
                if (row["NetFlowLastTime"] != DBNull.Value)
                {
                    netFlowLastTime = Convert.ToDateTime(row["NetFlowLastTime"]);
                }
                if (row["CBQoSLastTime"] != DBNull.Value)
                {
                    cbqosLastTime = Convert.ToDateTime(row["CBQoSLastTime"]);
                }
                return row["NetFlowLastTime"] != DBNull.Value || row["CBQoSLastTime"] != DBNull.Value;
            }
        }
    }
}
