namespace ValteMex.Orion.Discovery.Contract.Features
{
    /// <summary>
    /// A piece of knowledge about a discovered element (its SNMP details, its interfaces, ...).
    /// </summary>
    public abstract class DiscoveredFeatureBase
    {
        /// <summary>
        /// The name the feature is known by in a discovery run.
        /// </summary>
        public abstract string ElementName { get; }
    }
}
