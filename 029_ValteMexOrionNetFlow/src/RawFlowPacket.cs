using System;
using System.Net;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// A datagram as the listener received it: the pool segment holding it, the bytes read into it, the
    /// exporter's address and the time of receipt.
    /// </summary>
    internal class RawFlowPacket
    {
        public RawFlowPacket(ArrayFragment<byte> rawPacket, int size, IPAddress sourceAddress)
        {
            RawPacket = rawPacket;
            Size = size;
            SourceAddress = sourceAddress;
            TimeStamp = DateTime.Now;
        }

        /// <summary>The pool segment; it goes back to the pool once the packet is processed.</summary>
        public ArrayFragment<byte> RawPacket { get; private set; }

        /// <summary>Number of bytes of the datagram at the start of the segment.</summary>
        public int Size { get; private set; }

        public IPAddress SourceAddress { get; private set; }

        public DateTime TimeStamp { get; private set; }
    }
}
