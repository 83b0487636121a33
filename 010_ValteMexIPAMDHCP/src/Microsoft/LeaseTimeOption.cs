/*
 * Wraps a DHCP lease duration, exposing it as a TimeSpan and as whole seconds through Value.
 */
using System;

namespace ValteMex.IPAM.DHCP.Microsoft
{
    public class LeaseTimeOption : OptionBase
    {
        public ulong Value
        {
            get
            {
                // Convert.ToUInt32 rounds fractional seconds to the nearest integer, ties to even.
                // It throws OverflowException for negative durations or durations too large for a
                // uint.
                return Convert.ToUInt32(LeaseTime.TotalSeconds);
            }
            set
            {
                LeaseTime = TimeSpan.FromSeconds(value);
            }
        }

        private TimeSpan leaseTime;

        public TimeSpan LeaseTime
        {
            get { return leaseTime; }
            set { leaseTime = value; }
        }

    }
}
