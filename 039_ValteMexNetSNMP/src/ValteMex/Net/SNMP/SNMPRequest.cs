using System;
using System.Collections.Generic;

namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// What to ask which agent: address, version (1, 2 for v2c, 3), credentials, operation and OIDs.
    /// </summary>
    public class SNMPRequest
    {
        public SNMPRequest()
        {
            OIDs = new List<string>();
            SessionHandle = new CV3SessionHandle();
            SNMPVersion = 1;
            TargetPort = 161;
            Timeout = TimeSpan.FromSeconds(5);
            MaxReps = 10;
            Community = string.Empty;
        }

        /// <summary>
        /// A copy with its own OID list and session handle.
        /// </summary>
        public SNMPRequest(SNMPRequest request)
        {
            IPAddress = request.IPAddress;
            SNMPVersion = request.SNMPVersion;
            TargetPort = request.TargetPort;
            Timeout = request.Timeout;
            MaxReps = request.MaxReps;
            Community = request.Community;
            QueryType = request.QueryType;
            OIDs = new List<string>(request.OIDs);
            SessionHandle = new CV3SessionHandle(request.SessionHandle);
        }

        public string IPAddress { get; set; }

        public int SNMPVersion { get; set; }

        public int TargetPort { get; set; }

        public TimeSpan Timeout { get; set; }

        /// <summary>
        /// max-repetitions of a GetBulk request.
        /// </summary>
        public int MaxReps { get; set; }

        public string Community { get; set; }

        public SNMPQueryType QueryType { get; set; }

        public List<string> OIDs { get; private set; }

        public CV3SessionHandle SessionHandle { get; set; }
    }
}
