/*
 * Holds one counter value for a policy and statistic id over a start and end time. Both times are
 * cut to whole seconds, so values built from timestamps with one-second resolution compare equal.
 */
using System;
using ValteMex.Orion.NetFlow.CBQoS.Parser;

namespace ValteMex.Orion.NetFlow.CBQoS.Model
{
    internal class ClassMapValue : IEquatable<ClassMapValue>
    {
        private DateTime startDate;
        private DateTime endDate;

        public Policy Policy { get; private set; }
        public int StatsId { get; private set; }
        public ulong Value { get; set; }
        public DateTime StartDate
        {
            get
            {
                return startDate;
            }
            private set
            {
                // drop the ms/ticks off.  Since the event time was carried in 
                // seconds, we can guarantee a millisecond match.
                startDate = value.AddTicks(-(value.Ticks % TimeSpan.TicksPerSecond));
            }
        }

        public DateTime EndDate 
        { 
            get
            {
                return endDate;
            }
            set
            {
                // Uses the same truncation as StartDate: 10:15:07.750 becomes 10:15:07 by
                // subtracting the 7,500,000 leftover ticks.
                endDate = value.AddTicks(-(value.Ticks % TimeSpan.TicksPerSecond));
            }
        }

        public ClassMapValue(Policy policy, int statsId, ulong value, DateTime startDate, DateTime endDate)
        {
            this.Policy = policy;
            this.StatsId = statsId;
            this.Value = value;
            this.StartDate = startDate;
            this.EndDate = endDate;
        }

        /// <summary>
        /// Identity is the policy, the statistic id and both truncated times. Value is left out, so
        /// two readings with different amounts for the same slot are equal.
        /// </summary>
        public bool Equals(ClassMapValue other)
        {
            return other.Policy.Equals(this.Policy) &&
                other.StatsId == this.StatsId &&
                other.StartDate == this.StartDate &&
                other.endDate == this.EndDate;
        }
    }
}
