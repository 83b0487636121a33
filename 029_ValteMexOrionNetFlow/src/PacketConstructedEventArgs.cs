/*
 * Carries a PDU count and a byte count as readonly fields set once by the constructor.
 */
using System;

namespace ValteMex.Orion.NetFlow
{
    class PacketConstructedEventArgs : EventArgs
    {
        public readonly int PduCount;
        public readonly int ByteCount;

        public PacketConstructedEventArgs(int pduCount, int byteCount)
        {
            PduCount = pduCount;
            ByteCount = byteCount;
        }
    }
}
