namespace ValteMex.Orion.NetFlow
{
    public partial class ReceiverApp
    {
        /// <summary>Receives the events of jobs still scheduled on JobEngine v1.</summary>
        private JobEngineV1.PollingJobsEventsV1 _legacyJobEngineV1Listener;
    }
}
