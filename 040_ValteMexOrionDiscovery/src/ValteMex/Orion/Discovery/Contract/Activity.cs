using ValteMex.Orion.Discovery.Contract.Enums;

namespace ValteMex.Orion.Discovery.Contract
{
    /// <summary>
    /// A step the engine runs on each endpoint of a run.
    /// </summary>
    public abstract class Activity
    {
        public virtual string Name
        {
            get { return GetType().Name; }
        }

        public abstract bool ShouldExecute(DiscoveredEndpoint endpoint);

        /// <summary>
        /// Runs the activity on the endpoint when <see cref="ShouldExecute"/> allows it.
        /// </summary>
        public void Run(ActivityContext activityContext, DiscoveredEndpoint endpoint)
        {
            if (ShouldExecute(endpoint))
                Execute(activityContext, endpoint);
        }

        protected abstract void Execute(ActivityContext activityContext, DiscoveredEndpoint endpoint);

        protected ActivityResult GetBasicResult(DiscoveryOutcome outcome)
        {
            return GetBasicResult(outcome, null);
        }

        protected ActivityResult GetBasicResult(DiscoveryOutcome outcome, string message)
        {
            return new ActivityResult(Name, outcome, message);
        }
    }
}
