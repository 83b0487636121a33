/*
 * Event data holding one flow packet, stored at construction and exposed through a read-only
 * property.
 */
using System;

namespace ValteMex.Orion.NetFlow
{
    class StartProcessPacketEventArgs : EventArgs
    {
        readonly IFlowPacket _packet;
        public StartProcessPacketEventArgs(IFlowPacket packet) { _packet = packet; }

        public IFlowPacket Packet { get { return _packet; } }
    }
}
