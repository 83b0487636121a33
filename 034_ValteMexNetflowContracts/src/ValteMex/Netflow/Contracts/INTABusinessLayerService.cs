using System;
using System.ServiceModel;

namespace ValteMex.Netflow.Contracts
{
    /// <summary>
    /// The NetFlow business layer that the collector hosts and the web pages call; a client is disposed after use.
    /// </summary>
    [ServiceContract]
    public interface INTABusinessLayerService : IDisposable
    {
        [OperationContract]
        LicenseInfo GetLicenseInfo();

        [OperationContract]
        void UpdatedCollectorService(string serverName, string port);

        [OperationContract]
        void DeleteCollectorService(string serverName);

        [OperationContract]
        void ResetUnknownTrafficNotifications(string accountId);
    }
}
