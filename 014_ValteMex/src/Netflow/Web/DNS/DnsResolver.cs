using System;
using ValteMex.Logging;

namespace ValteMex.Netflow.Web.DNS
{
    /// <summary>
    /// Reverse lookup through <see cref="DNSResolveHelper"/>. The result always holds the address; the host is
    /// set, and true returned, only when the lookup gave a name. A failed lookup is logged and gives no host.
    /// </summary>
    internal class DnsResolver : IDnsResolver
    {
        private static readonly Log _log = new Log();

        public bool Resolve(string ipAddress, out IDnsResult result)
        {
            string host = null;
            try
            {
                host = DNSResolveHelper.ReverseLookup(ipAddress);
            }
            catch (Exception ex)
            {
                _log.WarnFormat("Reverse lookup of {0} failed: {1}", ipAddress, ex.Message);
            }

            result = new DnsResult(ipAddress, string.IsNullOrEmpty(host) ? null : host);
            return result.Host != null;
        }
    }
}
