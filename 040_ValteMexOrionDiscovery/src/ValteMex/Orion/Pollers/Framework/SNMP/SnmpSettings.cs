/*
 * Locates an SNMP agent: the defaults are port 161 and SNMPv2c, and CloneWithDifferentIp keeps the
 * port and version while replacing only the address.
 */
using System.Net;
using ValteMex.Orion.Core.Models.Credentials;

namespace ValteMex.Orion.Pollers.Framework.SNMP
{
    /// <summary>
    /// Where an SNMP agent is and which protocol version it speaks.
    /// </summary>
    public class SnmpSettings
    {
        public SnmpSettings()
        {
            AgentPort = 161;
            ProtocolVersion = SNMPVersion.SNMP2c;
        }

        public IPAddress TargetIP { get; set; }

        public int AgentPort { get; set; }

        public SNMPVersion ProtocolVersion { get; set; }

        public SnmpSettings CloneWithDifferentIp(IPAddress ipAddress)
        {
            // A null ipAddress is accepted here, but SnmpSession rejects settings without
            // TargetIP.
            return new SnmpSettings { TargetIP = ipAddress, AgentPort = AgentPort, ProtocolVersion = ProtocolVersion };
        }
    }
}
