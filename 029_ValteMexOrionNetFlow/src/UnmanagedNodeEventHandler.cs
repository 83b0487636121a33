/*
 * Handler signature for unmanaged-node events, taking the source and an UnmanagedNodeEventArgs.
 */
namespace ValteMex.Orion.NetFlow
{
    internal delegate void UnmanagedNodeEventHandler(object source, UnmanagedNodeEventArgs e);
}
