using System;
using System.Collections.Generic;
using ValteMex.Netflow.Web.DAL;
using ValteMex.Orion.Web;
using ValteMex.Logging;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Web.Reporting.Filters;
using ValteMex.Orion.NPM.Web;

namespace ValteMex.Netflow.Web
{
    /// <summary>
    /// Net object for a NetFlow-enabled interface. Keys must start with "NI:".
    /// </summary>
    public class NetflowInterface : NetflowObject
    {
        private static readonly Log _log = new Log();

        public NetflowInterface(string netObjectId)
        {
            if (netObjectId.StartsWith("NI:"))
            {
                this.NetObjectID = netObjectId;
                try
                {
                    // The filter collection is parsed from the key without its leading "N", so
                    // "NI:7" becomes "I:7".
                    _filters = FiltersHelper.CreateFilterCollection(netObjectId.Substring(1));
                }
                catch (Exception e)
                {
                    _log.Error("Failure parsing NetflowInterface key: " + netObjectId, e);
                    // Parse failures are logged and rethrown as ArgumentException, keeping the
                    // original error as the inner exception.
                    throw new ArgumentException("Failure parsing NetObject key.", e);
                }
            }
            else
            {
                throw new ArgumentException("Cannot construct a NetflowInterface from a key that does not begin with \"NI:\".");
            }
        }

        public override string UnfilteredNetObjectID
        {
            get { return NetObjectID; }
        }

        public override string Name
        {
            get { return Interface.Caption; }
        }

        /// <summary>
        /// Lists only enabled sources whose interface and node exist, ordered by node caption,
        /// interface name and interface index.
        /// </summary>
        private const string SEL_ALL_QUERY = @"
Select NetFlowSources.InterfaceID as ID
From NetFlowSources 
inner join Interfaces on
    NetFlowSources.InterfaceID = Interfaces.InterfaceID and
    NetFlowSources.Enabled = 1 
inner join Nodes ON Interfaces.NodeID = Nodes.NodeID
order by Nodes.Caption, InterfaceName, InterfaceIndex ";

        public static NetObject GetPreviewObject(Limitation viewLim)
        {
            return NetObjectFactory.Create(PreviewDAL.GetPreviewInterface(viewLim));
        }

        /// <summary>
        /// Get a list of all Netflow-enabled objects in this object class
        /// </summary>
        /// <returns>A list of Orion's NetObjects.  When this returns, you must cast each object to NetflowInterface for use.</returns>
        public static IEnumerable<NetObject> GetAllObjects()
        {
            // Each returned ID is turned into an "NI:" key, so ID 7 gives "NI:7".
            return GetNetflowObjects(SEL_ALL_QUERY, reader => new NetflowInterface("NI:" + Convert.ToString(reader["ID"])));
        }

        /// <summary>
        /// Get a list of all Netflow-enabled objects in this object class without applying filtering
        /// </summary>
        /// <returns>A list of Orion's NetObjects.  When this returns, you must cast each object to NetflowInterface for use.</returns>
        public static IEnumerable<NetObject> GetAllObjectsNotFiltered()
        {
            return GetNetflowObjectsNotFiltered(SEL_ALL_QUERY, reader => new NetflowInterface("NI:" + Convert.ToString(reader["ID"])));
        }


        /// <summary>
        /// Interfaces are always directional.
        /// </summary>
        public override bool IsDirectional
        {
            get { return true; }
        }
    }
}
