/*
 * Counts PDUs received on monitored and unmonitored ports for one receiver, using interlocked
 * updates so concurrent callers can increment without a lock. StatUpdate atomically takes both
 * totals, resets them to zero and writes them to the receiver's stats, while dropped unmonitored
 * PDUs go straight to a performance counter.
 */
using System.Threading;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.NetFlow
{
    class UnmonitoredPortStats : IUnmonitoredPortStats
    {
        int _monitoredPDUCount;
        int _unmonitoredPDUCount;

        #region Member variables
        /// <summary>
        /// The receivers we're concerned with
        /// </summary>
        readonly string _receiverID;
        #endregion

        #region Constructor
        /// <summary>
        /// UnmonitoredPortStats constructor
        /// </summary>
        public UnmonitoredPortStats(string receiverID)
        {
            _receiverID = receiverID;
        }
        #endregion

        #region Functions

        /// <summary>
        /// This function increments statistics based on the parameters passed in
        /// </summary>
        /// <param name="monitored"></param>
        /// <param name="unmonitored"></param>
        /// <param name="unmonitoredDropped"></param>
        public void IncrementPDUCount(int monitored, int unmonitored, int unmonitoredDropped)
        {
            // Zero and negative arguments are ignored, so counts can only rise between two
            // StatUpdate calls.
            if (monitored > 0)
                Interlocked.Add(ref _monitoredPDUCount, monitored);
            if (unmonitored > 0)
                Interlocked.Add(ref _unmonitoredPDUCount, unmonitored);
            // Dropped PDUs are not kept here; they go straight to the performance counter and so
            // never reach StatUpdate.
            if (unmonitoredDropped > 0)
                SWPerfMonCounters.IncrementCounter("PDU Dropped: Unmonitored Port", unmonitoredDropped);
        }

        public void IncrementMonitoredPDUCount()
        {
            IncrementPDUCount(1, 0, 0);
        }

        public void IncrementUnmonitoredPDUCount()
        {
            IncrementPDUCount(0, 1, 0);
        }

        public void StatUpdate()
        {
            // Exchange reads and zeroes each counter in one step, so increments made during the
            // database write count toward the next update; the two counters are swapped
            // separately, not as one pair.
            var monitoredPDUCount = Interlocked.Exchange(ref _monitoredPDUCount, 0);
            var unmonitoredPDUCount = Interlocked.Exchange(ref _unmonitoredPDUCount, 0);

            StatsDAL.UpdateReceiverStats(_receiverID, monitoredPDUCount, unmonitoredPDUCount);
        }
        #endregion
    }
}
