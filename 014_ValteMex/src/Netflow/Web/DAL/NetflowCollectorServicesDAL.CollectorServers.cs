using System.Data;

namespace ValteMex.Netflow.Web.DAL
{
    public partial class NetflowCollectorServicesDAL
    {
        /// <summary>
        /// Each collector engine with its keep-alive time and the port it listens on for flows.
        /// </summary>
        public DataTable GetCollectorServers()
        {
            using (var proxy = _proxyProvider.GetProxy())
            {
                return proxy.Query(QUERY_SELECT);
            }
        }
    }
}
