/*
 * Callback that receives the CachedDetailsData instance to be flushed.
 */
namespace ValteMex.Orion.NetFlow
{
    internal delegate void FlushDelegate(CachedDetailsData data);
}
