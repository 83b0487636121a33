/*
 * Turns a raw datagram into an sFlow packet object for the one version the factory was built with.
 * The first four bytes are read as a big-endian version number. A mismatch returns false without
 * any event, while a packet constructor that throws is reported through Error and also returns
 * false. PacketConstructed subscribers hear about each successful parse with its record count and
 * size.
 */
using System;
using System.Net;

using ValteMex.Logging;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Packet factory class responsible for parsing sFlow v2/v4/v5 packets.
    /// </summary>
    internal partial class SFlowPacketFactory: IFlowPacketFactory
    {
        public event EventHandler<PacketConstructedEventArgs> PacketConstructed;
        public event ReceiverExceptionEventHandler Error;

        readonly int supportedVersion;
        
        public SFlowPacketFactory(int version)
        {
            if (version != 2 && version != 4 && version != 5)
                throw new ArgumentException("supplied version is not supported", "version");
            this.supportedVersion = version;
        }

        public bool TryConstructPacket(ArrayFragment<byte> rawBuffer, int bufferLength, IPAddress sourceAddress, Node sourceNode, DateTime timeStamp, out IFlowPacket packet)
        {
            packet = null;

            // Expects at least four bytes; for example, bytes 00 00 00 05 give 5.
            UInt32 container = (UInt32)(Convert.ToInt32(rawBuffer[0]) << 24) + (UInt32)(Convert.ToInt32(rawBuffer[1]) << 16) + (UInt32)(Convert.ToInt32(rawBuffer[2]) << 8) + ( UInt32 )Convert.ToInt32( rawBuffer[3] );

            if (container != this.supportedVersion)
                return false;
            try
            {
                switch (container)
                {
                    // Versions 2 and 4 share one packet class, which is told the version it is
                    // parsing.
                    case 2:
                        packet = new SFlowV4Packet(2, rawBuffer, bufferLength, sourceAddress, timeStamp);
                        break;
                    case 4:
                        packet = new SFlowV4Packet(4, rawBuffer, bufferLength, sourceAddress, timeStamp);
                        break;
                    case 5:
                        packet = new SFlowV5Packet(rawBuffer, bufferLength, sourceAddress, timeStamp);
                        break;
                    default:
                        return false;
                }
            }
            catch(Exception ex)
            {
                // The exception is not rethrown; only its message reaches subscribers.
                this.OnErrorRaised(new ReceiverExceptionEventArgs(string.Format("Exception caught in SFlowPacketFactory: {0}", ex.Message)));
                return false;
            }

            if (this.PacketConstructed != null)
            {
                this.PacketConstructed(this, new PacketConstructedEventArgs(packet.PDURecordCount, (int)packet.PacketSize));
            }
            return true;
        }

        protected virtual void OnErrorRaised(ReceiverExceptionEventArgs e)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // handler list if a subscriber detaches in between.
            ReceiverExceptionEventHandler handler = this.Error;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
