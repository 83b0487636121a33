using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.Contract.Service;

namespace ValteMex.IPAM.Client
{
    /// <summary>
    /// Provide entity actions for the corresponding business objects
    /// </summary>
    public class IPAMEntityScanInstance: ProxyEntity<IIpamScanInstanceProxy>
    {
        internal IPAMEntityScanInstance( IpamClientProxy proxy ) : base( proxy ) { }

        /// <summary>
        /// Performs CASCADE DELETE on a nuber of dependent objects to clear up
        /// the database for the given subnet
        /// </summary>
        /// <param name="SubnetId">The Id of the subnet who's scan should be cancelled</param>
        public void Cancel( int SubnetId )
        {
            // Zero is rejected here as well, unlike the other entity methods, which reject only
            // negative ids.
            if ( SubnetId <= 0 )
                throw new ArgumentOutOfRangeException( "SubnetId must not be less than one" );

            BizLayer.Cancel( SubnetId );
        }

        /// <summary>
        /// Cooks up the SELECT portion of the SWQL string
        /// </summary>
        /// <returns>A SELECT SWQL clause suitable for selecting objects</returns>
        private string GetSelectSWQL( int top, string identifierPrefix )
        {
            StringBuilder sb = new StringBuilder();
            if ( top > 0 )
                sb.Append( "SELECT TOP " + top.ToString() + " " );
            else
                sb.Append( "SELECT " );
            bool bFirst = true;
            foreach ( string col in ScanInstance.EIM_ALLPROPERTIES )
            {
                if ( bFirst )
                {
                    bFirst = false;
                    sb.Append( identifierPrefix + "." );
                }
                else
                    sb.Append( "," + identifierPrefix + "." );
                sb.Append( col );
            }

            sb.Append( " FROM IPAM.ScanInstance " + identifierPrefix + " " );
            return sb.ToString();
        }

        /// <summary>
        /// Gets an ScanInstance matching the given WHERE clause
        /// </summary>
        /// <param name="WhereClause">The criteria to select the scan instance against</param>
        /// <returns>All IPAM.ScanInstances that match the given clause</returns>
        public List<ScanInstance> Get( string WhereClause, string identifierPrefix )
        {
            // The prefix must match the alias that WhereClause uses, because it names the table in
            // the FROM clause.
            if ( string.IsNullOrEmpty(identifierPrefix))
                throw new ArgumentException( "identifierPrefix must not be blank or empty");

            // WhereClause is appended exactly as it is given, so the caller is responsible for its
            // content and for any escaping.
            string SWQL = GetSelectSWQL( 0, identifierPrefix ) + "WHERE " + WhereClause;

            List<ScanInstance> ret = new List<ScanInstance>();
            using ( DataTable lcl = Proxy.SwisProxy.Query( SWQL ) )
            {
                // A null result gives an empty list, unlike Get(int), which returns null.
                if ( lcl == null )
                    return ret;
                using ( DataTableReader rdr = lcl.CreateDataReader() )
                {
                    while ( rdr.Read() )
                        ret.Add( ScanInstance.FromDataReader( rdr ) );
                }
                return ret;
            }
        }

        /// <summary>
        /// Gets an ScanInstance given that it's primary key
        /// </summary>
        /// <param name="SubnetId">The primary key of the subnet who's scan instance we should return</param>
        /// <returns>A ScanInstance for the given Subnet (null if none exists)</returns>
        public ScanInstance Get( int SubnetId )
        {
            string SWQL = GetSelectSWQL( 1, "A" ) + "WHERE A.SubnetId = " + SubnetId.ToString();
            using ( DataTable lcl = Proxy.SwisProxy.Query( SWQL ) )
            {
                if ( lcl == null )
                    return null;
                using ( DataTableReader rdr = lcl.CreateDataReader() )
                {
                    if ( rdr.Read() )
                        return ScanInstance.FromDataReader( rdr );
                }
            }
            return null;
        }
    }
}
