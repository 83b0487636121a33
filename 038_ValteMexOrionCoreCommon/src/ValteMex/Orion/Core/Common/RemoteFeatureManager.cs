namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// The feature manager used away from the business layer's process; it asks the same licence store.
    /// </summary>
    public class RemoteFeatureManager : FeatureManager
    {
    }
}
