/*
 * Event data carrying one flow packet, fixed at construction in a readonly field.
 */
using System;

namespace ValteMex.Orion.NetFlow
{
    class ProcessPacketEventArgs : EventArgs
    {
        public readonly IFlowPacket Packet;

        public ProcessPacketEventArgs(IFlowPacket packet)
        {
            Packet = packet;
        }
    }
}
