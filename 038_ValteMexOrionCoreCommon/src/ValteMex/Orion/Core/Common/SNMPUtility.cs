using System;
using ValteMex.Common.Snmp;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Maps the node's SNMP settings onto the values of the SNMP stack.
    /// </summary>
    public static class SNMPUtility
    {
        /// <summary>
        /// The version number the SNMP stack takes: 1, 2 (v2c) or 3.
        /// </summary>
        public static int MapSnmpVersion(SNMPVersion version)
        {
            switch (version)
            {
                case SNMPVersion.SNMP1: return 1;
                case SNMPVersion.SNMP2: return 2;
                case SNMPVersion.SNMP3: return 3;
                default: throw new ArgumentOutOfRangeException("version", version, "The node has no SNMP version.");
            }
        }

        /// <summary>
        /// The polling method named by a node's ObjectSubType ("ICMP", "SNMP", "WMI", any case); ICMP for
        /// anything else.
        /// </summary>
        public static NodeSubType MapNodeSubType(string objectSubType)
        {
            NodeSubType subType;
            return Enum.TryParse((objectSubType ?? string.Empty).Trim(), true, out subType) ? subType : NodeSubType.ICMP;
        }

        public static SnmpAuthMethod MapAuthType(SNMPv3AuthType authType)
        {
            switch (authType)
            {
                case SNMPv3AuthType.MD5: return SnmpAuthMethod.MD5;
                case SNMPv3AuthType.SHA1: return SnmpAuthMethod.SHA;
                default: return SnmpAuthMethod.None;
            }
        }

        public static SnmpPrivMethod MapPrivacyType(SNMPv3PrivacyType privacyType)
        {
            switch (privacyType)
            {
                case SNMPv3PrivacyType.DES56: return SnmpPrivMethod.DES;
                case SNMPv3PrivacyType.AES128: return SnmpPrivMethod.AES;
                default: return SnmpPrivMethod.None;
            }
        }
    }
}
