using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Core.Jobs2;

namespace ValteMex.Orion.NetFlow.SNMP
{
    /// <summary>
    /// The results of one SNMP job, looked up by the OID of the request they answer.
    /// </summary>
    internal class SnmpResultGroup
    {
        private readonly Dictionary<string, SnmpResult> _resultsByOid = new Dictionary<string, SnmpResult>(StringComparer.Ordinal);

        public SnmpResultGroup(IEnumerable<SnmpRequest> requests, SnmpJobResults jobResults)
        {
            if (requests == null)
                throw new ArgumentNullException("requests");
            if (jobResults == null)
                throw new ArgumentNullException("jobResults");

            Dictionary<Guid, SnmpResult> resultsById = jobResults.Results
                .GroupBy(result => result.RequestID)
                .ToDictionary(group => group.Key, group => group.First());
            foreach (SnmpRequest request in requests)
            {
                SnmpResult result;
                if (resultsById.TryGetValue(request.RequestID, out result))
                    _resultsByOid[request.OID] = result;
            }
        }

        /// <summary>The result of the request for the OID.</summary>
        /// <exception cref="KeyNotFoundException">No request for the OID, or no result for it.</exception>
        public SnmpResult GetResultByRequestOid(string requestOid)
        {
            SnmpResult result;
            if (!_resultsByOid.TryGetValue(requestOid, out result))
                throw new KeyNotFoundException(string.Format("No SNMP result for request OID {0}.", requestOid));
            return result;
        }
    }
}
