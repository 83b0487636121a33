using System;
using ValteMex.IPAM.Client.SwisProxy;
using ValteMex.IPAM.Client.BusinessLayerProxy;
using ValteMex.IPAM.Contract.Service;
using ValteMex.Logging;
using System.ServiceModel;


namespace ValteMex.IPAM.Client
{
    /// <summary>
    /// This is the main IPAM class that provides access to all IPAM data.  The class
    /// is a wrapper around the Orion SDK functionality.
    /// </summary>
    public class IpamClientProxy : IDisposable
    {
        // constructors and destructors

        /// <summary>
        /// Private constructor; instances are created through CreateProxy.
        /// </summary>
        private IpamClientProxy()
            : base()
        {
        }

        public void Dispose()
        {
            // Both connections are disposed under the same lock that the lazy getters use, so a
            // connection cannot be created while another thread is disposing.
            lock (syncRoot)
            {
                if (swisConnection != null)
                {
                    swisConnection.Dispose();
                }
                if (bizLayerProxy != null)
                {
                    bizLayerProxy.Dispose();
                }
            }
        }

        private string address;
        private int port;
        private string account;
        private string password;
        private SwisProxy.IpamInformationServiceProxy swisConnection;
        private IPAMInfoProxy swisProxy;

        public IPAMInfoProxy SwisProxy
        {
            get
            {
                lock (syncRoot)
                {
                    // The connection is created on first use from the settings stored by
                    // InitializeProxy.
                    if (swisProxy == null)
                    {
                        swisConnection = IpamInformationServiceProxyFactory.GetIpamInformationServiceProxy(address, port, account, password);
                        swisProxy = new IPAMInfoProxy(swisConnection);
                    }
                    return swisProxy;
                }
            }
        }

        private IIpamBusinessLayerProxyClient bizLayerProxy;
        private NetTcpBinding bizLayerBinding;
        internal IIpamBusinessLayerProxyClient BizLayerProxy
        {
            get
            {
                lock (syncRoot)
                {
                    if (bizLayerProxy == null)
                    {
                        // When CreateProxy was called without a binding, the factory's default
                        // binding is used.
                        if (bizLayerBinding == null)
                        {
                            bizLayerProxy = IpamBusinessLayerProxyFactory.GetBusinessLayer(address, port, account, password);
                        }
                        else
                        {
                            bizLayerProxy = IpamBusinessLayerProxyFactory.GetBusinessLayer(address, port, account, password, bizLayerBinding);
                        }
                    }
                    return bizLayerProxy;
                }
            }
        }

        private IPAMAppProxy ao;
        public IPAMAppProxy AppProxy
        {
            get => ao;
            private set => ao = value;
        }

        private Object syncRoot = new Object();

        public void TestBusinessLayerConnection()
        {
            this.BizLayerProxy.TestConnection();
        }

        /// <summary>
        /// Creates Ipam object capable to communicate with business-layer service
        /// </summary>
        /// <param name="businessLayerHostAddress">Host address of business-layer service</param>
        /// <param name="businessLayerHostPort">Port of business-layer service</param>
        /// <param name="orionAccount">Orion account to use while connecting</param>
        /// <param name="orionAccountPassword">Password of the orion account</param>
        /// <param name="bizLayerBinding">binding used for the business-layer communication</param>
        /// <returns>IPAM object connected to the specified ip-address and service</returns>
        public static IpamClientProxy CreateProxy(string businessLayerHostAddress, int businessLayerHostPort, string orionAccount, string orionAccountPassword, NetTcpBinding bizLayerBinding)
        {
            // The overload that takes a binding requires a non-null one. Callers that want the
            // default use the other overload.
            if(bizLayerBinding == null) throw new ArgumentNullException("bizLayerBinding");

            return InitializeProxy(businessLayerHostAddress, businessLayerHostPort, orionAccount, orionAccountPassword, bizLayerBinding);
        }

        /// <summary>
        /// Creates Ipam object capable to communicate with business-layer service
        /// </summary>
        /// <param name="businessLayerHostAddress">Host address of business-layer service</param>
        /// <param name="businessLayerHostPort">Port of business-layer service</param>
        /// <param name="orionAccount">Orion account to use while connecting</param>
        /// <param name="orionAccountPassword">Password of the orion account</param>
        /// <returns>IPAM object connected to the specified ip-address and service</returns>
        public static IpamClientProxy CreateProxy(string businessLayerHostAddress, int businessLayerHostPort, string orionAccount, string orionAccountPassword)
        {
            return InitializeProxy(businessLayerHostAddress, businessLayerHostPort, orionAccount, orionAccountPassword, null);
        }

        private static IpamClientProxy InitializeProxy(string businessLayerHostAddress, int businessLayerHostPort, string orionAccount, string orionAccountPassword, NetTcpBinding bizLayerBinding)
        {
            IpamClientProxy proxy = new IpamClientProxy();
            proxy.account = orionAccount;
            proxy.address = businessLayerHostAddress;
            proxy.port = businessLayerHostPort;
            proxy.password = orionAccountPassword;
            // AppProxy is created while the binding is still unset. It must not open the business
            // layer connection in its constructor, or the default binding would be used.
            proxy.AppProxy = new IPAMAppProxy(proxy);
            proxy.bizLayerBinding = bizLayerBinding;
            return proxy;
        }
    }
}
