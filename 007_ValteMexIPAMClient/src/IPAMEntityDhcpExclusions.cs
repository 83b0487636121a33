/*
 * Reads the DHCP exclusion rows of one scope through the information-service proxy held by the
 * base class. GetSelectSwql builds a SELECT that lists every property in
 * DhcpExclusions.EIM_ALLPROPERTIES qualified by an alias. Get appends a WHERE on ScopeId using the
 * same alias, runs the query and turns each row into a DhcpExclusions object.
 */
using ValteMex.IPAM.BusinessObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ValteMex.IPAM.Client
{
    /// <summary>
    /// The class of client proxy entity for DHCP exclusions.
    /// </summary>
    public class IPAMEntityDhcpExclusions : ProxyEntity<ValteMex.IPAM.Client.BusinessLayerProxy.IIpamBusinessLayerProxyClient>
    {
        internal IPAMEntityDhcpExclusions(IpamClientProxy proxy) : base(proxy)
        {
        }

        /// <summary>
        /// With prefix "excl" and properties A and B this yields "SELECT excl.A,excl.B FROM
        /// IPAM.DhcpExclusions excl ", whose trailing space lets a WHERE clause be appended
        /// directly.
        /// </summary>
        private string GetSelectSwql(string prefix)
        {
            var swql = new StringBuilder();
            swql.Append("SELECT ");

            var eiProperties = new List<string>(DhcpExclusions.EIM_ALLPROPERTIES);
            var mapped = eiProperties.Select(p => String.Format("{0}.{1}", prefix, p)).ToArray();
            swql.Append(String.Join(",", mapped));
            swql.AppendFormat(" FROM {0} {1} ", "IPAM.DhcpExclusions", prefix);
            return swql.ToString();
        }

        /// <summary>
        /// Obtains the collection of exclusions for the given scopeId
        /// </summary>
        /// <param name="scopeId">scopeId</param>
        /// <returns>collection of the DhcpExclusions obtained</returns>
        public List<DhcpExclusions> Get(int scopeId)
        {
            var items = new List<DhcpExclusions>();
            const string prefix = "excl";
            // The alias must match the one given to GetSelectSwql, or the WHERE names an unknown
            // alias; scopeId 12 gives "... WHERE excl.ScopeId = 12 ".
            string query = string.Format("{0} WHERE {1}.{2} = {3} ", GetSelectSwql(prefix), prefix, "ScopeId", scopeId);

            using (var dataTable = this.Proxy.SwisProxy.Query(query))
            {
                // A null table yields null, not an empty list, so callers must tell "no result"
                // apart from "scope has no exclusions".
                if (dataTable == null)
                    return null;

                using (var dataReader = dataTable.CreateDataReader())
                {
                    while (dataReader.Read())
                    {
                        var item = DhcpExclusions.FromDataReader(dataReader);
                        // Rows for which FromDataReader returns null are skipped instead of being
                        // added.
                        if (item != null)
                        {
                            items.Add(item);
                        }
                    }
                }
            }


            return items;
        }
    }
}
