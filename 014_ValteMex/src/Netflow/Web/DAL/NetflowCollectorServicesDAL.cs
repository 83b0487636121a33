/*
 * Lets the web layer change a collector server's port or delete a collector server. Each call
 * first rejects a null or empty server name, so no business-layer object is ever created for bad
 * input. It then builds a BusinessLayerFactory over a new FlowEnginesDAL, creates an object from
 * it, makes one call and disposes it when the using block ends. The parameterless constructor
 * chains to the injecting one with a new SWISProxyProvider.
 */
using System;
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Contracts;
using ValteMex.Netflow.Web.DALInterfaces;
using ValteMex.Netflow.Strings;
using ValteMex.Orion.NetFlow;

namespace ValteMex.Netflow.Web.DAL
{
    public partial class NetflowCollectorServicesDAL : INetflowCollectorServicesDAL
    {
        private const string QUERY_SELECT = @"SELECT ServerName, FlowCollectorKeepAlive AS KeepAlive, NetFlowPort FROM Orion.NetFlow.Engine";

        private ISWISProxyProvider _proxyProvider;

        public NetflowCollectorServicesDAL()
            : this(new SWISProxyProvider())
        {
        }

        public NetflowCollectorServicesDAL(ISWISProxyProvider proxyProvider)
        {
            _proxyProvider = proxyProvider;
        }

        public void SetCollectorServerPort(string serverName, string port)
        {
            if (String.IsNullOrEmpty(serverName))
            {
                throw new ArgumentException("Argument cannot be null or empty string", "serverName");
            }

            // The port string is passed through unchecked. The created object is disposed as soon
            // as the single update returns or throws.
            using (var ncs = new BusinessLayerFactory(new FlowEnginesDAL()).Create(true))
            {
                ncs.UpdatedCollectorService(serverName, port);
            }
        }

        public void DeleteCollectorServer(string serverName)
        {
            if (String.IsNullOrEmpty(serverName))
            {
                throw new ArgumentException("Argument cannot be null or empty string", "serverName");
            }

            using (var ncs = new BusinessLayerFactory(new FlowEnginesDAL()).Create(true))
            {
                ncs.DeleteCollectorService(serverName);
            }
        }
    }
}
