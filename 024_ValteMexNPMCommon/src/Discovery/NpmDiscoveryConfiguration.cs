using ValteMex.Orion.Core.Models.Credentials;

namespace ValteMex.NPM.Common.Discovery
{
    /// <summary>
    /// What a discovery of one node's interfaces needs: where the node is and how to reach it over SNMP.
    /// </summary>
    public class NpmDiscoveryConfiguration
    {
        public string IPAddress { get; set; }
        public uint SNMPPort { get; set; }
        public SNMPVersion SNMPVersion { get; set; }
        public SnmpCredentials SNMPCredentials { get; set; }
        public string SysObjectId { get; set; }
        /// <summary>False to skip interfaces that are already managed.</summary>
        public bool DoFullDiscovery { get; set; }
    }
}
