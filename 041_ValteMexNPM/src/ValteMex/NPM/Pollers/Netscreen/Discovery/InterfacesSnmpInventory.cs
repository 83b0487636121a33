/*
 * Walks three nsIfTable columns. The name walk creates the interfaces, keyed by the
 * instance-suffix string, and the status and MAC walks fill in only interfaces that already exist.
 * Every interface is reported with AdminStatus 1 and sub-type 1. Progress is set to 50 after the
 * name walk. inventorySettings is not read, and no pollers are attached.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Net.SNMP;
using ValteMex.NPM.Common.Models.Discovery;
using ValteMex.NPM.Pollers.Interface.Discovery;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;

namespace ValteMex.NPM.Pollers.Netscreen.Discovery
{
    /// <summary>
    /// Lists the interfaces of a ScreenOS firewall from NETSCREEN-INTERFACE-MIB nsIfTable (name,
    /// status, MAC); they get interface sub-type 1 to tell them from the IF-MIB ones.
    /// </summary>
    public class InterfacesSnmpInventory : SnmpInventoryBase
    {
        public const string NsIfName = "1.3.6.1.4.1.3224.9.1.1.2";
        public const string NsIfStatus = "1.3.6.1.4.1.3224.9.1.1.5";
        public const string NsIfMac = "1.3.6.1.4.1.3224.9.1.1.11";
        public const int NetscreenSubType = 1;

        protected override InventoryResultBase DoInventory(SnmpSession session, object inventorySettings)
        {
            // The keys are strings, so the result follows string order: "10" comes before "2".
            var interfaces = new SortedDictionary<string, DiscoveredInterface>();
            foreach (COID oid in session.Walk(NsIfName))
            {
                // The +1 skips the dot after the column OID, leaving the suffix, e.g. "3" for
                // NsIfName + ".3".
                string index = oid.OID.Substring(NsIfName.Length + 1);
                int ifIndex;
                // A suffix that is not a plain number leaves ifIndex at 0, but its string key
                // still keeps the row separate.
                int.TryParse(index, out ifIndex);
                interfaces[index] = new DiscoveredInterface
                {
                    InterfaceIndex = ifIndex,
                    InterfaceName = oid.Value ?? string.Empty,
                    IfName = oid.Value ?? string.Empty,
                    InterfaceSubType = NetscreenSubType,
                    AdminStatus = 1
                };
            }
            Progress = 50;

            foreach (COID oid in session.Walk(NsIfStatus))
            {
                DiscoveredInterface i;
                int status;
                // Status 1 maps to OperStatus 1 and any other number maps to 2; a non-numeric
                // value leaves OperStatus unset.
                if (interfaces.TryGetValue(oid.OID.Substring(NsIfStatus.Length + 1), out i) && int.TryParse(oid.Value, out status))
                    i.OperStatus = status == 1 ? 1 : 2;
            }
            foreach (COID oid in session.Walk(NsIfMac))
            {
                DiscoveredInterface i;
                if (interfaces.TryGetValue(oid.OID.Substring(NsIfMac.Length + 1), out i))
                    i.PhysicalAddress = (oid.HexValue ?? string.Empty).Replace(" ", string.Empty).ToUpperInvariant();
            }

            var result = new InterfacesSnmpInventoryResult();
            result.Interfaces.AddRange(interfaces.Values);
            return result;
        }
    }
}
