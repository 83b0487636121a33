using System.Collections.Generic;

namespace ValteMex.Orion.Pollers.Framework
{
    /// <summary>
    /// The poller types an inventory found to fit the device.
    /// </summary>
    public class InventoryPollersResult : InventoryResultBase
    {
        public InventoryPollersResult()
        {
            PollerTypes = new List<string>();
        }

        public List<string> PollerTypes { get; private set; }
    }
}
