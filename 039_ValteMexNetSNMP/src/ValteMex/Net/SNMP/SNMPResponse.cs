using System.Collections.Generic;

namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// The agent's answer. <see cref="ErrorNumber"/> is 0 on success, the PDU error-status when the agent
    /// refused the request, or the socket error code when no answer came ("Timeout" for a timeout).
    /// </summary>
    public class SNMPResponse
    {
        public SNMPResponse()
        {
            OIDs = new List<COID>();
            ErrorDescription = string.Empty;
        }

        public int ErrorNumber { get; set; }

        public string ErrorDescription { get; set; }

        public List<COID> OIDs { get; private set; }

        /// <summary>
        /// The SNMPv3 session state after this exchange, for the next request to reuse.
        /// </summary>
        public CV3SessionHandle SessionHandle { get; set; }
    }
}
