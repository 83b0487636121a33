namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// How a discovery profile picks what it imports.
    /// </summary>
    public enum DiscoverySelectionMethod
    {
        Undefined,
        None,
        Scheduled
    }
}
