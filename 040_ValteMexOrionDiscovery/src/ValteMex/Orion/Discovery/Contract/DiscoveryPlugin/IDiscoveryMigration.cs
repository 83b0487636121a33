namespace ValteMex.Orion.Discovery.Contract.DiscoveryPlugin
{
    /// <summary>
    /// A plug-in that can bring a profile of an older version up to date.
    /// </summary>
    public interface IDiscoveryMigration
    {
        /// <summary>
        /// The plug-in's part of the profile's configuration as plug-in items XML, or null when it has none.
        /// </summary>
        string GetDiscoveryConfiguration(int profileId);
    }
}
