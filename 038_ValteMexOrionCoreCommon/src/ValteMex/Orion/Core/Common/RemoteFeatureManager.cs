using ValteMex.LicenseServer;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// The feature manager used away from the business layer's process; it asks the same licence store.
    /// </summary>
    public class RemoteFeatureManager : FeatureManager
    {
        /// <summary>
        /// Whether the named feature ("Syslog", "Traps", ...) is licensed.
        /// </summary>
        public bool IsFeatureEnabled(string featureName)
        {
            return LicenseStore.IsFeatureAllowed(featureName);
        }
    }
}
