using System;
using System.ServiceModel;
using ValteMex.Logging;
using ValteMex.Netflow.Contracts;
using ValteMex.Orion.NetFlow.BusinessLayerDAL;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Hosts the NTA business layer (<see cref="NTABusinessLayerService"/>) over WCF. The endpoints come from
    /// the program's configuration (service ValteMex.Orion.NetFlow.NTABusinessLayerService); without any,
    /// one net.tcp endpoint listens at net.tcp://localhost:{port}/NTABusinessLayerService, with the port of
    /// the "general" section's businessLayerPort key (17778 when absent).
    /// </summary>
    internal class NTABusinessLayerPlugin
    {
        public const string ServicePath = "NTABusinessLayerService";
        private const int DefaultBusinessLayerPort = 17778;

        private static readonly Log _log = new Log();
        private NTABusinessLayerService _service;
        private ServiceHost _host;

        /// <summary>The port the business layer listens on; known once started.</summary>
        public int BusinessLayerPort { get; private set; }

        public void Start()
        {
            _service = new NTABusinessLayerService(DALProvider.GetInstance());
            _host = new ServiceHost(_service);
            if (_host.Description.Endpoints.Count == 0)
            {
                int port = Settings.GetInt("general", "businessLayerPort", DefaultBusinessLayerPort);
                _host.AddServiceEndpoint(typeof(INTABusinessLayerService), new NetTcpBinding(),
                                         new Uri(string.Format("net.tcp://localhost:{0}/{1}", port, ServicePath)));
            }
            BusinessLayerPort = _host.Description.Endpoints[0].Address.Uri.Port;
            _host.Open();
            _log.InfoFormat("NTA business layer listens at {0}", _host.Description.Endpoints[0].Address.Uri);
        }

        public void Stop()
        {
            if (_host != null)
            {
                try
                {
                    _host.Close();
                }
                catch (Exception ex)
                {
                    _log.Warn("Closing the NTA business layer host failed.", ex);
                    _host.Abort();
                }
                _host = null;
            }
            if (_service != null)
            {
                _service.Dispose();
                _service = null;
            }
        }
    }
}
