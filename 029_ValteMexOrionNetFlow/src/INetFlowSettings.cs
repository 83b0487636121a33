/*
 * Read-only settings: whether to keep unmanaged interface data, unmonitored port data and original
 * ports, whether to auto-add sources, and the caps on warnings.
 */
namespace ValteMex.Orion.NetFlow
{
    internal interface INetFlowSettings
    {
        bool RetainUnmanagedInterfaceData { get; }
        bool RetainUnmonitoredPortsData { get; }
        bool KeepPortsWithOriginalPort { get; }
        bool IsAutoAddSources { get; }
        int MaxNumberOfUnmanagedNodeInterfaceWarnings {get;}
        int MaxNumberOfUnmanagedNodeWarnings { get; }
    }
}
