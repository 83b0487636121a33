/*
 * Event data carrying a single integer count, fixed at construction and read-only afterwards.
 */
using System;

namespace ValteMex.Orion.NetFlow {
    internal class SearchSetEventArgs: EventArgs{
        private int count;
        public SearchSetEventArgs(int count) {
            this.count = count;
        }

        ///<summary>
        /// Count value.
        /// </summary>
        public int Count{
            get { return count; }
        }
    }
}
