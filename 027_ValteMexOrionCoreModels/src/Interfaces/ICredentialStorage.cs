using System.Collections.Generic;

namespace ValteMex.Orion.Core.Models.Interfaces
{
  /// <summary>
  /// Provides a way to store credential objects.
  /// </summary>
  public interface ICredentialStorage
  {
    /// <summary>
    /// Gets a list of credentials stored in this credential storage.
    /// </summary>
    /// <returns>An enumerator of credentials stored in this credential storage.</returns>
    IEnumerable<int> GetCredentialList();
  }
}
