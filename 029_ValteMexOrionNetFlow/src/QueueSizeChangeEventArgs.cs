using System;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Parameters for QueueSizeChange event
    /// </summary>
    internal class QueueSizeChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Stored as given; no range check is made.
        /// </summary>
        private long queueSize;
        /// <summary>
        /// Constructor for QueueSizeChangeEventArgs class
        /// </summary>
        /// <param name="queueSize">Size of queue.</param>
        public QueueSizeChangeEventArgs(long queueSize)
            : base()
        {
            this.queueSize = queueSize;
        }
        ///<summary>
        /// Size of queue.
        ///</summary>
        public long QueueSize
        {
            get { return queueSize; }
        }
    }
}
