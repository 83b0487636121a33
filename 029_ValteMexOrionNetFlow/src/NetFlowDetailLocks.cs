/*
 * Hands out one lock object per integer ID, created on first request while the shared dictionary
 * is locked, so each ID always maps to the same object; entries are never removed.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.NetFlow
{
    [Obsolete]
    internal static class NetFlowDetailLocks
    {
        private static Dictionary<int, object> lockObjs = new Dictionary<int, object>();

        public static object GetLockObj(int id)
        {
            lock (lockObjs)
            {
                if (!lockObjs.ContainsKey(id))
                {
                    lockObjs.Add(id, new object());
                }

                return lockObjs[id];
            }
        }
    }
}
