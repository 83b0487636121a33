/*
 * Gives the names behind filter keys, such as application, country, host, IP address group,
 * protocol, type of service, autonomous system, node and interface. Each method passes its
 * argument straight to a static look-up of a reporting DAL and returns its answer. The class holds
 * no state of its own.
 */
using System.Net;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.ReportingDAL;

namespace ValteMex.Netflow.Reporting.Filters
{
    /// <summary>
    /// Names for filter keys from the reporting DALs' look-ups in the database.
    /// </summary>
    public class FiltersNameProvider : IFiltersNameProvider
    {
        /// <summary>
        /// Because the provider has no fields, this one shared instance serves all callers, for
        /// example as the name provider of the filter collections built by the DALs.
        /// </summary>
        public static readonly FiltersNameProvider Instance = new FiltersNameProvider();

        public string GetApplicationName(string appID)
        {
            return ApplicationsDAL.GetApplicationName(appID);
        }

        public string GetCountryName(string countryCode)
        {
            return CountriesDAL.GetCountryName(countryCode);
        }

        public string GetHostname(string ipSort)
        {
            return HostsDAL.GetHostname(ipSort);
        }

        public string GetIPAddressGroupName(int groupID)
        {
            return IPGroupsDAL.GetIPAddressGroupName(groupID);
        }

        public string GetProtocolName(int protocol)
        {
            return ProtocolsDAL.GetProtocolName(protocol);
        }

        public string GetTypeOfServiceName(int tosID)
        {
            return TypesOfServiceDAL.GetTypeOfServiceName(tosID);
        }

        public string GetAutonomousSystemName(int asID)
        {
            return AutonomousSystemDAL.GetAutonomousSystemName(asID);
        }

        public string LookupNodeName(long NodeID)
        {
            return LookupFunctionsDAL.LookupNodeName(NodeID);
        }

        public string LookupInterfaceName(long interfaceID)
        {
            return LookupFunctionsDAL.LookupInterfaceName(interfaceID);
        }

        /// <summary>
        /// Gives the node that owns the interface, as the look-up DAL finds it.
        /// </summary>
        public long LookupNodeIDFromInterfaceID(long interfaceID)
        {
            return LookupFunctionsDAL.LookupNodeIDFromInterfaceID(interfaceID);
        }

        /// <summary>
        /// Follows the Try pattern: the bool tells whether the host name was resolved, and ipAddr
        /// carries the address.
        /// </summary>
        public bool TryGetIPAddress(string hostname, out IPAddress ipAddr)
        {
            return HostsDAL.TryGetIPAddress(hostname, out ipAddr);
        }
    }
}
