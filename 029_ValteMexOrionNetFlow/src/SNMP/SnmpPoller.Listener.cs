namespace ValteMex.Orion.NetFlow.SNMP
{
    internal partial class SnmpPoller
    {
        /// <summary>Receives the results of the poller's SNMP jobs.</summary>
        private SnmpJobEventsV2 listener;
    }
}
