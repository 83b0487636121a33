using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.Client.BusinessLayerProxy;

namespace ValteMex.IPAM.Client
{
    public class IPAMEntityDhcpRange : ProxyEntity<IIpamBusinessLayerProxyClient>
    {
        internal IPAMEntityDhcpRange( IpamClientProxy proxy ) : base( proxy ) { }

        private string GetSelectSwql( string prefix )
        {
            StringBuilder sql = new StringBuilder();

            // never select wildcard
            sql.Append( "SELECT " );
            List<string> entries = new List<string>( DhcpRange.EIM_ALLPROPERTIES );
            List<string> prefixedEntries =
                entries.ConvertAll<string>( ( string input ) => string.Format( "{0}.{1}", prefix, input ) );

            sql.Append( string.Join( ",", prefixedEntries.ToArray() ) );
            sql.AppendFormat( " FROM {0} {1} ", "IPAM.DhcpRange", prefix );
            return sql.ToString();
        }

        /// <summary>
        /// Gets list of dhcp ranges given by scope ID.
        /// </summary>
        /// <param name="scopeId">Id of scope.</param>
        /// <returns>List of dhcp ranges.</returns>
        public List<DhcpRange> Get( int scopeId )
        {
            return Get( scopeId, null );
        }

        /// <summary>
        /// Gets list of dhcp ranges given by scope ID and range type.
        /// </summary>
        /// <param name="scopeId">Id of scope.</param>
        /// <param name="rangeType">Type of range (can be null)</param>
        /// <returns>List of dhcp ranges.</returns>
        public List<DhcpRange> Get( int scopeId, DhcpRangeType? rangeType )
        {
            string prefix = "l";
            string selectString = this.GetSelectSwql( prefix );
            selectString += string.Format( " WHERE {0}.{1} = {2} ", prefix, "ScopeId", scopeId );
            // With no range type, ranges of every type in the scope are returned.
            if ( rangeType.HasValue )
            {
                selectString += string.Format( " AND {0}.{1} = {2} ", prefix, "RangeType", (int)rangeType.Value );
            }

            using ( DataTable dt = Proxy.SwisProxy.Query( selectString ) )
            {
                // A null query result gives null here, while an empty result gives an empty list,
                // and callers must handle both.
                if ( dt == null )
                    return null;
                List<DhcpRange> ret = new List<DhcpRange>();
                using ( DataTableReader rdr = dt.CreateDataReader() )
                {
                    while ( rdr.Read() )
                    {
                        DhcpRange dr = DhcpRange.FromDataReader( rdr );
                        if ( dr != null )
                            ret.Add( dr );
                    }
                }
                return ret;
            }
        }
    }
}
