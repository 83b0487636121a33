using System;
using System.ServiceModel;
using ValteMex.InformationService.Contract2;

namespace ValteMex.InformationService.InformationServiceClient
{
    /// <summary>
    /// A WCF channel to the information service: the binding comes from the client endpoint of that name in
    /// the program's config, the address is given.
    /// </summary>
    public class InformationServiceConnection : IDisposable
    {
        private readonly ChannelFactory<IInformationService> _factory;
        private IInformationService _channel;

        public InformationServiceConnection(string endpointConfigurationName, string remoteAddress, ServiceCredentials credentials)
        {
            if (String.IsNullOrEmpty(endpointConfigurationName))
                throw new ArgumentException("endpointConfigurationName must not be empty", "endpointConfigurationName");
            if (String.IsNullOrEmpty(remoteAddress))
                throw new ArgumentException("remoteAddress must not be empty", "remoteAddress");

            _factory = new ChannelFactory<IInformationService>(endpointConfigurationName, new EndpointAddress(remoteAddress));
            if (credentials != null)
                credentials.ApplyTo(_factory);
        }

        /// <summary>
        /// The open channel; throws until Open has been called.
        /// </summary>
        public IInformationService Service
        {
            get
            {
                if (_channel == null)
                    throw new InvalidOperationException("The connection is not open");
                return _channel;
            }
        }

        public void Open()
        {
            if (_channel != null)
                return;

            _factory.Open();
            IInformationService channel = _factory.CreateChannel();
            ((ICommunicationObject)channel).Open();
            _channel = channel;
        }

        public void Close()
        {
            var channel = _channel as ICommunicationObject;
            _channel = null;
            if (channel != null)
                channel.Close();
            _factory.Close();
        }

        /// <summary>
        /// Aborts whatever is still open.
        /// </summary>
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
