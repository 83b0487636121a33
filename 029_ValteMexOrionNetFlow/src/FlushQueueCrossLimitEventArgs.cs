/*
 * Event data telling handlers whether the IP flush queue went over its limit (true) or fell back
 * under it (false).
 */
using System;

namespace ValteMex.Orion.NetFlow
{
    internal class FlushQueueCrossLimitEventArgs : EventArgs
    {
        private readonly bool _overLimit;

        public FlushQueueCrossLimitEventArgs(bool overLimit)
        {
            _overLimit = overLimit;
        }

        public bool OverLimit
        {
            get { return _overLimit; }
        }
    }
}
