/*
 * Reads the version from the first two bytes of a received datagram and, only for IPFIX, builds an
 * IPFIXFlowPacket that decodes against a template cache held by this factory. Template errors are
 * logged as warnings and the packet is dropped. Any other exception is reported through Error. A
 * successful build raises PacketConstructed with the packet's record count and size.
 */
using System;
using System.Net;
using ValteMex.Orion.NetFlow.Receiver;
using ValteMex.Logging;

namespace ValteMex.Orion.NetFlow
{
    class IPFIXFactory : IFlowPacketFactory
    {
        #region Event Plumbing

        public event EventHandler<PacketConstructedEventArgs> PacketConstructed;
        public event ReceiverExceptionEventHandler Error;

        #endregion

        /// <summary>
        /// One cache per factory instance, handed to every packet this factory builds, so it lasts
        /// across calls.
        /// </summary>
        private readonly IPFIXTemplateCache _templateCache = new IPFIXTemplateCache();
        private static readonly Log _log = new Log();

        public bool TryConstructPacket(ArrayFragment<byte> rawBuffer, int length, IPAddress sourceAddress, Node sourceNode, DateTime timeStamp, out IFlowPacket packet)
        {
            packet = null;
            var version = CommonPacketHelper.DecodeUInt16(rawBuffer, 0);

            // A mismatch returns false with packet left null and raises neither event.
            if (version != NetFlowConstants.IPFIX_VERSION)
            {
                return false;
            }

            try
            {
                packet = new IPFIXFlowPacket(rawBuffer, length, sourceAddress, sourceNode, _templateCache, timeStamp);
            }
            catch (IPFIXTemplateException ex)
            {
                // Ignore empty data flows with no matching templates
                _log.Warn(string.Format("Packet was dropped: {0}", ex.Message));
                return false;
            }
            catch (Exception ex)
            {
                Error(this, new ReceiverExceptionEventArgs(
                    string.Format("Exception caught in IPFIXFactory: {0}",
                    ex.Message)));

                return false;
            }  
                      
            // Reached only when the constructor returned normally, so packet is non-null here.
            if (PacketConstructed != null)
            {
                PacketConstructed(this, new PacketConstructedEventArgs(packet.PDURecordCount, packet.PacketSize));
            }

            return true;
        }
    }
}
