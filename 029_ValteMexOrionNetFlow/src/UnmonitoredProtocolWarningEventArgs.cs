using System;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// A flow of an IP protocol that is not monitored was dropped.
    /// </summary>
    internal class UnmonitoredProtocolWarningEventArgs : EventArgs
    {
        public UnmonitoredProtocolWarningEventArgs(byte protocolId)
        {
            ProtocolId = protocolId;
        }

        public byte ProtocolId { get; private set; }
    }
}
