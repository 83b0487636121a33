namespace ValteMex.Orion.Core.Models.Credentials
{
  /// <summary>
  /// Interface which can be implemented by any sort of credentials. Wrapping classes can use this interface
  /// to sort the credentials in a desired order on which will be used to do authentication.
  /// </summary>
  public interface IOrderedCredential
  {
    /// <summary>
    /// Used by wrapping classes to sort credentials into the order they are tried.
    /// </summary>
    int Order { get; set; }
  }
}
