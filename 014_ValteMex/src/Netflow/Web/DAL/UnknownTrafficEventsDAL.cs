/*
 * Reads recent, unacknowledged NetFlow events through a SWIS proxy for display. GetEvents builds
 * its query from the id list made by GetEventIdsToShow. It runs that query on a proxy from the
 * provider passed in, or from a default SWISProxyProvider, then adjusts each returned row's time
 * and color before handing back the table.
 */
using System.Data;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Web.DALInterfaces;

namespace ValteMex.Netflow.Web.DAL {

    public class UnknownTrafficEventsDAL : IUnknownTrafficEventsDAL {

        private ISWISProxyProvider _proxyProvider;

        public UnknownTrafficEventsDAL() {
            _proxyProvider = new SWISProxyProvider();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnknownTrafficEventsDAL"/> class.
        /// </summary>
        /// <param name="proxyProvider">The proxy provider.</param>
        public UnknownTrafficEventsDAL(ISWISProxyProvider proxyProvider) {
            _proxyProvider = proxyProvider;
        }

        public DataTable GetEvents() {
            // Returns at most 200 events of the listed types, newest first, and only those no
            // older than the latest UnknownIpDetectedFromFlows event. If no such event exists, MAX
            // yields NULL and the comparison filters out every row.
            string query = string.Format(
@"
SELECT TOP 200 E.EventType, E.EventTime, E.NetObjectID, E.NetObjectType, E.Message, ET.BackColor 
FROM Orion.Events E 
LEFT JOIN Orion.Nodes N ON E.NetworkNode = N.NodeID
LEFT JOIN Orion.EventTypes ET ON E.EventType = ET.EventType

WHERE (E.EventType IN ({0})) 
AND (E.Acknowledged=0)  AND (E.EventTime >= (SELECT MAX(X.EventTime) AS B FROM Orion.Events AS X WHERE X.EventType = {1}))
ORDER BY E.EventTime DESC",
                GetEventIdsToShow(),
                (int) NetFlowEventType.UnknownIpDetectedFromFlows);

            using (var proxy = _proxyProvider.GetProxy()) {
                var result = proxy.Query(query);

                foreach (var row in result.Select()) {
                    row["EventTime"] = ((System.DateTime) row["EventTime"]).ToLocalTime();

                    var color = ((int) row["BackColor"]);
                    // Swaps the lowest and third bytes of the color and drops any higher bits:
                    // 0x112233 becomes 0x332211, while the middle byte stays in place.
                    row["BackColor"] = ((color & 0xFF0000) >> 16) + (color & 0x00FF00) + ((color & 0xFF) << 16);
                }
                
                return result;
            }
        }

        /// <summary>
        /// Yields the eleven type ids as a comma-separated list of integers for the SQL IN clause.
        /// </summary>
        private string GetEventIdsToShow() {
            var events = new System.Text.StringBuilder();
            AddEventTypeToList(NetFlowEventType.ParsingOrSecurityError, events);
            AddEventTypeToList(NetFlowEventType.SenderDisabled, events);
            AddEventTypeToList(NetFlowEventType.DiskSpaceLow, events);
            AddEventTypeToList(NetFlowEventType.DiskClosed, events);
            AddEventTypeToList(NetFlowEventType.DiskError, events);
            AddEventTypeToList(NetFlowEventType.ServiceError, events);
            AddEventTypeToList(NetFlowEventType.ProcessError, events);
            AddEventTypeToList(NetFlowEventType.NoSourceData, events);
            AddEventTypeToList(NetFlowEventType.DatabaseError, events);
            AddEventTypeToList(NetFlowEventType.ReleasingResources, events);
            AddEventTypeToList(NetFlowEventType.UnknownIpDetectedFromFlows, events);
            return events.ToString();
        }

        private void AddEventTypeToList(NetFlowEventType eventType, System.Text.StringBuilder sb) {
            // A comma is written only before the second and later ids, so the list has no leading
            // or trailing comma.
            if (sb.Length == 0) {
                sb.Append((int) eventType);
            } else {
                sb.Append("," + (int) eventType);
            }
        }

    }
}
