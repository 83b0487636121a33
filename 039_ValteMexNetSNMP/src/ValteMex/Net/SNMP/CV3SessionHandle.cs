using System;
using ValteMex.Common.Snmp;

namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// SNMPv3 user-based security settings of a request, and the agent's engine as learnt by discovery.
    /// A password is turned into a key for the agent; a key is the master key (RFC 3414 A.2) as hex.
    /// </summary>
    public class CV3SessionHandle
    {
        public CV3SessionHandle()
        {
        }

        public CV3SessionHandle(CV3SessionHandle handle)
        {
            Username = handle.Username;
            ContextName = handle.ContextName;
            AuthType = handle.AuthType;
            AuthPassword = handle.AuthPassword;
            AuthKey = handle.AuthKey;
            PrivacyType = handle.PrivacyType;
            PrivacyPassword = handle.PrivacyPassword;
            PrivacyKey = handle.PrivacyKey;
            EngineId = handle.EngineId;
            EngineBoots = handle.EngineBoots;
            EngineTime = handle.EngineTime;
            EngineTimeStamp = handle.EngineTimeStamp;
        }

        public string Username { get; set; }

        public string ContextName { get; set; }

        public SnmpAuthMethod AuthType { get; set; }

        public string AuthPassword { get; set; }

        public string AuthKey { get; set; }

        public SnmpPrivMethod PrivacyType { get; set; }

        public string PrivacyPassword { get; set; }

        public string PrivacyKey { get; set; }

        /// <summary>
        /// The agent's snmpEngineID, learnt by discovery (RFC 3414 4).
        /// </summary>
        internal byte[] EngineId { get; set; }

        internal int EngineBoots { get; set; }

        /// <summary>
        /// snmpEngineTime as last reported, at <see cref="EngineTimeStamp"/>.
        /// </summary>
        internal int EngineTime { get; set; }

        internal DateTime EngineTimeStamp { get; set; }

        internal int CurrentEngineTime
        {
            get { return EngineTime + (int)(DateTime.UtcNow - EngineTimeStamp).TotalSeconds; }
        }
    }
}
