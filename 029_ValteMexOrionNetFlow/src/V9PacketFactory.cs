using System;
using System.Net;

using ValteMex.Logging;
using ValteMex.Orion.NetFlow.Packet_Parsers;
using ValteMex.Orion.NetFlow.Common;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Packet Factory for building V9 Packets from raw buffers
    /// </summary>
    /// <remarks>
    /// The V9PacketFactory maintains a V9 template cache between calls to TryConstructPacket (since V9 packets can 
    /// depend up on data set definitions from templates that only exist in other packets).
    /// </remarks>
    class V9PacketFactory : IFlowPacketFactory
    {
        public event EventHandler<PacketConstructedEventArgs> PacketConstructed;
        public event ReceiverExceptionEventHandler Error;

        /// <summary>
        /// The same three cache instances are passed to every packet this factory builds, so their
        /// state carries over from one call to the next.
        /// </summary>
        readonly V9TemplateCache templateCache = new V9TemplateCache();
        readonly V9OptionsTemplateCache optionsTemplateCache = new V9OptionsTemplateCache();
        readonly V9OptionsCache optionsCache = new V9OptionsCache();

        /// <summary>
        /// Construct a V9FlowPacket from a received buffer of a given size from a given source.
        /// </summary>
        public bool TryConstructPacket(ArrayFragment<byte> rawBuffer, int length, IPAddress sourceAddress, Node sourceNode, DateTime timeStamp, out IFlowPacket packet)
        {
            // By default, packet starts out nulll (indicating a failure to create)
            packet = null;

            // Is this even a V9 packet?
            ushort version = CommonPacketHelper.DecodeUInt16(rawBuffer, 0);
            // The version is read from the first two bytes. Any value other than 9 returns false
            // with no log entry and no event.
            if (version != 9)
                return false;


            try
            {
                // Create the V9 packet
                packet = new V9FlowPacket(rawBuffer, length, sourceAddress, sourceNode, templateCache, optionsTemplateCache, optionsCache, timeStamp);
            }
            catch (InvalidV9TemplateException exc)
            {
                // Template problems are logged only as warnings and never raise Error. The caller
                // just sees false with packet left null.
                _log.Warn(exc.Message);
                return false;
            }
            catch (Exception exc)
            {
                // Every other failure is reported through Error, and packet stays null.
                Error(this, new ReceiverExceptionEventArgs(String.Format("Exception caught in V9PacketFactory: {0}", exc.Message)));
                return false;
            }

            // This fires only after a packet was built, carrying its record count and size.
            if (PacketConstructed != null)
            {
                PacketConstructed(this, new PacketConstructedEventArgs(packet.PDURecordCount, packet.PacketSize));
            }

            return true;
        }

        private static readonly Log _log = new Log();
    }
}
