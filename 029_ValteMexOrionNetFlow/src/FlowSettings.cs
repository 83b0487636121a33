/*
 * Static holder for the flow collector's port list, receive buffer size and listening address.
 * Refresh reloads the ports from this host's engine settings record, creating the record first
 * when none exists, and resets the buffer size to its default each time.
 */
using System.Collections.Generic;
using System.Net;
using ValteMex.Netflow.Common;
using ValteMex.Orion.NetFlow.DAL;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// This class is a singleton
    /// </summary>
    static class FlowSettings
    {
        /// <summary>
        /// Public setter exists, but every Refresh writes DEFAULT_BUFFER_SIZE back over any value
        /// set here.
        /// </summary>
        static int _bufferSize = DEFAULT_BUFFER_SIZE;
        static readonly IPAddress _collectionIPaddress = IPAddress.Any;
        /// <summary>
        /// NetflowPorts returns this list object itself, so callers see it cleared and refilled by
        /// each Refresh.
        /// </summary>
        static List<ushort> _ports = new List<ushort>();

        public static IList<ushort> NetflowPorts
        {
            get { return _ports; }
        }

        public static int BufferSize
        {
            get { return _bufferSize; }
            set { _bufferSize = value; }
        }

        public static IPAddress CollectionIPaddress
        {
            get { return _collectionIPaddress; }
        }

        public static void Refresh()
        {
            RetrieveSettingsFromDB();
        }

        static bool RetrieveSettingsFromDB()
        {
            // The list is emptied before the settings are read, so it stays empty if the lookup
            // below throws.
            _ports.Clear();
            ISettingsDictionary settingsDictionary = FlowEnginesDAL.FindEngineSettings(AppContext.HostName);
            if (settingsDictionary.Count == 0)
            {
                // No settings row exists for this host, so one is inserted with a default port
                // string and then read back; if the read is still empty an ApplicationException
                // ends the refresh.
                FlowEnginesDAL.InsertEngine(AppContext.HostName, "2055", AppContext.BusinessLayerPort, Settings.CompressionEngineTimeout);
                settingsDictionary = FlowEnginesDAL.FindEngineSettings(AppContext.HostName);
                if (settingsDictionary.Count == 0)
                {
                    throw new System.ApplicationException("Error getting engine settings");
                }
            }           
            
            {

                string ports = settingsDictionary.GetString("NetFlowPort");
                int port = 0;
                // The NetFlowPort setting is a comma-separated list; for example
                // "2055,abc,2055,70000" yields 2055 once and then the fallback port for 70000,
                // while "abc" fails parsing and is skipped.
                foreach (string netFlowport in ports.Split(','))
                {
                    if (int.TryParse(netFlowport, out port))
                    {
                        var netflowPort = AdjustPort(port, false);

                        // Keeps the list free of duplicates, including when two out-of-range
                        // entries both map to the same default.
                        if (!_ports.Contains(netflowPort))
                            _ports.Add(netflowPort);
                    }
                }
            }
         
            // Other settings
            _bufferSize = DEFAULT_BUFFER_SIZE; // we don't need more memory to store SFlow in memory
            return false;
        }

        const int DEFAULT_SFLOW_PORT = 6343;
     
        /// <summary>
        /// Ports at or below zero or above 65535 fall back to a default, picked by the sFlow flag;
        /// in-range values are cast to ushort unchanged.
        /// </summary>
        static ushort AdjustPort(int port, bool sFlow)
        {
            // If we're out of limits, use defaults
            if (port <= 0 || port > 65535)
            {
                if (sFlow) return DEFAULT_SFLOW_PORT;
                else return ushort.Parse("2055");
            }

            ushort flowPort = (ushort)port;

            return flowPort;
        }

        const int DEFAULT_BUFFER_SIZE = 20496000;
    }
}
