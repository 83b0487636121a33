/*
 * Adds b bytes to a pointer through 64-bit arithmetic, so 0x1000 plus 8 gives 0x1008.
 */
using System;

namespace ValteMex.Orion.NetFlow
{
    internal static class IntPtrHelper
    {
        internal static IntPtr Add(IntPtr a, int b)
        {
			return (IntPtr) ((long)a + b);
        }


    }
}
