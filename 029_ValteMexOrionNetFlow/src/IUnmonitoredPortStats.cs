namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Abstraction of the statistics of a single thread for unmonitored ports.
    /// </summary>
    internal interface IUnmonitoredPortStats
    {
        /// <summary>
        /// Increments count of monitored and/or unmonitored PDUs, tracks if we're dropping an unmonitored PDU.
        /// </summary>
        void IncrementPDUCount(int monitored, int unmonitored, int unmonitoredDropped);

        /// <summary>
        /// Increments count of monitored PDUs.
        /// </summary>
        void IncrementMonitoredPDUCount();

        /// <summary>
        /// Increments count of unmonitored PDUs.
        /// </summary>
        void IncrementUnmonitoredPDUCount();

        /// <summary>
        /// Determine time for update against a static clock and last update.
        /// </summary>
        void StatUpdate();
    }
}
