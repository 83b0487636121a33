using System;
using System.Data;
using System.Linq;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Web.DALInterfaces;

namespace ValteMex.Netflow.Web.DAL
{
    /// <summary>
    /// The 25 newest NetFlow events (types of <see cref="NetFlowEventType"/>), with the colour of their type.
    /// </summary>
    public class Last25EventsDAL : ILast25EventsDAL
    {
        /// <summary>
        /// {0} takes a comma-separated list of integer event types. The LEFT JOIN keeps events
        /// whose type has no EventTypes row, with BackColor null.
        /// </summary>
        private const string QUERY = @"
SELECT TOP 25 E.EventType, E.EventTime, E.NetObjectID, E.NetObjectType, E.Message, ET.BackColor
FROM Orion.Events E
LEFT JOIN Orion.EventTypes ET ON E.EventType = ET.EventType
WHERE E.EventType IN ({0})
ORDER BY E.EventTime DESC";

        private readonly ISWISProxyProvider _proxyProvider;

        /// <summary>
        /// Uses the live information service; tests pass a provider instead.
        /// </summary>
        public Last25EventsDAL()
            : this(new SWISProxyProvider())
        {
        }

        public Last25EventsDAL(ISWISProxyProvider proxyProvider)
        {
            _proxyProvider = proxyProvider;
        }

        public DataTable GetEvents()
        {
            // Every member of NetFlowEventType is included as its integer value; values 1, 2 and 5
            // would give "1,2,5".
            string types = string.Join(",", Enum.GetValues(typeof(NetFlowEventType)).Cast<int>());
            using (var proxy = _proxyProvider.GetProxy())
            {
                return proxy.Query(string.Format(QUERY, types));
            }
        }
    }
}
