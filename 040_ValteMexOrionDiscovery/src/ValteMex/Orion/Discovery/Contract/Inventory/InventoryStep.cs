using System;
using System.Threading.Tasks;
using ValteMex.Logging;
using ValteMex.Orion.Discovery.Contract.Enums;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.Orion.Discovery.Contract.Inventory
{
    /// <summary>
    /// An activity that reads what an endpoint holds once it is known to answer.
    /// </summary>
    public abstract class InventoryStep : Activity
    {
        private static readonly Log _log = new Log();

        /// <summary>
        /// The element whose features the step fills.
        /// </summary>
        protected abstract DiscoveredElement GetTargetElement(DiscoveredEndpoint endpoint);

        protected ActivityResult GetBasicResult()
        {
            return GetBasicResult(DiscoveryOutcome.SuccessfulInventory);
        }

        /// <summary>
        /// Runs the action and logs the inventory's progress every half second until it ends; the
        /// action's exception is thrown again.
        /// </summary>
        protected void RunAndWatch(IInventoryProgress progress, string name, Action action)
        {
            Task task = Task.Run(action);
            while (Task.WaitAny(new[] { task }, 500) < 0)
                _log.DebugFormat("{0} inventory: {1:0}%", name, progress.Progress);
            task.GetAwaiter().GetResult();
        }
    }
}
