using System.Collections.Generic;
using ValteMex.Logging;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Maintains a mapping from port numbers to application numbers, for the purpose of quickly determining application
    /// numbers for master ports from netflow v5 records.
    /// </summary>
    internal class ServicePortList : IServicePortList
    {
        #region Private fields
        private static readonly Log _log = new Log();
        private readonly IServicePortsDAL _servicePortsDal;
        private Dictionary<int, ServiceKey> _tcpServices = new Dictionary<int, ServiceKey>();
        private Dictionary<int, ServiceKey> _udpServices = new Dictionary<int, ServiceKey>();
        #endregion

        /// <summary>
        /// Creates the list.
        /// </summary>
        /// <param name="dal">Data access layer</param>
        public ServicePortList(IServicePortsDAL dal)
        {
            if (dal == null)
            {
                throw new System.ArgumentNullException("dal");
            }
            _servicePortsDal = dal;
        }

        /// <summary>
        /// Queries whether a port number maps to an application number.
        /// </summary>
        /// <param name="port">The master port number</param>
        /// <param name="protocol">The protocol number (must be either tcp (6) or udp (17))</param>
        /// <param name="appNumber">The application number for the port (gets set to -1 if the port is not matched)</param>
        /// <returns><paramref name="appNumber"/> >= 0, if <paramref name="port"/> maps to an application number.</returns>
        public bool ContainsPort(int port, int protocol, out int appNumber)
        {
            ServiceKey key;

            if (protocol == 6) //tcp
            {
                if(_tcpServices.TryGetValue(port, out key))
                {
                    appNumber = key.AppNumber;
                    return true;
                }
            }
            else if (protocol == 17) //udp
            {
                if (_udpServices.TryGetValue(port, out key))
                {
                    appNumber = key.AppNumber;
                    return true;
                }
            }

            appNumber = -1;
            return false;
        }

        /// <summary>
        /// Pulls and synchronizes a set of single-port and multi-port applications from the database.
        /// This operation is safe for real-time use.
        /// </summary>
        public void Refresh()
        {
            // Single-port entries are read into the new maps by AppNumber, which serves as the
            // port here.
            Dictionary<int, ServiceKey> sPorts = _servicePortsDal.EnumerateServicePorts();
            Dictionary<int, MultiPortApp> mPorts = _servicePortsDal.EnumerateMultiPortApps();

            // The new maps are filled separately and swapped in at the end, so lookups during a
            // refresh still see the previous complete maps.
            var tcp = new Dictionary<int, ServiceKey>(_tcpServices.Count);
            var udp = new Dictionary<int, ServiceKey>(_udpServices.Count);

            //add all the single-port applications
            foreach (var app in sPorts.Values)
            {
                // Dictionary.Add throws on a repeated number, which aborts the refresh and leaves
                // the current maps in place.
                if (app.TCP) tcp.Add(app.AppNumber, app);
                if (app.UDP) udp.Add(app.AppNumber, app);
            }

            //add all the multi-port applications 
            foreach (var multiapp in mPorts.Values)
            {
                if (multiapp.Key.TCP)
                {
                    foreach (int port in multiapp.Ports)
                    {
                        //check for a port conflict
                        if (tcp.ContainsKey(port))
                        {
                            // The log message calls the losing mapping single-port, but it can
                            // also be an earlier multi-port app that claimed the same port.
                            HandleConflict(port, multiapp.Key.AppNumber, true);
                        }

                        //this port number is either free so we take it, or else we overwrite the previously mapped app
                        tcp[port] = multiapp.Key;
                    }
                }
                if (multiapp.Key.UDP)
                {
                    foreach (int port in multiapp.Ports)
                    {
                        //check for a port conflict
                        if (udp.ContainsKey(port))
                        {
                            HandleConflict(port, multiapp.Key.AppNumber, false);
                        }

                        //this port number is either free so we take it, or else we overwrite the previously mapped app
                        udp[port] = multiapp.Key;
                    }
                }
            }

            //if everything has succeeded up to this point, we switch the internal dictionary to the newly refreshed copy
            _tcpServices = tcp;
            // Each reference assignment is atomic, though a reader between the two can see new TCP
            // data next to old UDP data.
            _udpServices = udp;
        }

        /// <summary>
        /// Prints debug output warning on application port conflicts.
        /// </summary>
        /// <param name="port">Conflicting port number.</param>
        /// <param name="appNum">Winning app number.</param>
        /// <param name="tcp">TCP protocol.</param>
        private void HandleConflict(int port, int appNum, bool tcp)
        {
            _log.DebugFormat(
@"Application port conflict: port number {0} is monitored by a single-port application under {1} protocol, 
        and is also monitored by a multi-port application with id {2}.  The single-port application will be ignored.",
                port, tcp ? "TCP" : "UDP", appNum);
        }
    }
}
