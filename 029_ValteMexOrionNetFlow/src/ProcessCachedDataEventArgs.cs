/*
 * Event data carrying one CachedDetailsData instance in a read-only field set at construction.
 */
using System;

namespace ValteMex.Orion.NetFlow
{
    internal class ProcessCachedDataEventArgs : EventArgs
    {
        public readonly CachedDetailsData Data;

        public ProcessCachedDataEventArgs(CachedDetailsData data)
        {
            Data = data;
        }
    }
}
