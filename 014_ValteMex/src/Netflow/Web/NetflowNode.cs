/*
 * Turns a node key NN:id;filters into a net object holding the numeric node ID and the parsed
 * filters; its name comes from Node. Unlike the country, domain, endpoint and type-of-service
 * objects, nodes can be listed: GetAllObjects runs SEL_ALL_QUERY and builds one object per row
 * from a key with nothing after the ID.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ValteMex.Logging;
using ValteMex.Netflow.Web.DAL;
using ValteMex.Netflow.Web.Reporting.Filters;
using ValteMex.Orion.Web;

namespace ValteMex.Netflow.Web
{
    /// <summary>
    /// Net object for a node with NetFlow-enabled interfaces. Keys must start with "NN:".
    /// </summary>
    public class NetflowNode : NetflowObject
    {
        private static readonly Log _log = new Log();

        private readonly int _nodeId;

        /// <summary>
        /// Nodes with at least one enabled source whose interface exists, ordered by caption.
        /// </summary>
        private const string SEL_ALL_QUERY = @"
Select Nodes.NodeID as ID, Min(Nodes.Caption) as Caption
From NetFlowSources
inner join Interfaces on
    NetFlowSources.InterfaceID = Interfaces.InterfaceID and
    NetFlowSources.Enabled = 1
inner join Nodes ON Interfaces.NodeID = Nodes.NodeID
group by Nodes.NodeID
order by Caption ";

        public NetflowNode(string netObjectId)
        {
            if (!netObjectId.StartsWith("NN:"))
            {
                throw new ArgumentException("Cannot construct a NetflowNode from a key that does not begin with \"NN:\".");
            }

            NetObjectID = netObjectId;
            try
            {
                // NN:12;T:Today gives 12. With no digits after NN: the match is empty and
                // Substring(3) throws, and digits beyond the int range overflow; both end as the
                // ArgumentException below.
                _nodeId = Convert.ToInt32(Regex.Match(netObjectId, @"^NN:\d+").Value.Substring(3));
                _filters = FiltersHelper.CreateFilterCollection(netObjectId.Substring(1));
            }
            catch (Exception e)
            {
                _log.Error("Failure parsing NetflowNode key: " + netObjectId, e);
                throw new ArgumentException("Failure parsing NetObject key.", e);
            }
        }

        public override string UnfilteredNetObjectID
        {
            // Returns the full key, filters included, while the country, domain, endpoint and
            // type-of-service objects rebuild theirs from the source filter alone.
            get { return NetObjectID; }
        }

        public override string Name
        {
            get { return Node.Name; }
        }

        public int NodeID
        {
            get { return _nodeId; }
        }

        public override bool IsDirectional
        {
            get { return true; }
        }

        public static IEnumerable<NetObject> GetAllObjects()
        {
            // Each key has no filters after the ID, so the filter string parsed for NN:12 is just
            // N:12.
            return GetNetflowObjects(SEL_ALL_QUERY, reader => new NetflowNode("NN:" + Convert.ToString(reader["ID"])));
        }

        public static NetObject GetPreviewObject(Limitation viewLim)
        {
            return NetObjectFactory.Create(PreviewDAL.GetPreviewNode(viewLim));
        }
    }
}
