namespace ValteMex.Orion.Discovery.Contract
{
    /// <summary>
    /// What the engine tells an activity about the run it is part of.
    /// </summary>
    public class ActivityContext
    {
        public ActivityContext()
        {
            DiscoveryFlags = new DiscoveryFlags();
        }

        public DiscoveryFlags DiscoveryFlags { get; set; }
    }
}
