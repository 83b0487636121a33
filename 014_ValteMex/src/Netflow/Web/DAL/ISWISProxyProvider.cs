using ValteMex.Orion.Core.Common;

namespace ValteMex.Netflow.Web.DAL
{
    /// <summary>
    /// Opens a proxy to the information service; the SWQL DALs take one so that tests can put another in.
    /// </summary>
    public interface ISWISProxyProvider
    {
        IInformationServiceProxy GetProxy();
    }
}
