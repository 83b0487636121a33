/*
 * Client-side operations on DHCP scopes. Some calls forward directly to BizLayer, while lookups
 * build SWQL text, run it through Proxy.SwisProxy.Query and read the returned DataTable. The id
 * lookups share one pattern: reject null, return an empty result for empty input, join the ids in
 * invariant culture into a comma list, and splice that list into an IN clause. Get builds its
 * SELECT through GetSelectSWQL, which also reports where the custom-property columns begin, and
 * then reads those columns back in the same order. Delete refreshes the application status cache
 * afterwards only when automatic status sync is on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using ValteMex.IPAM.BusinessObjects;

namespace ValteMex.IPAM.Client
{
	/// <summary>
	/// Provides IPAM specific operations related to DHCP Scopes.
	/// </summary>
	public class IPAMEntityDhcpScope : ProxyEntity<ValteMex.IPAM.Contract.Service.IIpamDhcpScopeProxy>
	{
        /// <summary>
        /// Entity name spliced into the FROM clause of the group-id and subnet lookups below;
        /// GetSelectSWQL names its tables literally instead.
        /// </summary>
        private string _entityName = "IPAM.DhcpScope";
		/// <summary>
		/// Creates a new instance of IPAMEntityDhcpScope with the specified IpamClientProxy as the parent.
		/// </summary>
        internal IPAMEntityDhcpScope(IpamClientProxy proxy) : base(proxy) { }

        #region All others
        /// <summary>
        /// Calls the Acknowledge method for all scopes, IP's and their history.
        /// </summary>
        public void AckAll()
        {
            BizLayer.AckAll();
        }

        public void Finalize(int scopeid, bool createIPs)
        {
            BizLayer.Finalize( scopeid, createIPs);
        }

        public void Delete(IList<int> scopeGroupIDs,
            IList<int> subnetGroupIDs)
        {
            // Both lists must be non-null, but only the scope list decides whether any work
            // happens. An empty scope list returns before the subnet list is used, even if the
            // subnet list holds ids.
            if (scopeGroupIDs == null)
                throw new ArgumentNullException(
                    "scopeGroupIDs",
                    "The list of Scope groupIDs to delete is invalid");
            if (subnetGroupIDs == null) throw new ArgumentNullException("subnetGroupIDs");

            if (scopeGroupIDs.Count < 1) return;

            // Copies both inputs into List<int>, the type DeleteMany takes, so any IList
            // implementation, an array for instance, can be passed in.
            List<int> scopeIdList = new List<int>(scopeGroupIDs);
            List<int> subnetIdList = new List<int>(subnetGroupIDs);

            BizLayer.DeleteMany(scopeIdList, subnetIdList);

            // After a delete, the cached status is rebuilt only when the SWIS proxy has automatic
            // status sync turned on; otherwise no refresh is requested here.
            if (Proxy.SwisProxy.AutoSyncStatus)
            {
                Proxy.AppProxy.InternalStatus.EnsureCache(true);
            }
        }

        public Int32[] GetNotFullyOwnedSubnets(Int32[] dhcpScopeGroupIds)
        {
            if (dhcpScopeGroupIds == null) throw new ArgumentNullException("dhcpScopeGroupIds");
            // Empty input returns an empty array without querying, so no IN clause with an empty
            // value list is ever built.
            if (dhcpScopeGroupIds.Length == 0) return new Int32[] { };

            // Ids are formatted with the invariant culture so the list holds only digits and
            // commas; for example, {5, 7} becomes "5,7".
            string[] ids = Array.ConvertAll<int, string>(dhcpScopeGroupIds, delegate(int i) { return i.ToString(CultureInfo.InvariantCulture); });
            String idsCommaList = string.Join(",", ids);

            // Selects the subnet of each listed scope that another scope, outside the listed
            // groups, shares. The left join matches only scopes whose GroupId is not in the list,
            // and the WHERE keeps the rows where such a match exists. Example: scopes 5, 7 and 9
            // all on subnet 40. Input {5,7} returns 40 twice, once per joined row pair, while
            // input {5,7,9} returns nothing.
            const string querySubnetIdWithManyScopeId = @"SELECT s.{0} FROM {1} s 
                  LEFT JOIN IPAM.DhcpScope AS s2
                  ON  s2.{0} = s.{0} AND  s2.{2} NOT IN( {3} )
                  WHERE s.{2} IN ( {3} ) AND s2.{0} IS NOT NULL";
                    
            string query;
            query = string.Format(querySubnetIdWithManyScopeId, "SubnetId", this._entityName ,
                "GroupId", idsCommaList);

            List<Int32> scopesWithOwnSubnet = new List<Int32>();
            using (DataTable scopesWithOwnSubnetQuery = Proxy.SwisProxy.Query(query))
            {
                foreach (DataRow row in scopesWithOwnSubnetQuery.Rows)
                {
                    // Null subnet ids are skipped; any other value is cast straight to Int32, so
                    // the column must come back as a 32-bit integer.
                    if (!(row["SubnetId"] == DBNull.Value))
                    {
                        scopesWithOwnSubnet.Add((Int32)row["SubnetId"]);
                    }
                }
            }

            return scopesWithOwnSubnet.ToArray();
        }

        public Int32[] GetSubnets(Int32[] dhcpScopeGroupIds)
        {
            if (dhcpScopeGroupIds == null) throw new ArgumentNullException("dhcpScopeGroupIds");
            if (dhcpScopeGroupIds.Length == 0) return new Int32[] { };

            string[] ids = Array.ConvertAll<int, string>(dhcpScopeGroupIds, delegate(int i) { return i.ToString(CultureInfo.InvariantCulture); });
            String idsCommaList = string.Join(",", ids);

            // Returns one SubnetId per scope row in the listed groups, so two scopes on the same
            // subnet give that subnet twice.
            const string querySubnets = @"SELECT s.{0} FROM {1} s 
                    WHERE s.{2} IN ( {3} )";

            string query;
            query = string.Format(querySubnets, "SubnetId", this._entityName, 
                "GroupId", idsCommaList);

            List<Int32> scopesWithOwnSubnet = new List<Int32>();
            using (DataTable scopesWithOwnSubnetQuery = Proxy.SwisProxy.Query(query))
            {
                foreach (DataRow row in scopesWithOwnSubnetQuery.Rows)
                {
                    if (!(row["SubnetId"] == DBNull.Value))
                    {
                        scopesWithOwnSubnet.Add((Int32)row["SubnetId"]);
                    }
                }
            }

            return scopesWithOwnSubnet.ToArray();
        }

        /// <summary>
        /// Reverse of GetSubnets: maps subnet ids to the GroupId of every scope on those subnets,
        /// with the same null and empty-input handling.
        /// </summary>
        public List<Int32> GetScopesBySubnet(Int32[] subnetIds)
        {
            if (subnetIds == null) throw new ArgumentNullException("subnetIds");
            if (subnetIds.Length == 0) return new List<Int32>();

            string[] ids = Array.ConvertAll<int, string>(subnetIds, delegate(int i) { return i.ToString(CultureInfo.InvariantCulture); });
            String idsCommaList = string.Join(",", ids);

            const string querySubnets = @"SELECT s.{0} FROM {1} s WHERE s.{2} IN ( {3} )";

            string query;
            query = string.Format(querySubnets, "GroupId", this._entityName, 
                "SubnetId", idsCommaList);

            List<Int32> scopeGroupIds = new List<Int32>();
            using (DataTable scopesBySubnet = Proxy.SwisProxy.Query(query))
            {
                // A null table yields null rather than an empty list, so callers get a different
                // result for a null query result than for subnets that have no scopes.
                if (scopesBySubnet == null) return null;

                DataTableReader reader = scopesBySubnet.CreateDataReader();
                try
                {
                    while (reader.Read())
                    {
                        // Column 0 is the only selected column, GroupId; null values are skipped.
                        if (!reader.IsDBNull(0))
                        {
                            int scopeGroupId = reader.GetInt32(0);
                            scopeGroupIds.Add(scopeGroupId);                            
                        }
                    }
                }
                finally
                {
                    if (reader != null)
                        reader.Dispose();
                }
            }

            return scopeGroupIds;
        }
        #endregion

        #region CommonOperations
        /// <summary>
        /// Helper method to build the Select string for DhcpScope's database access.
        /// </summary>
        /// <param name="top">The 'top' number of row to return.</param>
        /// <param name="dhcpScopePrefix">The prefix to be used by the database for the ValteMex.IPAM.IPAMEntityDhcpScope table.</param>
        /// <param name="groupPrefix">The prefix to be used by the database for the ValteMex.IPAM.IPAMEntityGroup table.</param>
        /// <param name="customProperties">A list of custom properties available.</param>
        /// <param name="tableKey">The key associated with all the tables used by an entity of this type.</param>
        /// <param name="attrStart">Receives the column index at which the custom properties start.</param>
        /// <returns>System.String.</returns>
        private string GetSelectSWQL(int top, string dhcpScopePrefix, string groupPrefix, List<AttrDefine> customProperties, string tableKey, out int attrStart)
        {
            var swql = new StringBuilder();

            // A positive top adds TOP n; zero or a negative value selects all matching rows.
            if (top > 0)
                swql.Append("SELECT TOP " + top.ToString() + " ");
            else
                swql.Append("SELECT ");

            // Add DhcpScope parameters
            List<string> values = new List<string>(DhcpScope.GetEntityProperties());
            // Column order matters here. Scope properties prefixed with the scope alias come
            // first, then group-node properties prefixed with the group alias, and Get reads the
            // custom properties by index after these.
            List<string> prefixedValuesGroup = values.ConvertAll(delegate(String input) { return string.Format("{0}.{1}", dhcpScopePrefix, input); });

            // Add Group parameters
            List<string> valuesGroup = new List<string>(GroupNode.EIM_ALLPROPERTIES);
            List<string> prefixedValuesGroupNode = valuesGroup.ConvertAll(delegate(String input) { return string.Format("{0}.{1}",groupPrefix, input); });

            prefixedValuesGroup.AddRange(prefixedValuesGroupNode);
            swql.Append(string.Join(",", prefixedValuesGroup.ToArray()));

            // attrStart is the index of the first custom-property column. Example: 12 scope
            // properties and 8 group properties give attrStart 20, so the first included custom
            // property is column 20.
            attrStart = prefixedValuesGroup.Count;

            if (customProperties != null)
            {
                foreach (AttrDefine attrDef in customProperties)
                {
                    // Only attributes whose TableParticipants contain tableKey get a column. Get
                    // applies the same filter with the same key so that its index count lines up
                    // with these columns.
                    if (AttrDefine.KeyInIdList(attrDef.TableParticipants, tableKey))
                        swql.Append("," + groupPrefix + ".Custom." + attrDef.ColumnName) ;
                }
            }

            // The server name comes after all custom columns, so it never shifts attrStart; Get
            // reads it by its alias.
            swql.Append(",dhcpServer.GroupNode.FriendlyName AS DhcpServerName ");

            swql.AppendFormat(" FROM {0} {1} JOIN {2} {3} ON {1}.{4} = {3}.{5} ",
                "IPAM.DhcpScope", dhcpScopePrefix,
                "IPAM.GroupNode", groupPrefix,
                "GroupId", "GroupId"
                );

            // The left join keeps scopes whose NodeId matches no DhcpServer row; for those scopes
            // DhcpServerName is DBNull.
            swql.AppendFormat(" LEFT JOIN {0} AS dhcpServer ON dhcpServer.{1} = {2}.{3} ", "IPAM.DhcpServer", "NodeId", dhcpScopePrefix, "NodeId");

            return swql.ToString();
        }

        /// <summary>
        /// Finds an existing DhcpScope and retieves its data from the SWIS service.
        /// </summary>
        /// <param name="scopeGroupId">The Id of the Group the the scope belongs to.</param>
        /// <returns>ValteMex.IPAM.BusinessObjects.DhcpScope</returns>
        public DhcpScope Get(System.Int32 scopeGroupId)
        {
            return Get(scopeGroupId, false);
        }
        
        public DhcpScope Get(int scopeGroupId, bool retrieveCustomProperties)
        {
            List<AttrDefine> customProperties = null;
            // Custom-property definitions are fetched only on request. When the list is null,
            // GetSelectSWQL adds no custom columns and the reading loop below is skipped.
            if (retrieveCustomProperties)
                customProperties = Proxy.AppProxy.AttrDefine.GetAll();
                
            int attrStart;
            string swql = GetSelectSWQL(1, 
                                        "A", 
                                        "B", 
                                        customProperties, 
                                        "groups",
                                        out attrStart);
            // The filter is appended after the FROM and JOIN clauses that GetSelectSWQL ends with,
            // and TOP 1 limits the result to a single row.
            swql += " WHERE A.GroupId = " + scopeGroupId.ToString(CultureInfo.InvariantCulture) + " ";

            using (DataTable table = Proxy.SwisProxy.Query(swql))
            {
                if (table == null) return null;

                DataTableReader reader = table.CreateDataReader();
                try
                {
                    // Only the first row is used; if there is none, the method falls through and
                    // returns null.
                    if (reader.Read())
                    {
                        DhcpScope scope = DhcpScope.FromDataReader(reader);
                        if (!(reader["DhcpServerName"] == DBNull.Value))
                        {
                            scope.DhcpServerName = (string)reader["DhcpServerName"];
                        }
                        
                        if (customProperties != null)
                        {
                            // idx counts only the attributes that pass the "groups" filter, and it
                            // is advanced before the null checks, so a null value does not shift
                            // the columns read for later attributes.
                            int idx = 0;

                            foreach (AttrDefine attrDef in customProperties)
                            {
                                if( !AttrDefine.KeyInIdList( attrDef.TableParticipants, "groups" ) )
                                    continue;

                                int readerIndex = idx + attrStart;
                                idx ++;

                                if ( reader.IsDBNull( readerIndex ) )
                                    continue;

                                object val2 = reader.GetValue(readerIndex);
                                if ( val2 == null)
                                    continue;

                                // Every custom value is stored as an invariant-culture string,
                                // whatever its column type.
                                string val = Convert.ToString(val2, CultureInfo.InvariantCulture);

                                scope.SetCustomField(attrDef.ColumnName, val);
                            }
                            // Clears the dirty flag after the custom fields are set so the loaded
                            // scope is reported as unmodified; this happens only when custom
                            // properties were read.
                            scope.IsDirty = false;
                        }

                        return scope;
                    }
                }
                finally
                {
                    if (reader != null)
                        reader.Dispose();
                }
            }
            return null;
        }
        #endregion

        #region New standalone methods
        public Boolean Update(DhcpScope scope)
        {
            if (scope == null)
                throw new ArgumentNullException("scope must not be null");

            // Only scopes that already exist can be updated; new ones are rejected before they
            // reach the business layer.
            if (scope.IsNew)
                throw new InvalidOperationException("group must first be added before it can be modified");

            bool rv = BizLayer.Update(scope);

            // The dirty flag is cleared whatever BizLayer.Update returns, so a false result still
            // leaves the scope marked clean.
            scope.IsDirty = false;

            return rv;
        }
        #endregion

        #region Scope-Data table

        public int InsertScopeData(DhcpScope scope, DhcpScopeData scopeData, bool emptySubnet)
        {
            if (scope == null)
                throw new ArgumentNullException("scope must not be null");

            if (scopeData == null)
                throw new ArgumentNullException("scopeData must not be null");

            // Both objects must be non-null; the emptySubnet flag is passed through unchanged, and
            // the returned int comes straight from the business layer.
            return BizLayer.InsertScopeData(scope, scopeData, emptySubnet);
        }

        public bool UpdateScopeData(DhcpScope scope, DhcpScopeData scopeData, bool emptySubnet)
        {
            if (scope == null)
                throw new ArgumentNullException("scope must not be null");

            if (scopeData == null)
                throw new ArgumentNullException("scopeData must not be null");

            return BizLayer.UpdateScopeData(scope, scopeData, emptySubnet);
        }

        #endregion
    }
}
