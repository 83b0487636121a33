using System.Globalization;
using ValteMex.InformationService.Contract2;
using ValteMex.Logging;

namespace ValteMex.IPAM.Client.SwisProxy
{
    /// <summary>
    /// This factory gets you Information Service client proxies tailored for IPAM
    /// </summary>
	public class IpamInformationServiceProxyFactory
	{
	    /// <summary>
	    /// One logger shared by the whole factory.
	    /// </summary>
	    private static readonly Log log = new Log();

        /// <summary>
        /// Default remote port of the SWIS, default value: 17777
        /// </summary>
	    public const int DefaultPort = 17777;

        /// <summary>
        /// Default remote address of the SWIS, default value: 127.0.0.1
        /// </summary>
        public const string DefaultIp = "127.0.0.1";

        /// <summary>
        /// Names the endpoint which is the address of the TCP NET binding.
        /// </summary>
        private const string EndpointTcpIp = "net.tcp://{0}:{1}/ValteMex/InformationService/Orion/ssl";

        /// <summary>
        /// Names the endpoint which is the address of the PIPE NET binding.
        /// </summary>
        private const string EndpointPipeUserName = "net.pipe://{0}/ValteMex/InformationService/Orion";

        /// <summary>
        /// Defines the name of the endpoint configuration that hosts the TCP bindings.
        /// </summary>
        private const string TcpIpClientEndpointName = "OrionTcpBinding_InformationServicev2";

        /// <summary>
        /// An optional format string from app settings; when it is set, it replaces the built-in
        /// TCP address.
        /// </summary>
        private static string OrionEndpointAddress
        {
            get
            {
                return System.Configuration.ConfigurationManager.AppSettings["SWOISv2.RemoteEndpoint"];
            }
        }

        private static string GetTcpAddress(string IP, int port)
        {
            string endpoint;
            string connectStr = OrionEndpointAddress;

            if (!string.IsNullOrEmpty(connectStr))
            {
                // A configured format string gets only the IP as {0}, so the port argument is
                // ignored on this path.
                endpoint = string.Format(CultureInfo.InvariantCulture, connectStr, IP);
            }
            else
            {
                endpoint = string.Format(CultureInfo.InvariantCulture, EndpointTcpIp, IP, port);
            }
            return endpoint;
        }

        /// <summary>
        /// Creates a new Information Service client proxy using the default IP address and port number within
        /// the context of the specified username and password information.
        /// </summary>
        /// <param name="username">Valid username for Orion necessary for authentication on the SWIS.</param>
        /// <param name="password">Valid password for Orion necessary for authentication on the SWIS.</param>
        /// <returns></returns>
        public static IpamInformationServiceProxy GetIpamInformationServiceProxy(string username, string password)
        {
            return GetIpamInformationServiceProxy(DefaultIp, DefaultPort, username, password);
        }
        
        /// <summary>
        /// Creates a new Information Service client proxy using the specified IP address and port number within
        /// the context of the specified username and password information.
        /// </summary>
        /// <param name="address">IP address of the SWIS.</param>
        /// <param name="port">Port number of the SWIS.</param>
        /// <param name="username">Valid username for Orion necessary for authentication on the SWIS.</param>
        /// <param name="password">Valid password for Orion necessary for authentication on the SWIS.</param>
        /// <returns></returns>
        public static IpamInformationServiceProxy GetIpamInformationServiceProxy(string address, int port, string username, string password)
        {
            if (string.IsNullOrEmpty(address)) throw new System.ArgumentException("address");
            // Valid TCP ports are 1 to 65535.
            if (port <= 0 || port > 65535) throw new System.ArgumentException("port");
            // The password is not checked, so it may be empty.
            if (string.IsNullOrEmpty(username)) throw new System.ArgumentException("username");

            using (log.Block("SWIS proxy layer instantiation"))
            {
                System.Exception netTcpException = null;
                string netTcpEndpoint;

                // Only the net.tcp endpoint is tried. Any failure is logged at debug level and
                // wrapped in the exception thrown below.
                try
                {
                    netTcpEndpoint = GetTcpAddress(address, port);
                    IpamInformationServiceProxy pxy = TryToCreateProxy(netTcpEndpoint, username, password);
                    log.InfoFormat("SWIS proxy layer contacted at {0}:{1} (netTcp)", address, port);
                    return pxy;
                }
                catch (System.Exception ex)
                {
                    log.DebugFormat("Cannot connect to SWIS proxy layer at {0}:{1}", address, port);
                    netTcpException = ex;
                }

                // Reached only after the try has failed; the original error is kept as the inner
                // exception.
                throw new System.ApplicationException("No SWIS proxy layer available.", netTcpException);
            }
        }

        private static IpamInformationServiceProxy TryToCreateProxy(string endpoint, string username, string password)
        {
            if (endpoint == null) throw new System.ArgumentNullException("endpoint");      
            if (string.IsNullOrEmpty(username)) throw new System.ArgumentException("username");

            // The endpoint configuration name selects the binding from the app config, and the
            // endpoint string sets the address.
            ServiceCredentials serviceCredentials = new UsernameCredentials(username, password);
            return new IpamInformationServiceProxy(TcpIpClientEndpointName, endpoint, serviceCredentials);
        }
	}
}
