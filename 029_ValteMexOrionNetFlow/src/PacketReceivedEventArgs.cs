/*
 * Event data carrying one packet size, fixed at construction and read-only afterwards; the value
 * is not validated.
 */
using System;

namespace ValteMex.Orion.NetFlow
{
    internal class PacketReceivedEventArgs : EventArgs
    {
        private readonly int _packetSize;

        public PacketReceivedEventArgs(int packetSize)
        {
            _packetSize = packetSize;
        }   

        public int PacketSize
        {
            get { return _packetSize; }
        }
    }
}
