namespace ValteMex.Orion.Core.Models.Interfaces
{
  /// <summary>
  /// helper interface to identify discovery resutl as discovery protocol
  /// </summary>
  public interface IDiscoveredProtocol
  {
    /// <summary>
    /// returns string containing type of protocol. This string then stored to database.
    /// </summary>
    string ProtocolType { get; }
  }
}
