namespace ValteMex.Orion.Pollers.Framework.SNMP
{
    /// <summary>
    /// How SNMP requests are made: repetitions per GETBULK, timeout (ms) and retries.
    /// </summary>
    public class SnmpGlobalSettings
    {
        public SnmpGlobalSettings()
        {
            MaxReplies = 10;
            RequestTimeout = 2500;
            RequestRetries = 2;
        }

        public int MaxReplies { get; set; }

        public int RequestTimeout { get; set; }

        public int RequestRetries { get; set; }
    }
}
