using ValteMex.Orion.Common;

namespace ValteMex.Netflow.Web.Utility
{
    // demo mode has some limitation, so we need to determine when trafic system is running in demo mode
    // class must return values that are specific for NTA
    public class RunModeInfo : IRunModeInfo
    {
        /// <summary>
        /// Demo mode is taken from the Orion configuration.
        /// </summary>
        public bool IsDemo { get { return OrionConfiguration.IsDemoServer; } }
    }
}
