/*
 * Carries an IP address string and a count as read-only values for events about an unmanaged node.
 */
using System;

namespace ValteMex.Orion.NetFlow
{
    internal class UnmanagedNodeEventArgs : EventArgs
    {
        private readonly string _ipAddress;
        private readonly int _count;

        public UnmanagedNodeEventArgs(string ipAddress, int count)
        {
            _ipAddress = ipAddress;
            _count = count;
        }

        public string IPAddress
        {
            get { return _ipAddress; }
        }

        public int Count
        {
            get { return _count; }
        }
    }
}
