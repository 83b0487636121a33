using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Core.Models.DiscoveredObjects;

namespace ValteMex.Orion.Core.Models.Discovery
{
    /// <summary>
    /// Provides configuration parameters transfer object between discovery job and plugins.
    /// </summary>
    public class DiscoveryJobContext
    {
        public int EngineId { get; set; }

        /// <summary>
        /// Id of discovery profile.
        /// </summary>
        public int? ProfileId { get; set; }

        public int HopCount { get; set; }

        /// <summary>
        /// Timeout for ICMP requests.
        /// </summary>
        public TimeSpan IcmpTimeout { get; set; }

        /// <summary>
        /// List of SNMP credentials and set of SNMP ports.
        /// </summary>
        public DiscoveryCommonSnmpConfiguration SnmpConfiguration { get; set; }

        /// <summary>
        /// If true, ICMP (ping) will not be performed to test node availability.
        /// </summary>
        public bool DisableICMP { get; set; }

        /// <summary>
        /// Flag with informational value whether the discovery job has been
        /// terminated by user.
        /// </summary>
        public bool CanceledByUser { get; set; }

        /// <summary>
        /// In case of multiple technologies devices support,
        /// provides user preference of device management technology.
        /// </summary>
        public TechnologyPreferenceHelper TechnologyPreference { get; set; }

        /// <summary>
        /// Plugins job descriptions are used for plugins synchronization.
        /// </summary>
        public List<DiscoveryPluginJobDescriptionBase> PluginJobDescriptions { get; private set; }

        /// <summary>
        /// Plugins job descriptions are used for plugins synchronization.
        /// </summary>
        /// <typeparam name="T">Type of actual return value</typeparam>
        /// <returns>Returns class of specified generic type T</returns>
        public T GetDiscoveryPluginJobDescription<T>() where T : DiscoveryPluginJobDescriptionBase
        {
            var pluginJobDescription = from p in PluginJobDescriptions.OfType<T>() select p;
            // Returns the first description of type T, or null when none is registered.
            return (pluginJobDescription.Count() > 0) ? pluginJobDescription.First() : default(T);
        }

        /// <summary>
        /// Constructor with full list of parameters.
        /// </summary>
        /// <param name="engineId">Engine identification key.</param>
        /// <param name="profileId">Discovery profile identification key.</param>
        /// <param name="hopCount">Max number of hops.</param>
        /// <param name="icmpTimeout">Timeout for ICMP pings.</param>
        /// <param name="snmpConfiguration">SNMP configuration.</param>
        /// <param name="disableICMP">Will ICMP be disabled?</param>
        /// <param name="technologyPreference">TechnologyPreference.</param>
        public DiscoveryJobContext(int engineId, int? profileId, int hopCount, TimeSpan icmpTimeout, DiscoveryCommonSnmpConfiguration snmpConfiguration, bool disableICMP, TechnologyPreferenceHelper technologyPreference)
        {
            // Both objects are required, while the public setters can still assign null to them
            // afterwards.
            if (technologyPreference == null)
            {
                throw new ArgumentNullException("technologyPreference"); }
            if (snmpConfiguration == null)
            {
                throw new ArgumentNullException("snmpConfiguration"); }
            CanceledByUser = false;
            EngineId = engineId;
            ProfileId = profileId;
            HopCount = hopCount;
            IcmpTimeout = icmpTimeout;
            DisableICMP = disableICMP;
            // The list starts empty and its setter is private, so plugins add descriptions to this
            // list instead of replacing it.
            PluginJobDescriptions = new List<DiscoveryPluginJobDescriptionBase>();
            TechnologyPreference = technologyPreference;
            SnmpConfiguration = snmpConfiguration;
        }
    }
}
