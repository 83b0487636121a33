namespace ValteMex.Orion.Discovery.Contract
{
    public class DiscoveryFlags
    {
        /// <summary>
        /// True for a one-off job (one node's resources) rather than a profile's scheduled run.
        /// </summary>
        public bool IsOneShotDiscoveryJob { get; set; }
    }
}
