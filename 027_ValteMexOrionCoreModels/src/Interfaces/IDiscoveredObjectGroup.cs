namespace ValteMex.Orion.Core.Models.Interfaces
{
  /// <summary>
  /// This interface represents group of objects representing discovered object - it is not discovered object itself
  /// so it is not exported to core tables like some real object 
  /// </summary>
  public interface IDiscoveredObjectGroup:IDiscoveredObject
  {
    /// <summary>
    /// Check if given discovered object can be assigned to group
    /// </summary>
    /// <param name="discoveredObject"></param>
    /// <returns></returns>
    bool IsMyGroupedObjectType(IDiscoveredObject discoveredObject);

    /// <summary>
    /// Create copy of object with content but without children elements. In other words it creates
    /// empty grou pwith same parameters.
    /// </summary>
    /// <returns></returns>
    IDiscoveredObjectGroup CopyGroup();
  }
}
