/*
 * Builds a query that selects every DhcpLease property from IPAM.DhcpLease, filters it by scope
 * and client status, runs it through the proxy's SwisProxy and turns each returned row into a
 * DhcpLease. GetSelectSwql produces the SELECT and FROM parts with each column qualified by an
 * alias, and Get appends a WHERE clause that uses the same alias.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using ValteMex.IPAM.Client.BusinessLayerProxy;
using ValteMex.IPAM.BusinessObjects;

namespace ValteMex.IPAM.Client
{
	public class IPAMEntityDhcpLease : ProxyEntity<IIpamBusinessLayerProxyClient>
	{
		#region public interface

		#region constructor

		internal IPAMEntityDhcpLease(IpamClientProxy proxy) : base(proxy)
		{
		}
		#endregion //constructor

		private string GetSelectSwql(string prefix)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("SELECT ");
			List<string> props = new List<string>(DhcpLease.EIM_ALLPROPERTIES);
			// Each property name is qualified with the alias, so with prefix "l" a property X
			// becomes "l.X"; the alias has to match the one given after the table in the FROM
			// clause.
			List<string> xpsorp = props.ConvertAll<string>(delegate(string input)
			{ return string.Format("{0}.{1}", prefix, input); });
			sb.Append(String.Join(",", xpsorp.ToArray()));
			sb.AppendFormat(" FROM {0} {1} ", "IPAM.DhcpLease", prefix);
			return sb.ToString();
		}


		/// <summary>
		/// Gets the set of leases, matching the scope ID and status given.
		/// </summary>
		/// <param name="scopeId">ID of Scope whose lease set to retrieve.</param>
		/// <param name="leaseStatus">Only leases matching the status will be returned.</param>
		/// <returns>The leases</returns>
		public List<DhcpLease> Get(int scopeId, DhcpLeaseStatus leaseStatus)
        {
            string prefix = "l";
            string selectSwql = GetSelectSwql(prefix);
            // Both values are integers written straight into the query text, and the status enum
            // goes in as its numeric value.
            selectSwql += string.Format(" WHERE {0}.{1} = {2} ", prefix, "ScopeId", scopeId);
            selectSwql += string.Format(" AND {0}.{1} = {2} ", prefix, "ClientStatus", (int)leaseStatus);

            using (DataTable dt = Proxy.SwisProxy.Query(selectSwql))
            {
                // A null table gives a null result, which differs from the empty list returned
                // when the query matches no rows.
                if (dt == null)
                    return null;

                List<DhcpLease> leases = new List<DhcpLease>();

                using (DataTableReader rdr = dt.CreateDataReader())
                {
                    while (rdr.Read())
                    {
                        DhcpLease newLease = DhcpLease.FromDataReader(rdr);
                        // Rows that FromDataReader turns into null are skipped, so the list can be
                        // shorter than the table.
                        if (newLease != null)
                            leases.Add(newLease);
                    }
                }
                return leases;
            }
		}
		#endregion // public interface
	}
}
