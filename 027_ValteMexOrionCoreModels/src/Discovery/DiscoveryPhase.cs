namespace ValteMex.Orion.Core.Models.Discovery
{
  /// <summary>
  /// Represents discovery phase state
  /// </summary>
  public enum DiscoveryPhase
  {
    /// <summary>
    /// Unknown discovery phase
    /// </summary>
    Unknown,
    /// <summary>
    /// Devices detection - scanning network and finding existing devices
    /// </summary>
    Detection,
    /// <summary>
    /// Inventory phase - discovering informations about existing devices
    /// </summary>
    Inventory,
    /// <summary>
    /// Finalization state
    /// </summary>
    Processing
  }
}
