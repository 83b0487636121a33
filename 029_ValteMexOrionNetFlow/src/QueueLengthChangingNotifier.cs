/*
 * Defines three immutable event argument types. The first carries the ID of a node. The second
 * carries an inbound and an outbound NodeInterfaceID. The third carries a queue's item count and
 * its size. Every value is set only in the constructor and exposed through a read-only property,
 * so handlers see the state captured when the event was created.
 */
using System;

namespace ValteMex.Orion.NetFlow
{
    class UnmonitoredNodeEventArgs : EventArgs
    {
        private readonly int _nodeId;
        
        public UnmonitoredNodeEventArgs(int nodeId)
        {
            _nodeId = nodeId;
        }

        public int NodeId
        {
            get { return _nodeId; }
        }
    }

    /// <summary>
    /// Holds both interfaces of a flow as a pair; either one may be the interface being warned
    /// about.
    /// </summary>
    class UnmanagedInterfaceWarningEventArgs : EventArgs
    {
        private readonly NodeInterfaceID _inInterface;
        private readonly NodeInterfaceID _outInterface;

        public NodeInterfaceID InInterface
        {
            get { return _inInterface; }
        }

        public NodeInterfaceID OutInterface
        {
            get { return _outInterface;  }
        }

        public UnmanagedInterfaceWarningEventArgs(NodeInterfaceID inInterface, NodeInterfaceID outInterface)
        {
            _inInterface = inInterface;
            _outInterface = outInterface;
        }
    }

    /// <summary>
    /// The size is a long while the length is an int, so the size may exceed int range even when
    /// the item count does not.
    /// </summary>
    public class QueueLengthChangeEventArgs : EventArgs
    {        
        int queueLength;
        long queueSize;

        public QueueLengthChangeEventArgs(int queueLength, long queueSize)
        {            
            this.queueLength = queueLength;
            this.queueSize = queueSize;
        }

        public int QueueLength
        {
            get
            {
                return queueLength;
            }
        }

        public long QueueSize
        {
            get
            {
                return queueSize;
            }
        }
    }
}
