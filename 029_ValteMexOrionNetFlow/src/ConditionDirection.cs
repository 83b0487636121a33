using System;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Flags for specifying which perspectives
    /// to apply to a given operation.
    /// </summary>
    [Flags]
    public enum ConditionDirection
    {
        /// <summary>
        /// The Flags the same as '1'
        /// </summary>
        Source = 0x1,
        /// <summary>
        /// The Flags the same as '2'
        /// </summary>
        Destination = 0x2,
        /// <summary>
        /// The Flags the same as '3'
        /// </summary>
        Both = 0x3
    }
}
