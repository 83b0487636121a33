using System;
using System.Data;
using System.Xml;
using ValteMex.InformationService.InformationServiceClient;

namespace ValteMex.InformationService.Contract2
{
    /// <summary>
    /// A client of the information service: the binding is the client endpoint of that name in the
    /// program's config, the address is given.
    /// </summary>
    public class InfoServiceProxy : IDisposable
    {
        private readonly InformationServiceConnection _connection;

        public InfoServiceProxy(string endpointConfigurationName, string remoteAddress, ServiceCredentials credentials)
        {
            _connection = new InformationServiceConnection(endpointConfigurationName, remoteAddress, credentials);
        }

        public void Open()
        {
            _connection.Open();
        }

        public DataTable Query(string query)
        {
            return _connection.Service.Query(query);
        }

        public DataTable Query(string query, PropertyBag parameters)
        {
            return _connection.Service.QueryWithParameters(query, parameters);
        }

        public XmlElement Invoke(string entity, string verb, XmlElement[] parameters)
        {
            return _connection.Service.Invoke(entity, verb, parameters);
        }

        public void Dispose()
        {
            _connection.Dispose();
        }
    }
}
