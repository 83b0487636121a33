using System;
using System.Collections.Generic;

namespace ValteMex.Orion.NetFlow
{
    internal class MonitoredProtocolCache : IMonitoredProtocolCache
    {
        /// <summary>
        /// Static, so all instances share one protocol set. Load swaps in a whole new dictionary
        /// instead of editing this one, so readers see either the old set or the new one.
        /// </summary>
        static Dictionary<byte, byte> protocols = new Dictionary<byte, byte>();
        DateTime lastMonitoredProtocolUpdate;
        MonitoredProtocolDAL protocolsDAL;

        /// <summary>
        /// Instantiates a new MonitoredProtocolCache
        /// </summary>
        /// <param name="protocolsDAL">Instance of MonitoredProtocolDAL that will manage database</param>
        public MonitoredProtocolCache(MonitoredProtocolDAL protocolsDAL)
        {
            if (protocolsDAL == null)
            {
                throw new ArgumentNullException("monitoredProtocolDAL");
            }

            this.protocolsDAL = protocolsDAL;
            // Load runs before the timestamp is stored, so Refresh reloads only after a later
            // change in the database.
            Load();
            lastMonitoredProtocolUpdate = ReadLastMonitoredProtocolsUpdate();
        }

        /// <summary>
        /// This method is used to check if protocol Id is monitored.
        /// </summary>
        /// <param name="protocolID">This is the Id of the protocol that we'll check if it is monitored</param>
        /// <returns>returns true of the protol its monitored, fasle otherwise.</returns>
        public bool IsProtocolMonitored(byte protocolID)
        {
            byte throwaway;
            // Only the presence of the key matters; the stored value is ignored.
            return protocols.TryGetValue(protocolID, out throwaway);
        }

        /// <summary>
        /// This method will load all protocols that are monitored.
        /// </summary>
        public void Load()
        {
            Dictionary<byte, byte> newProtos = protocolsDAL.EnumerateProtocol();
            protocols = newProtos;
        }

        /// <summary>
        /// This method refreshes cache if there are any updates to topt transport protocols by reading the last update timestamp.
        /// </summary>
        public void Refresh()
        {
            DateTime lastUpdate = ReadLastMonitoredProtocolsUpdate();
            // Reloads only when the stored timestamp is strictly newer. An equal or older value
            // leaves the cache unchanged.
            if (lastMonitoredProtocolUpdate < lastUpdate)
            {
                Load();
                lastMonitoredProtocolUpdate = lastUpdate;
            }
        }

        static DateTime ReadLastMonitoredProtocolsUpdate()
        {
            DateTime lastUpdate;
            try
            {
                lastUpdate = FlowEnginesDAL.LastTransportProtocolsUpdate(AppContext.HostName);
                // MinValue means there is no usable timestamp. One update is attempted, and a
                // second MinValue throws.
                if (lastUpdate == DateTime.MinValue)
                {
                    FlowEnginesDAL.UpdateLastMonitoredProtocols();
                    lastUpdate = FlowEnginesDAL.LastTransportProtocolsUpdate(AppContext.HostName);
                    if (lastUpdate == DateTime.MinValue)
                    {
                        throw new ApplicationException("Last Monitored Protocols update is invalid (after update)");
                    }
                }
            }
            catch (LastUpdateNotFoundException)
            {
                // No flow engine exists for this host yet, so one is inserted and the timestamp is
                // read again.
                FlowEnginesDAL.InsertEngine(AppContext.HostName, "2055", AppContext.BusinessLayerPort, Settings.CompressionEngineTimeout);
                lastUpdate = FlowEnginesDAL.LastTransportProtocolsUpdate(AppContext.HostName);
                if (lastUpdate == DateTime.MinValue)
                {
                    throw new ApplicationException("Last Monitored Protocols update is invalid (after adding flow engine)");
                }
            }
            return lastUpdate;
        }
    }
}
