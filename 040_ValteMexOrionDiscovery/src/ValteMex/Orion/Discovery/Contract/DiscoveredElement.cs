using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Discovery.Contract.Features;

namespace ValteMex.Orion.Discovery.Contract
{
    /// <summary>
    /// Something discovery found; activities attach what they learn as features and record how they went.
    /// </summary>
    public abstract class DiscoveredElement
    {
        protected DiscoveredElement()
        {
            Features = new List<DiscoveredFeatureBase>();
            ActivityResults = new List<ActivityResult>();
        }

        public List<DiscoveredFeatureBase> Features { get; private set; }

        public List<ActivityResult> ActivityResults { get; private set; }

        /// <summary>
        /// The first feature of type T, or null.
        /// </summary>
        public T GetFirstFeatureOfType<T>() where T : DiscoveredFeatureBase
        {
            return Features.OfType<T>().FirstOrDefault();
        }

        public void AddActivityResult(ActivityResult result)
        {
            ActivityResults.Add(result);
        }
    }
}
