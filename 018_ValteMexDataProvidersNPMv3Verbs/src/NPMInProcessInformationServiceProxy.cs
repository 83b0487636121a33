using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using ValteMex.InformationService.Contract2;
using ValteMex.InformationService.InformationServiceClient;
using ValteMex.Logging;

namespace ValteMex.Data.Providers.NPM.v3.Verbs
{
    /// <summary>
    /// Runs SWQL queries for the verbs on the information service that hosts them. The service is
    /// reached through the client endpoint named by the setting "InformationServiceEndpointName"
    /// ("InformationService" when unset) at the setting "InformationServiceAddress".
    /// </summary>
    public class NPMInProcessInformationServiceProxy
    {
        private static readonly Log _log = new Log();
        private static readonly Lazy<NPMInProcessInformationServiceProxy> _default = new Lazy<NPMInProcessInformationServiceProxy>(
            () => new NPMInProcessInformationServiceProxy(
                ConfigurationManager.AppSettings["InformationServiceEndpointName"] ?? "InformationService",
                ConfigurationManager.AppSettings["InformationServiceAddress"] ?? "net.tcp://127.0.0.1:17777/ValteMex/InformationService/v3/Orion"));

        private readonly string _endpointName;
        private readonly string _address;

        public NPMInProcessInformationServiceProxy(string endpointName, string address)
        {
            _endpointName = endpointName;
            _address = address;
        }

        public static NPMInProcessInformationServiceProxy Default
        {
            get { return _default.Value; }
        }

        /// <summary>
        /// Runs the query with the named arguments (an object whose properties, or a dictionary whose
        /// entries, are the @parameters). A failure is thrown when throwOnError is set; otherwise it is
        /// logged and an empty table returned.
        /// </summary>
        public DataTable Query(string swql, object namedArgs, bool throwOnError)
        {
            var parameters = new PropertyBag();
            var dictionary = namedArgs as IDictionary<string, object>;
            if (dictionary != null)
            {
                foreach (KeyValuePair<string, object> argument in dictionary)
                    parameters[argument.Key] = argument.Value;
            }
            else if (namedArgs != null)
            {
                foreach (var property in namedArgs.GetType().GetProperties())
                    parameters[property.Name] = property.GetValue(namedArgs, null);
            }

            try
            {
                using (var connection = new InformationServiceConnection(_endpointName, _address, null))
                {
                    connection.Open();
                    return connection.Service.QueryWithParameters(swql, parameters);
                }
            }
            catch (Exception ex)
            {
                if (throwOnError)
                    throw;
                _log.Error(string.Format("Query failed: {0}", swql), ex);
                return new DataTable();
            }
        }
    }
}
