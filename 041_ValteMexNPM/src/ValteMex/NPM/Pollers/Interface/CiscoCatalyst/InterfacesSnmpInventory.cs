using System.Collections.Generic;
using ValteMex.Net.SNMP;
using ValteMex.NPM.Common.Models.Discovery;
using ValteMex.Orion.Pollers.Framework.SNMP;

namespace ValteMex.NPM.Pollers.Interface.CiscoCatalyst
{
    /// <summary>
    /// Catalyst OS keeps the port names that others give as ifAlias in CISCO-STACK-MIB portName; this
    /// routine takes them from there, matched by portIfIndex.
    /// </summary>
    public class InterfacesSnmpInventory : Discovery.InterfacesSnmpInventory
    {
        public const string PortName = "1.3.6.1.4.1.9.5.1.4.1.1.4";
        public const string PortIfIndex = "1.3.6.1.4.1.9.5.1.4.1.1.11";

        protected override void AdjustInterfaces(SnmpSession session, SortedDictionary<int, DiscoveredInterface> interfaces)
        {
            var names = new Dictionary<string, string>();
            foreach (COID oid in session.Walk(PortName))
                names[oid.OID.Substring(PortName.Length)] = oid.Value;

            foreach (COID oid in session.Walk(PortIfIndex))
            {
                string name;
                DiscoveredInterface i;
                if (names.TryGetValue(oid.OID.Substring(PortIfIndex.Length), out name) && !string.IsNullOrEmpty(name)
                    && interfaces.TryGetValue(ToInt(oid.Value), out i))
                    i.InterfaceAlias = name;
            }
        }
    }
}
