using System;
using System.ServiceModel;
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Core.Common.Indications
{
    /// <summary>
    /// Publishes indications through the information service's indication reporter; the binding is
    /// the client endpoint of that name in the program's config, the address is given.
    /// </summary>
    public class IndicationReporterProxy : IDisposable
    {
        private readonly ChannelFactory<IIndicationReporter> _factory;
        private IIndicationReporter _channel;

        public IndicationReporterProxy(string endpointConfigurationName, string remoteAddress)
        {
            _factory = new ChannelFactory<IIndicationReporter>(endpointConfigurationName, new EndpointAddress(remoteAddress));
        }

        public void ReportIndication(string indicationType, PropertyBag indicationProperties, PropertyBag sourceInstanceProperties)
        {
            if (_channel == null)
                _channel = _factory.CreateChannel();
            _channel.ReportIndication(indicationType, indicationProperties, sourceInstanceProperties);
        }

        public void Dispose()
        {
            var channel = _channel as ICommunicationObject;
            _channel = null;
            if (channel != null)
                channel.Abort();
            _factory.Abort();
        }
    }
}
