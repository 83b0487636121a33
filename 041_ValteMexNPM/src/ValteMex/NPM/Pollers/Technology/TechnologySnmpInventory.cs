using System;
using System.Collections.Generic;
using ValteMex.Net.SNMP;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;

namespace ValteMex.NPM.Pollers.Technology
{
    /// <summary>
    /// Finds which NPM technologies a device supports by asking whether the MIB each needs has any
    /// object: wireless controllers (AIRESPACE-WIRELESS-MIB), EnergyWise (CISCO-ENERGYWISE-MIB) and
    /// Fibre Channel switches (FIBRE-CHANNEL-MGMT-MIB connUnitTable).
    /// </summary>
    public class TechnologySnmpInventory : SnmpInventoryBase
    {
        public static readonly Dictionary<string, string> TechnologyMibs = new Dictionary<string, string>
        {
            { "N.WirelessController.SNMP.Airespace", "1.3.6.1.4.1.14179.2.2.1" },
            { "N.EnergyWise.SNMP.Cisco", "1.3.6.1.4.1.9.9.683.1" },
            { "N.FibreChannel.SNMP.FcMgmt", "1.3.6.1.3.94.1.6" }
        };

        protected override InventoryResultBase DoInventory(SnmpSession session, object inventorySettings)
        {
            var result = new InventoryPollersResult();
            try
            {
                foreach (KeyValuePair<string, string> technology in TechnologyMibs)
                {
                    if (session.HasObjectUnder(technology.Value))
                        result.PollerTypes.Add(technology.Key);
                }
            }
            catch (InvalidOperationException ex)
            {
                result.Outcome = ResultState.Failed;
                result.ErrorMessage = ex.Message;
            }
            return result;
        }
    }
}
