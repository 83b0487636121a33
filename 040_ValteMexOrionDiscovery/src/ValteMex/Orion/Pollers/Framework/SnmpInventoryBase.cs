using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Pollers.Framework.SNMP;

namespace ValteMex.Orion.Pollers.Framework
{
    /// <summary>
    /// An inventory that reads a device over SNMP.
    /// </summary>
    public abstract class SnmpInventoryBase : IInventoryProgress
    {
        public double Progress { get; protected set; }

        /// <summary>
        /// Reads the device at settings' address with the credentials; inventorySettings is what the
        /// concrete inventory takes (or null). SNMP errors are thrown.
        /// </summary>
        public InventoryResultBase DoInventory(SnmpGlobalSettings globalSettings, SnmpSettings settings, object inventorySettings, SnmpCredentials credentials)
        {
            Progress = 0;
            try
            {
                return DoInventory(new SnmpSession(globalSettings, settings, credentials), inventorySettings);
            }
            finally
            {
                Progress = 100;
            }
        }

        protected abstract InventoryResultBase DoInventory(SnmpSession session, object inventorySettings);
    }
}
