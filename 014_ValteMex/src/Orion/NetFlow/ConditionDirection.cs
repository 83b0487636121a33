/*
 * Flags enum in which Both, value 3, is Source | Destination.
 */
using System;

namespace ValteMex.Orion.NetFlow
{
    [Flags]
    public enum ConditionDirection
    {
        Source = 0x0001,
        Destination = 0x0002,
        Both = Source | Destination
    }
}
