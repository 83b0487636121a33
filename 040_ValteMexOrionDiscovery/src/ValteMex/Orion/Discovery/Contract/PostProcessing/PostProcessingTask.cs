namespace ValteMex.Orion.Discovery.Contract.PostProcessing
{
    /// <summary>
    /// Work a plug-in wants done after all endpoints of a run are inventoried.
    /// </summary>
    public abstract class PostProcessingTask
    {
        public abstract void Execute(DiscoveryRun discoveryRun);
    }
}
