namespace ValteMex.Orion.Core.Models.Discovery
{
  /// <summary>
  /// Describes a selection action
  /// </summary>
  public enum SelectActionType
  {
    /// <summary>
    /// Specifies a select action
    /// </summary>
    Select,
    /// <summary>
    /// Specifies an unselect action.
    /// </summary>
    Unselect,
    /// <summary>
    /// Specifies a select action that takes only the items that are enabled.
    /// </summary>
    SelectEnabled
  }
}
