/*
 * Builds a fixed catalogue of SNMP Get requests, one for each entry in cbqosOIDs, and serves
 * lookups in both directions. Each request is tagged with the GUID at the same index in
 * cbqosGUIDs. The constructor fills a GUID-keyed dictionary once. GetRequest maps a GUID to its
 * request, GetRequestId maps an OID back to its GUID, and AllRequests exposes every request. The
 * request for the OID marked cbQosConfigIndex is also kept separately and returned by
 * ConfigIndexRequest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Core.Jobs2;

namespace ValteMex.Orion.NetFlow.Cbqos
{
    class SnmpCbqosRequests
    {
        /// <summary>
        /// Filled only by the constructor and keyed by each request's RequestID, so every key
        /// equals the RequestID of the request stored under it.
        /// </summary>
        readonly Dictionary<Guid, SnmpRequest> _requestsGuid;
        readonly SnmpRequest _configIndexRequest;

        /// <summary>
        /// Paired by position with cbqosGUIDs, and both arrays hold 15 entries. Adding an OID
        /// without a GUID at the same index makes the constructor throw IndexOutOfRangeException.
        /// </summary>
        static string[] cbqosOIDs = new string[] {
            "1.3.6.1.4.1.9.9.166.1.1.1.1.2",
            "1.3.6.1.4.1.9.9.166.1.1.1.1.3",
            "1.3.6.1.4.1.9.9.166.1.1.1.1.4",
            "1.3.6.1.4.1.9.9.166.1.5.1.1.2",  //cbQosConfigIndex
            "1.3.6.1.4.1.9.9.166.1.5.1.1.3",
            "1.3.6.1.4.1.9.9.166.1.5.1.1.4",
            "1.3.6.1.4.1.9.9.166.1.6.1.1.1",
            "1.3.6.1.4.1.9.9.166.1.6.1.1.2",
            "1.3.6.1.4.1.9.9.166.1.7.1.1.1",
            "1.3.6.1.4.1.9.9.166.1.7.1.1.2",
            "1.3.6.1.4.1.9.9.166.1.7.1.1.3",
            "1.3.6.1.4.1.9.9.166.1.15.1.1.6",
            "1.3.6.1.4.1.9.9.166.1.15.1.1.10",
            "1.3.6.1.4.1.9.9.166.1.15.1.1.17",
            "1.3.6.1.4.1.9.9.166.1.15.1.1.21",
        };

        static string[] cbqosGUIDs = new string [] {
            "7F701782-F979-452d-A47C-5569A2F9FF1B",   
            "399E2264-0343-4b35-87E5-68D3F825B34E",
            "39DA514F-0E96-4f54-A6C5-3C3C7E339A9D",
            "F8115E3D-B358-437c-93D1-E67D5AC76FFD",
            "5295CB29-84B8-4ad5-AC42-40A6FEF0312F",
            "36425005-DEFC-4252-8024-EA6AF62AA495",
            "F8B51900-D30A-4143-A78E-604749AD36CC",
            "0C263EED-3F3B-4740-ACAA-4241C6EFCD00",
            "43276851-B883-4cc8-846D-B1066C394AF3",
            "04E54753-4128-4304-81E8-A7B554625A81",
            "C57EDA47-4FDF-43e5-BA26-C6B0F90CA2FB",
            "E1F4C4A7-DE82-41a1-B965-A6D34CDA388F",
            "950AADE1-E933-423d-8ECB-259137EBA4F5",
            "1225C606-D427-4155-BA84-866A18F5EE4A",
            "2DEA5D83-9F0A-4b64-8435-6930A2EBB651"};

        public SnmpCbqosRequests()
        {
            _requestsGuid = new Dictionary<Guid, SnmpRequest>();

            // i walks cbqosGUIDs in step with the foreach over cbqosOIDs. A repeated GUID would
            // make Dictionary.Add throw ArgumentException.
            int i = 0;
            foreach (string OID in cbqosOIDs)
            {
                var guid = new Guid(cbqosGUIDs[i]);
                var request = new SnmpRequest();
                request.OID = OID;
                request.RequestType = SnmpRequestType.Get;
                request.RequestID = guid;
                _requestsGuid.Add(guid, request);
                i++;

                // The string must equal the cbQosConfigIndex entry exactly. If that entry left
                // cbqosOIDs, ConfigIndexRequest would return null.
                if (OID == "1.3.6.1.4.1.9.9.166.1.5.1.1.2")
                    _configIndexRequest = request;
            }
        }

        /// <summary>
        /// Gets a cbqos request object based on its GUID
        /// </summary>
        /// <param name="guid">The GUID of the request to return</param>
        /// <returns>SnmpRequest object if it contains info for a request with the 
        /// specified guid.  null if the GUID is not listed.</returns>
        public SnmpRequest GetRequest(Guid guid)
        {
            if (_requestsGuid.ContainsKey(guid))
                return _requestsGuid[guid];
            else
                return null;
        }

        /// <summary>
        /// gets a GUID for a SNMP request based on its request OID.
        /// </summary>
        /// <param name="requestOid">Oid used in request</param>
        /// <returns>GUID if OID is found; Guid.Empty if OID is not found</returns>
        public Guid GetRequestId(string requestOid)
        {
            if (requestOid == null)
            {
                throw new ArgumentNullException("requestOid");
            }
            if (requestOid == String.Empty)
            {
                throw new ArgumentException("requestOid");
            }

            // Scans every entry, comparing OIDs with ordinal string equality. FirstOrDefault
            // yields Guid.Empty when nothing matches. For example, passing the cbQosConfigIndex
            // OID returns the fourth GUID, the same value as ConfigIndexRequest.RequestID.
            var reqs = from pair in _requestsGuid
                       where pair.Value.OID == requestOid
                       select pair.Key;

            return reqs.FirstOrDefault();
        }

        public IEnumerable<SnmpRequest> AllRequests
        {
            get
            {
                return _requestsGuid.Values;
            }
        }

        public SnmpRequest ConfigIndexRequest
        {
            get
            {
                return _configIndexRequest;
            }
        }
    }
}
