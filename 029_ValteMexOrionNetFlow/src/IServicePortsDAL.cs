using System.Collections.Generic;

namespace ValteMex.Orion.NetFlow
{
    internal interface IServicePortsDAL
    {
        /// <summary>
        /// Queries the data source to get the collection of service port numbers already parsed.
        /// </summary>
        Dictionary<int, ServiceKey> EnumerateServicePorts();

        /// <summary>
        /// Gets the list of multiple port Applications
        /// </summary>
        Dictionary<int, MultiPortApp> EnumerateMultiPortApps();
    }
}
