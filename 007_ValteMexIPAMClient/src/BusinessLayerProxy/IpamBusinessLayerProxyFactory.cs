using System;
using System.Globalization;
using System.Linq.Expressions;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.Web;
using ValteMex.Logging;


namespace ValteMex.IPAM.Client.BusinessLayerProxy
{
    public class IpamBusinessLayerProxyFactory
    {
        // netTcp.Port specific constants
        public const string BusinessLayerClientBindingName = "Orion.IPAM.BusinessLayer.NetTcp";
        private const string BusinessLayerServicePath = "/orion/ipam/businesslayer";
        private const string ServerName = "localhost";
        private const int Port = 17777;
        private static readonly Log log = new Log();

        /// <summary>
        /// Get a proxy object connected to the business layer service on the local machine, using the
        /// credentials of the current web user. The proxy is constructed using the TCP binding.
        /// </summary>
        /// <returns>An IpamProxyClient object</returns>
        public static IIpamBusinessLayerProxyClient GetBusinessLayer()
        {
            // This needs a current HTTP request that has a profile, so it works only inside a web
            // request.
            string username = HttpContext.Current.Profile.UserName;
            string password = Orion.Web.OrionMembershipProvider.GetPassword( username );
            return GetBusinessLayer( ServerName, Port, username, password );
        }

        /// <summary>
        /// Get a proxy object connected to the business layer service. The proxy is constructed
        /// using the TCP binding.
        /// </summary>
        /// <param name="address">The IP address of the service to connect to (or a hostname)</param>
        /// <param name="port">The port to connect to</param>
        /// <param name="username">Username of the user to connect to the service as</param>
        /// <param name="password">Password for the given user</param>
        /// <returns>An IpamProxyClient object</returns>
        public static IIpamBusinessLayerProxyClient GetBusinessLayer( string address, int port, string username, string password )
        {
            return CreateBusinessLayer( address, port, username, password, null );
        }

        /// <summary>
        /// Get an IpamBusinessLayerProxyClient object connected to the relevant service. The proxy is constructed
        /// using the passed in NetTcpBinding.
        /// </summary>
        /// <param name="address">The IP address of the service to connect to (or a hostname)</param>
        /// <param name="port">The port to connect to</param>
        /// <param name="username">Username of the user to connect to the service as</param>
        /// <param name="password">Password for the given user</param>
        /// <param name="binding">Precreated netTcpBinding to use for this client.</param>
        /// <returns>An IpamBusinessLayerClient object</returns>
        public static IIpamBusinessLayerProxyClient GetBusinessLayer( string address, int port, string username, string password, NetTcpBinding binding )
        {
            if ( binding == null )
                throw new ArgumentNullException( "binding" );

            return CreateBusinessLayer( address, port, username, password, binding );
        }

        private static IIpamBusinessLayerProxyClient CreateBusinessLayer( string address, int port, string username, string password, NetTcpBinding binding )
        {
            using ( log.Block( "Business layer instantiation" ) )
            {
                Binding b;
                if ( binding != null )
                    b = binding;
                else
                    b = WcfHelper.GetBinding<NetTcpBinding>( BusinessLayerClientBindingName, true );

                // A missing configured binding fails here, before any connection is attempted.
                if ( b == null )
                    throw new ApplicationException("TCP binding not found" );

                try
                {
                    string uri =
                        string.Format( CultureInfo.InvariantCulture, "net.tcp://{0}:{1}{2}", address, port, BusinessLayerServicePath );
                    IIpamBusinessLayerProxyClient result = TryToCreateProxy( b, uri, username, password );
                    log.InfoFormat( "Business layer contacted at {0}:{1} (netTcp)", address, port );
                    return result;
                }
                catch
                {
                    log.DebugFormat( "Cannot connect to business layer at {0}:{1}", address, port );
                }

                throw new ApplicationException( "No business layer available." );
            }
        }

        private static IIpamBusinessLayerProxyClient TryToCreateProxy( Binding binding, string endpoint, string username, string password )
        {
            if ( binding == null )
                throw new ArgumentNullException( "binding" );
            if ( endpoint == null )
                throw new ArgumentNullException( "endpoint" );

            return new IpamBusinessLayerProxyClient( binding, new EndpointAddress( endpoint ), username, password );
        }

        public static NetTcpBinding GetNetTcpBinding()
        {
            // Unlike CreateBusinessLayer, this passes false and may return null, so callers must
            // check.
            NetTcpBinding netTcpBinding = WcfHelper.GetBinding<NetTcpBinding>( BusinessLayerClientBindingName, false );
            return netTcpBinding;
        }
    }
}
