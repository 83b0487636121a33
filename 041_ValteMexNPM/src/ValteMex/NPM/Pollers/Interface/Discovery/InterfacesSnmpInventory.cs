/*
 * Builds one DiscoveredInterface per ifDescr row, keyed by ifIndex, then walks further IF-MIB
 * columns and copies each value onto the interface with the same index. Progress moves to 30, 60
 * and 80 as the walks finish. Unless InterfacesOnly is set, every interface gets the status
 * poller, and those with ifInOctets or ifInErrors rows also get the traffic or errors poller.
 * Subclasses can change how columns are read through Walk, or correct the result last through
 * AdjustInterfaces.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Net.SNMP;
using ValteMex.NPM.Common.Models.Discovery;
using ValteMex.NPM.Pollers.Snmp;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;

namespace ValteMex.NPM.Pollers.Interface.Discovery
{
    /// <summary>
    /// Lists a device's interfaces from the IF-MIB (ifTable and ifXTable) and, unless only the
    /// interfaces are asked for, the pollers each one supports.
    /// </summary>
    public class InterfacesSnmpInventory : SnmpInventoryBase
    {
        /// <summary>
        /// ifDescr decides which interfaces exist; the other columns only fill in interfaces
        /// already found.
        /// </summary>
        public const string IfDescr = "1.3.6.1.2.1.2.2.1.2";
        public const string IfType = "1.3.6.1.2.1.2.2.1.3";
        public const string IfPhysAddress = "1.3.6.1.2.1.2.2.1.6";
        public const string IfAdminStatus = "1.3.6.1.2.1.2.2.1.7";
        public const string IfOperStatus = "1.3.6.1.2.1.2.2.1.8";
        public const string IfInOctets = "1.3.6.1.2.1.2.2.1.10";
        public const string IfInErrors = "1.3.6.1.2.1.2.2.1.14";
        public const string IfName = "1.3.6.1.2.1.31.1.1.1.1";
        public const string IfAlias = "1.3.6.1.2.1.31.1.1.1.18";

        public const string StatusPoller = "I.Status.SNMP.IfTable";
        public const string TrafficPoller = "I.StatisticsTraffic.SNMP.Universal";
        public const string ErrorsPoller = "I.StatisticsErrors32.SNMP.IfTable";

        protected override InventoryResultBase DoInventory(SnmpSession session, object inventorySettings)
        {
            // Any other settings type, or null, is treated as not InterfacesOnly, so pollers are
            // found.
            var settings = inventorySettings as InterfacesInventorySettings;
            var result = new InterfacesSnmpInventoryResult();
            var interfaces = new SortedDictionary<int, DiscoveredInterface>();

            // A repeated index replaces the earlier interface, so the last row with that index
            // wins.
            foreach (COID oid in Walk(session, IfDescr))
                interfaces[Index(oid)] = new DiscoveredInterface { InterfaceIndex = Index(oid), InterfaceName = oid.Value ?? string.Empty };
            Progress = 30;

            Fill(session, interfaces, IfType, (i, v) => i.InterfaceType = ToInt(v.Value));
            // Spaces are stripped and letters upper-cased, so "00 1a 2b" becomes "001A2B"; a null
            // HexValue gives an empty address.
            Fill(session, interfaces, IfPhysAddress, (i, v) => i.PhysicalAddress = (v.HexValue ?? string.Empty).Replace(" ", string.Empty).ToUpperInvariant());
            Fill(session, interfaces, IfAdminStatus, (i, v) => i.AdminStatus = ToInt(v.Value));
            Fill(session, interfaces, IfOperStatus, (i, v) => i.OperStatus = ToInt(v.Value));
            Progress = 60;
            Fill(session, interfaces, IfName, (i, v) => i.IfName = v.Value ?? string.Empty);
            Fill(session, interfaces, IfAlias, (i, v) => i.InterfaceAlias = v.Value ?? string.Empty);
            Progress = 80;

            if (settings == null || !settings.InterfacesOnly)
            {
                foreach (DiscoveredInterface i in interfaces.Values)
                    i.Pollers.Add(StatusPoller);
                // A row for the index adds the poller whatever its value; an interface missing
                // from the column gets no poller.
                Fill(session, interfaces, IfInOctets, (i, v) => i.Pollers.Add(TrafficPoller));
                Fill(session, interfaces, IfInErrors, (i, v) => i.Pollers.Add(ErrorsPoller));
            }

            // Runs after pollers are added, so an override sees them and may change them.
            AdjustInterfaces(session, interfaces);
            // SortedDictionary enumerates by ascending ifIndex, so the result comes in index
            // order.
            result.Interfaces.AddRange(interfaces.Values);
            return result;
        }

        /// <summary>
        /// Lets a device-specific routine correct what the standard tables said.
        /// </summary>
        protected virtual void AdjustInterfaces(SnmpSession session, SortedDictionary<int, DiscoveredInterface> interfaces)
        {
        }

        /// <summary>
        /// Reads a column; a device-specific routine may read it another way.
        /// </summary>
        protected virtual List<COID> Walk(SnmpSession session, string column)
        {
            return session.Walk(column);
        }

        protected void Fill(SnmpSession session, SortedDictionary<int, DiscoveredInterface> interfaces, string column, System.Action<DiscoveredInterface, COID> set)
        {
            foreach (COID oid in Walk(session, column))
            {
                DiscoveredInterface i;
                // Rows whose index has no ifDescr entry are ignored.
                if (interfaces.TryGetValue(Index(oid), out i))
                    set(i, oid);
            }
        }

        /// <summary>
        /// The last part of an instance OID (the ifIndex of an ifTable cell).
        /// </summary>
        protected static int Index(COID oid)
        {
            // Takes the text after the last dot: "1.3.6.1.2.1.2.2.1.2.12" gives 12. A longer
            // instance suffix yields only its last number.
            return ToInt(oid.OID.Substring(oid.OID.LastIndexOf('.') + 1));
        }

        protected static int ToInt(string value)
        {
            int number;
            // Null or non-numeric text gives 0 instead of throwing.
            return int.TryParse(value, out number) ? number : 0;
        }
    }
}
