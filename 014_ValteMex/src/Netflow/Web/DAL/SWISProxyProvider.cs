using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Web.InformationService;

namespace ValteMex.Netflow.Web.DAL
{
    /// <summary>
    /// A new proxy to the information service of this server, as the logged-in user.
    /// </summary>
    public class SWISProxyProvider : ISWISProxyProvider
    {
        public IInformationServiceProxy GetProxy()
        {
            return InformationServiceProxy.CreateV3();
        }
    }
}
