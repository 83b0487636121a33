/*
 * Returns the one or two trailing components by which a response OID is longer than its request.
 * Only the component counts are compared, not the shared prefix.
 */
using System;

namespace ValteMex.Orion.NetFlow.SNMP
{
    internal static class OidParser
    {
        public static void GetOidSuffValues(string requestOID, string responseOID, out string suffValue1, out string suffValue2)
        {
            suffValue1 = null;
            suffValue2 = null;

            string[] request = requestOID.Split(new[] {'.'});
            string[] response = responseOID.Split(new[] {'.'});

            // Request 1.2.3 with response 1.2.3.7.9 gives "7" and "9". Any other length difference
            // leaves both null.
            if (response.Length == request.Length + 1)
            {
                suffValue1 = response[response.Length - 1];
            }
            else if (response.Length == request.Length + 2)
            {
                suffValue1 = response[response.Length - 2];
                suffValue2 = response[response.Length - 1];
            }
        }
    }
}
