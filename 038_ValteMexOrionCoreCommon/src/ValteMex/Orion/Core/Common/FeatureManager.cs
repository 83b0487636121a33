using ValteMex.LicenseServer;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Answers what the installed licence allows, by asking the licence store.
    /// </summary>
    public class FeatureManager
    {
        /// <summary>
        /// Whether interfaces may be managed.
        /// </summary>
        public virtual bool AllowInterfaces
        {
            get { return LicenseStore.IsFeatureAllowed("Interfaces"); }
        }

        /// <summary>
        /// How many elements of the kind ("Nodes", "Interfaces", "Volumes") the licence allows.
        /// </summary>
        public virtual int GetMaxElementCount(string elementName)
        {
            return LicenseStore.GetMaxElementCount(elementName);
        }
    }
}
