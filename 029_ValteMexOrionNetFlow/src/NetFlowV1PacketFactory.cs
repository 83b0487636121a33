/*
 * Accepts a datagram as a NetFlow version 1 packet only when its first two bytes, read big-endian,
 * equal 1; any other version returns false and raises no event. If building the packet throws, the
 * Error event gets the exception message and the method returns false. On success,
 * PacketConstructed is raised with the packet's record count and size, when a handler is attached.
 */
using System;
using System.Net;

namespace ValteMex.Orion.NetFlow
{
	internal class NetFlowV1PacketFactory : IFlowPacketFactory
	{
		public event EventHandler<PacketConstructedEventArgs> PacketConstructed;

        public event ReceiverExceptionEventHandler Error;

		public bool TryConstructPacket (ArrayFragment<byte> rawBuffer, int length, IPAddress sourceAddress, Node sourceNode, DateTime timeStamp, out IFlowPacket packet)
		{
			packet = null;
			Int32 j = (Convert.ToInt32(rawBuffer[0]) << 8) + Convert.ToInt32(rawBuffer[1]);
			if (j != 0x1)
				return		false;
				
			try
			{
				packet = new NetFlowPacket(rawBuffer, length, sourceAddress, timeStamp);
			}
			catch (Exception ex)
			{
				Error(this, new ReceiverExceptionEventArgs(string.Format("Exception caught in NetFlowV1PacketFactory: {0}", ex.Message)));
				return false;
			}

			if (PacketConstructed != null)
                PacketConstructed(this, new PacketConstructedEventArgs(packet.PDURecordCount, packet.PacketSize));

			return true;
		}
	}
}
