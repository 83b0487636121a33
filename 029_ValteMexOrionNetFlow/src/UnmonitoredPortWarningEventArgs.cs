/*
 * Event data for an unmonitored-port warning, holding the source and destination ports as
 * read-only values set by the constructor.
 */
using System;

namespace ValteMex.Orion.NetFlow
{
    class UnmonitoredPortWarningEventArgs : EventArgs
    {
        private readonly int _sourcePort;
        private readonly int _destPort;

        public int SourcePort
        {
            get { return _sourcePort; }
        }

        public int DestPort
        {
            get { return _destPort; }
        }

        public UnmonitoredPortWarningEventArgs(int sourcePort, int destPort)
        {
            _sourcePort = sourcePort;
            _destPort = destPort;
        }
    }
}
