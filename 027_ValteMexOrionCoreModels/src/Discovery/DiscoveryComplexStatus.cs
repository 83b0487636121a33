/*
 * Mutable value type pairing a discovery status with a text description and a phase.
 */
using System;

namespace ValteMex.Orion.Core.Models.Discovery
{
    [Serializable]
    public struct DiscoveryComplexStatus
    {
        public Enums.DiscoveryStatus Status;

        public string Description;

        public DiscoveryPhase Phase;

        /// <summary>
        /// Chains to the full constructor with DiscoveryPhase.Unknown, a phase that the progress
        /// calculation in OrionDiscoveryJobProgressInfo gives no phase share.
        /// </summary>
        public DiscoveryComplexStatus(Enums.DiscoveryStatus status, string description) : this(status,description,DiscoveryPhase.Unknown)
        {
            
        }

        public DiscoveryComplexStatus(Enums.DiscoveryStatus status, string description, DiscoveryPhase phase)
        {
            Status = status;
            Phase = phase;
            Description = description;
        }

        /// <summary>
        /// Leaves Phase out of the text.
        /// </summary>
        override public string ToString()
        {
            return string.Format("{0} - {1}", Status, Description);
        }
    }
}
