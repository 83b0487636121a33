/*
 * Declares the lookups that turn filter keys, such as autonomous system numbers, into display
 * names, plus node and address lookups by interface ID or hostname.
 */
using System.Net;

namespace ValteMex.Netflow.Reporting.Common.Filters
{
    /// <summary>
    /// Provides display names for the keys used in filters.
    /// </summary>
    public interface IFiltersNameProvider
    {
        string GetApplicationName(string appID);

        string GetCountryName(string countryCode);

        string GetHostname(string ipSort);

        string GetIPAddressGroupName(int groupID);

        string GetProtocolName(int protocol);

        string GetTypeOfServiceName(int tosID);

        string GetAutonomousSystemName(int asID);

        string LookupNodeName(long NodeID);

        string LookupInterfaceName(long interfaceID);

        long LookupNodeIDFromInterfaceID(long interfaceID);

        /// <summary>
        /// Reports success as a bool and hands back the address through the out parameter.
        /// </summary>
        bool TryGetIPAddress(string hostname, out IPAddress ipAddr);
    }
}
