using System;
using System.Linq;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// This exception is thrown when an input packet is parsed as a NetFlow packet but the protocol version is not among those supported by the current NetFlow collector.
    /// </summary>
    internal class UnsupportedProtocolVersionException : Exception
    {
        /// <summary>
        /// Carries the protocol name and version so a caller can report which packet was refused.
        /// </summary>
        private readonly string protocol;
        private readonly int version;

        /// <summary>
        /// The protocol version number from the packet.
        /// </summary>
        internal int Version
        {
            get { return version; }
        }

        /// <summary>
        /// The short name of the protocol used by the packet, e.g. "NetFlow" or "sFlow".
        /// </summary>
        internal string Protocol
        {
            get { return protocol; }
        }

        /// <summary>
        /// No message is passed to the base Exception, so Message holds the default text; use
        /// Protocol and Version instead.
        /// </summary>
        internal UnsupportedProtocolVersionException(string protocol, int version)
        {
            this.protocol = protocol;
            this.version = version;
        }
    }
}
