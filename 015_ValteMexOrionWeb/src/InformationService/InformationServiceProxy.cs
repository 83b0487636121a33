/*
 * Opens a connection to the information service as the current web user and runs SWQL queries over
 * it, turning service faults into SwisQueryException. CreateV3 builds and opens the proxy, and
 * both Query overloads go through Run. Dispose closes the connection.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.ServiceModel;
using System.Web;
using ValteMex.InformationService.Contract2;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.Web.InformationService
{
    /// <summary>
    /// Runs SWQL queries for the website, as the logged-in user, against the information service
    /// v3 endpoint of web.config ("SWOISv3.RemoteEndpoint" with {0} for the server, binding
    /// "OrionTcpBinding_InformationServicev3").
    /// </summary>
    public class InformationServiceProxy : IInformationServiceProxy
    {
        private static readonly Log _log = new Log();
        private const string LicenseFaultText = "LicenseStoreException";
        private readonly OrionInfoServiceProxy _proxy;

        private InformationServiceProxy(OrionInfoServiceProxy proxy)
        {
            _proxy = proxy;
        }

        public static InformationServiceProxy CreateV3()
        {
            return CreateV3("localhost");
        }

        public static InformationServiceProxy CreateV3(string serverName)
        {
            // The configured endpoint is a format string whose {0} is filled by serverName, which
            // is "localhost" when none is given. The user and password come from the current
            // request's profile and the membership provider, so this needs a running web request.
            string endpoint = string.Format(ConfigurationManager.AppSettings["SWOISv3.RemoteEndpoint"], serverName);
            string user = HttpContext.Current.Profile.UserName;
            var proxy = new OrionInfoServiceProxy("OrionTcpBinding_InformationServicev3", endpoint,
                new UsernameCredentials(user, OrionMembershipProvider.GetPassword(user)));
            proxy.Open();
            return new InformationServiceProxy(proxy);
        }

        public DataTable Query(string query)
        {
            return Run(query, () => _proxy.Query(query));
        }

        public DataTable Query(string query, IDictionary<string, object> parameters)
        {
            // The dictionary is copied into a PropertyBag, the type the service's parameterised
            // Query takes.
            var bag = new PropertyBag();
            foreach (var pair in parameters)
                bag.Add(pair.Key, pair.Value);
            return Run(query, () => _proxy.Query(query, bag));
        }

        public void Dispose()
        {
            _proxy.Dispose();
        }

        private static DataTable Run(string query, Func<DataTable> run)
        {
            try
            {
                return run();
            }
            catch (FaultException<InfoServiceFaultContract> ex)
            {
                _log.ErrorFormat("SWQL query failed: {0}\n{1}", query, ex.Detail.Message);
                string message = ex.Detail.Message ?? string.Empty;
                // A fault whose message contains "LicenseStoreException" becomes a licensing
                // error, and any other fault becomes an unknown error. The fault is logged with
                // its query first and kept as the inner exception. Exceptions that are not service
                // faults pass through unchanged.
                throw new SwisQueryException(message,
                    message.Contains(LicenseFaultText) ? SwisQueryException.Reason.LicensingError : SwisQueryException.Reason.Unknown, ex);
            }
        }
    }
}
