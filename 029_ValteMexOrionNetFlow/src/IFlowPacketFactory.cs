using System;
using System.Data.SqlClient;
using System.Net;

namespace ValteMex.Orion.NetFlow
{
    internal interface IFlowPacketFactory
    {
        event EventHandler<PacketConstructedEventArgs> PacketConstructed;
        event ReceiverExceptionEventHandler Error;

        /// <summary>
        /// Constructs a flow packet using the provided array parameters.
        /// </summary>
        bool TryConstructPacket(ArrayFragment<byte> rawBuffer, int length, IPAddress sourceAddress, Node sourceNode, DateTime timeStamp, out IFlowPacket packet);
    }
}
