/*
 * Event arguments that carry a node interface and a count of expired items, for a warning about an
 * unmanaged node interface. Both values are fixed at construction and can only be read afterwards.
 */
using System;

namespace ValteMex.Orion.NetFlow
{
    internal class UnmanagedNodeInterfaceWarningEventArgs : EventArgs
    {
        private NodeInterfaceID nodeInterface;
        private int expiredCount;

        public UnmanagedNodeInterfaceWarningEventArgs
            (NodeInterfaceID nodeInterface, int expiredCount)
        {
            this.nodeInterface = nodeInterface;
            this.expiredCount = expiredCount;
        }

        public NodeInterfaceID NodeInterface
        {
            get { return nodeInterface; }
        }

        public int ExpiredCount
        {
            get { return expiredCount; }
        }
    }
}
