/*
 * Reads the first two bytes as a big-endian version and, only for NetFlow v5, builds a
 * NetFlowPacket from the buffer, source address and timestamp. Any exception during construction
 * is reported through Error and yields false. A successful build raises PacketConstructed with the
 * packet's record count and size. Unlike the IPFIX path, it uses no template cache and ignores the
 * source node.
 */
using System;
using System.Net;
using ValteMex.Orion.NetFlow.Receiver;

namespace ValteMex.Orion.NetFlow
{
    class NetFlowV5PacketFactory : IFlowPacketFactory
    {
        #region Event Plumbing

        public event EventHandler<PacketConstructedEventArgs> PacketConstructed;
        public event ReceiverExceptionEventHandler Error;

        #endregion

        public bool TryConstructPacket(ArrayFragment<byte> rawBuffer, int bufferLength, IPAddress sourceAddress, Node sourceNode, DateTime timeStamp, out IFlowPacket packet )
        {
            packet = null;
            // The high byte comes first. Example: bytes 0x00 0x05 give (0 << 8) + 5 = 5.
            var version = (Convert.ToInt32(rawBuffer[0]) << 8) + Convert.ToInt32(rawBuffer[1]);            

            if (version != NetFlowConstants.NETFLOW_VERSION_5)
            {
                return false;
            }

            try
            {
                packet = new NetFlowPacket(rawBuffer, bufferLength, sourceAddress, timeStamp);
            }
            catch (Exception ex)
            {
                Error(this, new ReceiverExceptionEventArgs(
                    string.Format("Exception caught in NetFlowV5PacketFactory: {0}",
                    ex.Message)));

                return false;
            }  
                      
            if (PacketConstructed != null)
            {
                PacketConstructed(this, new PacketConstructedEventArgs(packet.PDURecordCount, packet.PacketSize));
            }

            return true;
        }
    }
}
