using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Pollers.Framework.SNMP;

namespace ValteMex.Orion.Discovery.Contract.Protocols
{
    /// <summary>
    /// How an endpoint answered over SNMP: the settings and the credentials that worked.
    /// </summary>
    public class DiscoveredSnmpContext : DiscoveredProtocolContext
    {
        public SnmpGlobalSettings GlobalSettings { get; set; }

        public SnmpSettings Settings { get; set; }

        public SnmpCredentials Credentials { get; set; }
    }
}
