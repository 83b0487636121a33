using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.Contract.Service;
using System.Globalization;

namespace ValteMex.IPAM.Client
{
    /// <summary>
    /// Provide entity actions for the corresponding business objects
    /// </summary>
    public class IPAMEntityIPNode : ProxyEntity<IIpamIpNodeProxy>
    {
        internal IPAMEntityIPNode( IpamClientProxy proxy ) : base( proxy ) { }

        /// <summary>
        /// Adds a new IPNode object to the database
        /// </summary>
        /// <param name="node">node to add</param>
        /// <returns>ipnode id (greater than or equal to zero), or a negative number if the add failed</returns>
        public int Add( IPNode node )
        {
            if ( node == null )
                throw new ArgumentNullException( "node must not be null" );
            if ( node.IpNodeId.HasValue )
                throw new InvalidOperationException( "node indicates that it already exists" );

            // A negative result means the add failed, so the node keeps no id and stays new.
            int newId = BizLayer.Add( node );

            if ( newId >= 0 )
            {
                // The id is stamped on the caller's object so that a later Update sees it as
                // existing rather than new.
                node.IpNodeId = newId;
                node.AcceptChanges();       // because the IP Node was not new when it was sent over the wire...
            }

            // The status cache is refreshed after the write, whether or not the add succeeded, so
            // that later Get calls do not return values from before the change.
            if ( Proxy.SwisProxy.AutoSyncStatus )
                Proxy.AppProxy.InternalStatus.EnsureCache( true );

            return newId;
        }

        /// <summary>
        /// Adds a range of IP addresses to the given subnet.
        /// </summary>
        /// <param name="group">the subnet to add the IP nodes to</param>
        /// <param name="range">the range of IP addresses to add</param>
        public void AddMany( GroupNode group, IPNodeRange range )
        {
            AddMany( group, range, false );
        }

        /// <summary>
        /// Adds a range of IP addresses to the given subnet.
        /// </summary>
        /// <param name="group">the subnet to add the IP nodes to</param>
        /// <param name="range">the range of IP addresses to add</param>
        /// <param name="DisableChangeLogging">whether change logging is disabled for this operation</param>
        public void AddMany( GroupNode group, IPNodeRange range, bool DisableChangeLogging )
        {
            if ( group == null )
                throw new ArgumentNullException( "group", "GroupNode must not be null" );
            if ( group.GroupId < 0 )
                throw new ArgumentOutOfRangeException( "group must already exist" );
            if ( group.GroupType != GroupNodeType.Subnet && group.GroupType != GroupNodeType.ReservedSubnet )
                throw new ArgumentOutOfRangeException( "ip addresses can only belong to subnets" );

            // The range start is turned into its ordinal within the subnet, and the request names
            // ordinals, not addresses.
            uint startOrd = 0;
            if ( !group.TryGetOrdByIPAddress( range.IPAddress, out startOrd ) )
                throw new ArgumentOutOfRangeException(
                    String.Format( "IP address range '{0} + {1}' is out of range, or invalid", range.IPAddress, range.Size ) );

            // This check is written as a subtraction so that the test itself cannot overflow. For
            // example, startOrd 4294967290 with Size 10 leaves a room of 5, which is less than 10,
            // so the call throws instead of wrapping startOrd + Size round to a small number.
            if ( uint.MaxValue - startOrd < range.Size )
                throw new ArgumentOutOfRangeException( String.Format(
                    "IP address range '{0} + {1}' is too large for subnet '{2}/{3}'",
                    range.IPAddress, range.Size, group.Address, group.CIDR ) );

            // The range is sent as text in the form "start->end", where end is start plus Size.
            // For example, ordinal 10 with Size 5 is sent as "10->15".
            BizLayer.AddMany( group.GroupId, String.Concat( startOrd.ToString(), "->", ( startOrd + range.Size ).ToString() ), DisableChangeLogging );

            if ( Proxy.SwisProxy.AutoSyncStatus )
                Proxy.AppProxy.InternalStatus.EnsureCache( true );
        }

        /// <summary>
        /// Applys any changes to an IPNode object that's already in the database
        /// </summary>
        /// <param name="node">node to update</param>
        /// <returns>true if the update succeeded, false otherwise</returns>
        public bool Update( IPNode node )
        {
            if ( node == null )
                throw new ArgumentNullException( "node must not be null" );
            // IsNew is checked rather than IpNodeId, so a node that was added but never given an
            // id still counts as new.
            if ( node.IsNew )
                throw new InvalidOperationException( "node must first be added before it can be modified" );

            bool fUpdateSuccess = BizLayer.Update( node );

            if ( fUpdateSuccess )
                node.AcceptChanges();       // because the IP Node was not new when it was sent over the wire...

            if ( Proxy.SwisProxy.AutoSyncStatus )
                Proxy.AppProxy.InternalStatus.EnsureCache( true );

            return fUpdateSuccess;
        }

        /// <summary>
        /// Deletes a union of objects from a range of ordinals within a subnet
        /// </summary>
        /// <param name="SubnetId">id of the subnet to delete the IP addresses from</param>
        /// <param name="ordinals">a mutable set of ordinals indicating which objects to delete</param>
        public void Delete( int SubnetId, IEnumerable<int> ordinals )
        {
            if ( SubnetId < 0 )
                throw new ArgumentOutOfRangeException( "SubnetId must not be less than zero" );
            if ( ordinals == null )
                throw new ArgumentNullException( "ordinals", "The list of IP addresses to delete is invalid" );

            // The sequence is copied once, so a lazy or changing enumerable is read only a single
            // time before the empty check and the send.
            List<int> listOrds = new List<int>( ordinals );

            // An empty set is a no-op: nothing is sent and the cache is not refreshed.
            if ( listOrds.Count < 1 )
                return;

            BizLayer.DeleteMany( SubnetId, listOrds.ToArray() );

            if ( Proxy.SwisProxy.AutoSyncStatus )
                Proxy.AppProxy.InternalStatus.EnsureCache( true );
        }

        /// <summary>
        /// Deletes a union of IP Addresses by their ids
        /// </summary>
        /// <param name="subnetId">id of the subnet to delete the IP addresses from</param>
        /// <param name="ids">mutable set of ids indicating which objects to delete</param>
        public void DeleteById( int subnetId, int[] ids )
        {
            if ( subnetId < 0 )
                throw new ArgumentOutOfRangeException( "subnetId", "SubnetId must not be less than zero" );
            if ( ids == null )
                throw new ArgumentNullException( "ids", "The list of IP IDs to delete is invalid" );

            // An empty id array returns early, which differs from UpdateManyStatusById, where an
            // empty array throws.
            if ( ids.Length < 1 )
                return;

            BizLayer.DeleteManyById( subnetId, ids );

            if ( Proxy.SwisProxy.AutoSyncStatus )
                Proxy.AppProxy.InternalStatus.EnsureCache( true );
        }

        /// <summary>
        /// Moves all orphaned/hijacked IP addresses into their appropriate subnets (assuming
        /// those subnets currently exist.)
        /// </summary>
        /// <returns>true, if any IP addresses were moved, false otherwise</returns>
        public bool MoveOrphans()
        {
            bool ret = BizLayer.MoveOrphans();

            if ( Proxy.SwisProxy.AutoSyncStatus )
                Proxy.AppProxy.InternalStatus.EnsureCache( true );

            return ret;
        }

        /// <summary>
        /// Cooks up the SELECT portion of the SWQL string
        /// </summary>
        /// <returns>A SELECT SWQL clause suitable for selecting objects</returns>
        private string GetSelectSWQL( int top, string identifierPrefix, List<AttrDefine> attrs, string TableKey, out int attrStart )
        {
            attrStart = 0;
            StringBuilder sb = new StringBuilder();
            if ( top > 0 )
                sb.Append( "SELECT TOP " + top.ToString() + " " );
            else
                sb.Append( "SELECT " );
            bool bFirst = true;

            // The columns are named one by one, in the order of EIM_ALLPROPERTIES. The readers
            // depend on this fixed order and index the custom fields after it.
            foreach ( string col in IPNode.EIM_ALLPROPERTIES )
            {
                if ( bFirst )
                {
                    bFirst = false;
                    sb.Append( identifierPrefix + "." );
                }
                else
                    sb.Append( "," + identifierPrefix + "." );
                sb.Append( col );
                ++attrStart;
            }

            if ( attrs != null )
            {
                foreach ( AttrDefine ad in attrs )
                {
                    // The same KeyInIdList filter must be applied when reading, otherwise the
                    // column offsets would shift.
                    if ( AttrDefine.KeyInIdList( ad.TableParticipants, TableKey ) )
                        sb.Append( "," + identifierPrefix + ".Custom." + ad.ColumnName );
                }
            }

            sb.Append( " FROM IPAM.IPNode " + identifierPrefix + " " );
            return sb.ToString();
        }

        /// <summary>
        /// Cooks up the SELECT portion of the SWQL string
        /// </summary>
        /// <returns>A SELECT SWQL clause suitable for selecting objects</returns>
        private string GetSelectSWQL( int top, string identifierPrefix )
        {
            int attrStart;
            return GetSelectSWQL( top, identifierPrefix, null, null, out attrStart );
        }

        /// <summary>
        /// Get an IPNode matching the given set of criteria
        /// </summary>
        /// <param name="SubnetId">The Id of the Scope the IPNode belongs to</param>
        /// <param name="IPOrdinal">The ordinal of the IPNode within the scope</param>
        /// <returns>An instance of IPNode or null if no such IPNode exists</returns>
        public IPNode Get( int SubnetId, int IPOrdinal, bool RetrieveCustomFields )
        {
            List<AttrDefine> attrs = null;

            if ( RetrieveCustomFields )
                attrs = Proxy.AppProxy.AttrDefine.GetAll();

            int attrStart;
            // The ids are formatted as integers, so only digits go into the query text.
            string SWQL = GetSelectSWQL( 1, "A", attrs, "ips", out attrStart ) + "WHERE A.SubnetId = " + SubnetId.ToString() + " AND A.IPOrdinal = " + IPOrdinal.ToString();

            using ( DataTable lcl = Proxy.SwisProxy.Query( SWQL ) )
            {
                if ( lcl == null )
                    return null;
                DataTableReader rdr = lcl.CreateDataReader();
                try
                {
                    if ( rdr.Read() )
                    {
                        IPNode ret = IPNode.FromDataReader( rdr );
                        if ( attrs != null )
                        {
                            // ix counts only the definitions that passed the filter, so that it
                            // stays in step with the columns that GetSelectSWQL emitted.
                            int ix = 0;
                            foreach ( AttrDefine ad in attrs )
                            {
                                if ( !AttrDefine.KeyInIdList( ad.TableParticipants, "ips" ) )
                                    continue;
                                int offset = ix + attrStart;
                                ix++;
                                if ( rdr.IsDBNull( offset ) ) continue;
                                object o = rdr.GetValue( offset );
                                if ( o == null ) continue;
                                string Fld = Convert.ToString( o, System.Globalization.CultureInfo.InvariantCulture );
                                ret.SetCustomField( ad.ColumnName, Fld );
                            }
                            // AcceptChanges is called so that the loaded custom fields do not mark
                            // the node as dirty.
                            ret.AcceptChanges();
                        }
                        return ret;
                    }
                }
                finally
                {
                    if ( rdr != null )
                        rdr.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Get an IPNode matching the given set of criteria
        /// </summary>
        /// <param name="SubnetId">The Id of the Scope the IPNode belongs to</param>
        /// <param name="IPOrdinal">The ordinal of the IPNode within the scope</param>
        /// <returns>An instance of IPNode or null if no such IPNode exists</returns>
        public IPNode Get( int SubnetId, int IPOrdinal )
        {
            return Get( SubnetId, IPOrdinal, false );
        }

        /// <summary>
        /// Gets ip node by id (simple version with custom attributes omitted)
        /// </summary>
        /// <param name="addressId"></param>
        public IPNode GetById( int addressId )
        {
            return GetById( addressId, false );
        }

        /// <summary>
        /// Gets ip node by id
        /// </summary>
        /// <param name="addressId"></param>
        /// <param name="retrieveCustomFields">whether to include custom attributes</param>
        public IPNode GetById( int addressId, bool retrieveCustomFields )
        {
            List<AttrDefine> attrs = null;
            if ( retrieveCustomFields )
            {
                attrs = Proxy.AppProxy.AttrDefine.GetAll();
            }
            int attrStart;
            StringBuilder sb = new StringBuilder();
            sb.Append( GetSelectSWQL( 1, "A", attrs, "ips", out attrStart ) );
            sb.AppendFormat( "WHERE A.{0} = {1}", "IpNodeId", addressId );
            IPNode ret = null;
            using ( DataTable dt = Proxy.SwisProxy.Query( sb.ToString() ) )
            {
                if ( dt == null )
                {
                    return null;
                }
                using ( DataTableReader rdr = dt.CreateDataReader() )
                {
                    if ( !rdr.Read() )
                    {
                        return null;
                    }
                    ret = IPNode.FromDataReader( rdr );
                    LoadIPNodeProps( ret, attrs, rdr, attrStart );
                }
            }
            return ret;
        }

        /// <summary>
        /// gets list of IPNode objects by array of ip ids
        /// </summary>
        public List<IPNode> GetByIds( int[] addressIds )
        {
            // An empty array returns an empty list, as the query would otherwise contain an empty
            // IN () list; a null array throws here before any query is sent.
            if ( addressIds.Length < 1 )
                return new List<IPNode>();

            string commaNumbers = string.Join( ",", addressIds.Select( a => a.ToString() ).ToArray() );

            int attrStart;
            StringBuilder sb = new StringBuilder();
            // Custom attributes are never fetched here, so the nodes carry only the fixed columns.
            sb.Append( GetSelectSWQL( -1, "A", null, "ips", out attrStart ) );
            sb.AppendFormat( " WHERE A.{0} IN ( {1} )", "IpNodeId", commaNumbers );

            List<IPNode> ret = new List<IPNode>();

            using ( DataTable dt = Proxy.SwisProxy.Query( sb.ToString() ) )
            {
                if ( dt != null )
                {
                    using ( DataTableReader rdr = dt.CreateDataReader() )
                    {
                        while ( rdr.Read() )
                        {
                            var node = IPNode.FromDataReader( rdr );
                            ret.Add( node );
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// loads ip node properties
        /// </summary>
        private void LoadIPNodeProps( IPNode ipNode, List<AttrDefine> props, DataTableReader dtr, int attrOffset )
        {
            // With no definitions the node is left untouched, and AcceptChanges is not called.
            if ( props == null )
                return;

            int ix = 0;
            foreach ( AttrDefine ad in props )
            {
                if ( !AttrDefine.KeyInIdList( ad.TableParticipants, "ips" ) )
                    continue;

                int offset = ix + attrOffset;
                ix++;

                // A null custom column leaves that field unset, and the index still moves on.
                if ( dtr.IsDBNull( offset ) )
                    continue;

                object o = dtr.GetValue( offset );
                if ( o == null )
                    continue;

                string fld = Convert.ToString( o, CultureInfo.InvariantCulture );
                ipNode.SetCustomField( ad.ColumnName, fld );
            }
            ipNode.AcceptChanges();
        }

        /// <summary>
        /// updates IP Node status for multiple addresses
        /// </summary>
        public bool UpdateManyStatus( int subnetId, IEnumerable<int> ordinals, IPNodeStatus set )
        {
            if ( subnetId < 0 )
                throw new ArgumentOutOfRangeException( "subnetId must not be less than zero" );
            if ( ordinals == null )
                throw new ArgumentNullException( "ordinals", "The list of IP addresses to update is invalid" );

            StringBuilder rangeIps = new StringBuilder();

            foreach ( int ord in ordinals )
            {
                if ( rangeIps.Length > 0 )
                    rangeIps.Append( "," );
                rangeIps.Append( ord.ToString() );
            }

            // When no ordinals are given, the method returns false without calling the service or
            // refreshing the cache.
            if ( rangeIps.Length == 0 )
                return false;

            bool ret = BizLayer.UpdateManyStatus( subnetId, rangeIps.ToString(), set );

            if ( Proxy.SwisProxy.AutoSyncStatus )
                Proxy.AppProxy.InternalStatus.EnsureCache( true );

            return ret;
        }

        /// <summary>
        ///  updates IP Node status for multiple ips by id
        /// </summary>
        public bool UpdateManyStatusById( int subnetId, int[] ids, IPNodeStatus setvalue )
        {
            if ( subnetId < 0 )
                throw new ArgumentOutOfRangeException( "subnetId", "SubnetId must not be less than zero" );
            if ( ids == null )
                throw new ArgumentNullException( "ids", "The list of IP IDs to update is invalid" );
            if ( ids.Length == 0 )
                throw new ArgumentOutOfRangeException( "ids", "The list of IP IDs is empty" );

            bool retVal = BizLayer.UpdateManyStatusById( subnetId, ids, setvalue );

            if ( Proxy.SwisProxy.AutoSyncStatus )
                Proxy.AppProxy.InternalStatus.EnsureCache( true );

            return retVal;
        }

        /// <summary>
        /// updates the given object for the range, and returns the number of rows affected
        /// NOTE: this ignores the IPAddress field of the passed object
        /// </summary>
        public long UpdateMany( int subnetId, IPNode changedTemplate, List<IpRange> ranges )
        {
            if ( subnetId < 0 )
                throw new ArgumentOutOfRangeException( "subnetId", "SubnetId must not be less than zero" );
            if ( changedTemplate == null )
                throw new ArgumentNullException( "changedTemplate" );
            if ( ranges == null )
                throw new ArgumentNullException( "range" );
            if ( ranges.Count == 0 )
                throw new ArgumentException( "ranges can not be empty" );
            // A template with no changes is rejected, because it has nothing to apply.
            if ( !changedTemplate.IsDirty )
                throw new ArgumentException( "Invalid parameter 'changedTemplate' - object is not dirty" );

            // Unlike the other writers, this method and UpdateManyById do not refresh the status
            // cache.
            long ret = BizLayer.UpdateMany( subnetId, changedTemplate, ranges );
            return ret;
        }

        /// <summary>
        /// updates selected rows with the values supplied by another object, and returns the number of rows affected
        /// </summary>
        /// <param name="subnetId">The subnet id.</param>
        /// <param name="changedTemplate">The changed template.</param>
        /// <param name="ids">The ids to update.</param>
        /// <returns> The number of rows affected.</returns>
        public long UpdateManyById( int subnetId, IPNode changedTemplate, int[] ids )
        {
            if ( subnetId < 0 )
                throw new ArgumentOutOfRangeException( "subnetId", "SubnetId must not be less than zero" );
            if ( changedTemplate == null )
                throw new ArgumentNullException( "changedTemplate" );
            if ( ids == null )
                throw new ArgumentNullException( "ids" );
            if ( ids.Length == 0 )
                throw new ArgumentException( "array of ids cannot be empty" );
            if ( !changedTemplate.IsDirty )
                throw new ArgumentException( "Invalid parameter 'changedTemplate' - object is not dirty" );
            long ret = BizLayer.UpdateManyById( subnetId, changedTemplate, ids );
            return ret;
        }
    }
}
