using System;
using System.ServiceModel;

namespace ValteMex.Netflow.Contracts
{
    /// <summary>
    /// WCF client of the NTA business layer that the collector hosts: net.tcp with the default binding at
    /// net.tcp://{host}:{port}/NTABusinessLayerService, as the collector's NTABusinessLayerPlugin opens it.
    /// </summary>
    public class NTABusinessLayerProxy : ClientBase<INTABusinessLayerService>, INTABusinessLayerService
    {
        public const string ServicePath = "NTABusinessLayerService";

        public NTABusinessLayerProxy(string host, int port)
            : base(new NetTcpBinding(), new EndpointAddress(new Uri(string.Format("net.tcp://{0}:{1}/{2}", host, port, ServicePath))))
        {
        }

        public LicenseInfo GetLicenseInfo()
        {
            return Channel.GetLicenseInfo();
        }

        public void UpdatedCollectorService(string serverName, string port)
        {
            Channel.UpdatedCollectorService(serverName, port);
        }

        public void DeleteCollectorService(string serverName)
        {
            Channel.DeleteCollectorService(serverName);
        }

        public void ResetUnknownTrafficNotifications(string accountId)
        {
            Channel.ResetUnknownTrafficNotifications(accountId);
        }
    }
}
