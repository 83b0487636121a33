using System;

namespace ValteMex.Orion.NetFlow.CBQoS.Model
{
    internal class StatsCounter : IEquatable<StatsCounter>
    {
        public StatsCounter(DateTime timeStamp, Policy policy, short statsId, ulong value)
        {
            TimeStamp = timeStamp;
            this.Policy = policy;
            this.StatsId = statsId;
            this.Value = value;
        }

        /// <summary>
        /// Policy of statistig.
        /// </summary>
        public Policy Policy { get; private set; }

        /// <summary>
        /// Counter id. <see cref="StatsCountersIDs"/>
        /// </summary>
        public short StatsId { get; private set; }

        /// <summary>
        /// Counter pulled value
        /// </summary>
        public ulong Value { get; set; }

        /// <summary>
        /// Stamp of time, when counter was collected.
        /// </summary>
        public DateTime TimeStamp { get; set; }

        #region IEquatable<StatsCounter> Members

        public bool Equals(StatsCounter other)
        {
            // Identity is the policy plus the counter id. TimeStamp and Value are ignored, so two
            // readings of one counter compare as equal. GetHashCode is not overridden to match.
            return other.Policy.Equals(this.Policy) && other.StatsId == StatsId;
        }
        #endregion
    }
}
