/*
 * Reads one agent with one credential set. The constructor builds a template request holding the
 * address, port, timeout, repetitions and version, then adds either a community (v2) or user
 * security (v3). Get, Walk and HasObjectUnder each go through Query. Query retries only on
 * timeouts and throws InvalidOperationException on any other error. Query also writes the returned
 * session handle back into the template, so the requests made through one instance share that
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SnmpAuthMethod = ValteMex.Common.Snmp.SnmpAuthMethod;
using SnmpPrivMethod = ValteMex.Common.Snmp.SnmpPrivMethod;
using ValteMex.Net.SNMP;
using ValteMex.Orion.Core.Models.Credentials;

namespace ValteMex.Orion.Pollers.Framework.SNMP
{
    /// <summary>
    /// Reads one agent with one set of credentials through the SNMP stack; a failed request is thrown.
    /// </summary>
    public class SnmpSession
    {
        /// <summary>
        /// The error-status value treated as noSuchName; Walk and HasObjectUnder read it as the end
        /// of data.
        /// </summary>
        private const int NoSuchName = 2;

        private readonly SnmpGlobalSettings _globalSettings;
        private readonly SNMPRequest _template;
        private readonly SNMPManager _manager = new SNMPManager();

        public SnmpSession(SnmpGlobalSettings globalSettings, SnmpSettings settings, SnmpCredentials credentials)
        {
            if (settings == null || settings.TargetIP == null)
                throw new ArgumentException("The agent's address is not set.", "settings");

            // When globalSettings is null, the defaults apply: 10 repetitions, a 2500 ms timeout
            // and 2 retries.
            _globalSettings = globalSettings ?? new SnmpGlobalSettings();
            // The settings map SNMP1 to version 1, SNMP3 to 3 and any other value to 2; the
            // credential type below can still change this.
            _template = new SNMPRequest
            {
                IPAddress = settings.TargetIP.ToString(),
                TargetPort = settings.AgentPort,
                Timeout = TimeSpan.FromMilliseconds(_globalSettings.RequestTimeout),
                MaxReps = _globalSettings.MaxReplies,
                SNMPVersion = settings.ProtocolVersion == SNMPVersion.SNMP1 ? 1 : settings.ProtocolVersion == SNMPVersion.SNMP3 ? 3 : 2
            };

            // Credentials that are neither v2 nor v3, or null, leave the template with no
            // community and no user settings.
            var v2 = credentials as SnmpCredentialsV2;
            var v3 = credentials as SnmpCredentialsV3;
            // v3 credentials force version 3, whatever version the settings give.
            if (v3 != null)
            {
                _template.SNMPVersion = 3;
                CV3SessionHandle handle = _template.SessionHandle;
                handle.Username = v3.UserName;
                handle.ContextName = v3.Context;
                // MD5 and SHA1 map to the stack's MD5 and SHA; any other type means no
                // authentication.
                handle.AuthType = v3.AuthenticationType == SNMPv3AuthType.MD5 ? SnmpAuthMethod.MD5 : v3.AuthenticationType == SNMPv3AuthType.SHA1 ? SnmpAuthMethod.SHA : SnmpAuthMethod.None;
                // The flag decides whether AuthenticationPassword goes into the password field or
                // the key field.
                if (v3.AuthenticationKeyIsPassword)
                    handle.AuthPassword = v3.AuthenticationPassword;
                else
                    handle.AuthKey = v3.AuthenticationPassword;
                // Only DES56 and AES128 map to a privacy method; anything else means none.
                handle.PrivacyType = v3.PrivacyType == SNMPv3PrivacyType.DES56 ? SnmpPrivMethod.DES : v3.PrivacyType == SNMPv3PrivacyType.AES128 ? SnmpPrivMethod.AES : SnmpPrivMethod.None;
                if (v3.PrivacyKeyIsPassword)
                    handle.PrivacyPassword = v3.PrivacyPassword;
                else
                    handle.PrivacyKey = v3.PrivacyPassword;
            }
            else if (v2 != null)
            {
                // v2 credentials only downgrade a version-3 setting to 2; a version-1 setting
                // stays at 1 and uses the community.
                _template.Community = v2.Community;
                if (_template.SNMPVersion == 3)
                    _template.SNMPVersion = 2;
            }
        }

        /// <summary>
        /// The values of the OIDs; a missing object has an empty value.
        /// </summary>
        public List<COID> Get(params string[] oids)
        {
            // A plain GET accepts only error 0, so any other error, including noSuchName, throws
            // once retries are used up.
            return Query(SNMPQueryType.Get, oids).OIDs;
        }

        /// <summary>
        /// Every object under the root OID, in order (GETNEXT for v1, GETBULK else).
        /// </summary>
        public List<COID> Walk(string rootOid)
        {
            var result = new List<COID>();
            // The trailing dot keeps siblings out of the subtree: when walking ...2.2.1.2, an OID
            // under ...2.2.1.20 fails this prefix test.
            string prefix = rootOid + ".";
            string current = rootOid;
            // v1 has no GETBULK, so it walks one GETNEXT at a time; v2c and v3 ask for up to
            // MaxReplies objects per request.
            SNMPQueryType queryType = _template.SNMPVersion == 1 ? SNMPQueryType.GetNext : SNMPQueryType.GetBulk;
            while (true)
            {
                SNMPResponse response = Query(queryType, current);
                // An empty answer ends the walk, and so does noSuchName, which Query lets through
                // only for GETNEXT.
                if (response.ErrorNumber == NoSuchName || response.OIDs.Count == 0)
                    return result;
                foreach (COID oid in response.OIDs)
                {
                    // The walk also ends at the first OID outside the subtree, at a null OID, or
                    // at an OID equal to the one just read.
                    if (oid.OID == null || !oid.OID.StartsWith(prefix) || oid.OID == current)
                        return result;
                    result.Add(oid);
                    current = oid.OID;
                }
            }
        }

        /// <summary>
        /// True when the agent has any object under the root OID.
        /// </summary>
        public bool HasObjectUnder(string rootOid)
        {
            SNMPResponse response = Query(SNMPQueryType.GetNext, rootOid);
            List<COID> next = response.OIDs;
            // True only when the first GETNEXT result lies strictly below rootOid; a result
            // outside the subtree gives false.
            return response.ErrorNumber != NoSuchName && next.Count > 0 && next[0].OID != null && next[0].OID.StartsWith(rootOid + ".");
        }

        private SNMPResponse Query(SNMPQueryType queryType, params string[] oids)
        {
            // Each call builds its request from the template and then sets its own query type and
            // OIDs.
            var request = new SNMPRequest(_template) { QueryType = queryType };
            request.OIDs.AddRange(oids);
            SNMPResponse response = null;
            // With RequestRetries at 2, a request gets up to three attempts.
            for (int attempt = 0; attempt <= _globalSettings.RequestRetries; attempt++)
            {
                response = _manager.Query(request, false);
                // noSuchName is how SNMPv1 says a GETNEXT ran past the last object.
                if (response.ErrorNumber == 0 || (response.ErrorNumber == NoSuchName && queryType == SNMPQueryType.GetNext))
                {
                    // The agent's engine learnt by SNMPv3 discovery is kept for the next requests.
                    _template.SessionHandle = response.SessionHandle;
                    return response;
                }
                // Only an error described as "Timeout" is retried; any other failure goes straight
                // to the exception.
                if (response.ErrorDescription != "Timeout")
                    break;
            }
            // Reached after the last timeout or after the first other error; the message carries
            // the address, error number and description.
            throw new InvalidOperationException(string.Format("SNMP query to {0} failed. {1}: {2}", request.IPAddress, response.ErrorNumber, response.ErrorDescription));
        }
    }
}
