namespace ValteMex.Orion.Discovery.Contract.DiscoveryPlugin
{
    public interface IResultManagement
    {
        /// <summary>
        /// Removes what the plug-in stored for the profile's results.
        /// </summary>
        void DeleteResultsForProfile(int profileId);
    }
}
