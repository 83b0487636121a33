using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Net;
using ValteMex.IPAM.Client.SwisProxy;
using ValteMex.IPAM.BusinessObjects;
using ValteMex.Logging;
using System.Globalization;


namespace ValteMex.IPAM.Client
{
    /// <summary>
    /// This class provides functionality to access data about IPAM DHCP servers
    /// </summary>
    public class IPAMEntityDhcpServer : ProxyEntity<ValteMex.IPAM.Contract.Service.IIpamDhcpServerProxy>
    {

        /// <summary>
        /// The constructor method.  A IPAM management object is passed to
        /// allow access to the SwisConnection and BizLayer objects.
        /// </summary>
        /// <param name="_proxy"></param>
        public IPAMEntityDhcpServer(IpamClientProxy _proxy)
            : base(_proxy)
        {
        }

        #region IIPAMDhcpServerGroup Members
        ///<summary>
        /// Add a DHCP server group to the database. The "IsNew" property of the server 
        /// passed must be set to "true".  If the add succeeds, the group ID of the
        /// server will be set and the "IsDirty" property will cleared.
        /// </summary>
        /// <param name="server"></param>
        /// <returns>The new group ID</returns>
        /// <exception cref="InvalidOperationException">
        ///   <para>The IsNew property of the server is false</para>
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        ///   <para>The server is null</para>
        /// </exception>
        /// <exception cref="System.ServiceModel.FaultException{ValteMex.IPAM.Contract.Exceptions.DatabaseException}">
        ///   <para>Database error</para>
        /// </exception>
        public int Add(DhcpServer server)
        {
            // Null is rejected before IsNew is read, so a missing server fails with
            // ArgumentNullException rather than a NullReferenceException.
            if (server == null) throw new ArgumentNullException("server must not be null");
            if (!server.IsNew) throw new InvalidOperationException("server indicates that it already exists");

            // A negative result is treated as a failed add: the server keeps its GroupId and stays
            // dirty, and the negative value is still returned to the caller.
            int result = BizLayer.Add(server);
            if (result >= 0)
            {
                // Only a non-negative id is written back, so after a successful add the object
                // refers to the stored group and a later Update sees it as existing.
                server.GroupId = result;
                server.IsDirty = false;
            }
            return result;
        }
        /// <summary>
        /// Updates the DHCP server group updates existing DHCP server record in the database with the new field values 
        /// </summary>
        /// <param name="server">DHCP server group data to update</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">
        ///   <para> The server is null</para>
        /// </exception>
        /// <exception cref="InvalidOperationException">
        ///   <para>The IsNew property of the server is true</para>
        /// </exception>
        /// <exception cref="System.ServiceModel.FaultException{ValteMex.IPAM.Contract.Exceptions.DatabaseException}">
        ///   <para>Database error</para>
        /// </exception>
        public bool Update(DhcpServer server)
        {
            if (server == null) throw new ArgumentNullException("server must not be null");
            // Update needs an existing record; a server that is still new has to go through Add
            // first.
            if (server.IsNew) throw new InvalidOperationException("group must first be added before it can be modified");

            bool result = BizLayer.Update(server);

            // IsDirty is cleared only when the business layer reports success, so a failed update
            // leaves the pending changes marked.
            if (result) server.IsDirty = false;

            return result;
        }

        /// <summary>
        /// Construct SQL to select fields from IPAM.GroupNode and IPAM.DhcpServer.
        /// </summary>
        /// <param name="top"></param>
        /// <param name="dhcpServerPrefix"></param>
        /// <param name="groupPrefix"></param>
        /// <param name="customProperties"></param>
        /// <param name="tableKey"></param>
        /// <param name="attrStart"></param>
        /// <returns></returns>
        private string GetSelectSWQL(int top, string dhcpServerPrefix, string groupPrefix
            , List<AttrDefine> customProperties, string tableKey, out int attrStart)
        {
            StringBuilder stringBuilder = new StringBuilder();

            // prepare the TOP statement
            if (top > 0) stringBuilder.Append("SELECT TOP " + top.ToString() + " ");
            else stringBuilder.Append("SELECT ");

            // prepare attribute names;
            // dhcp server attribute names
            List<string> attrNames1 = new List<string>(DhcpServer.GetEntityProperties());
            // Each entity column is qualified with its table alias, for example "A.GroupId",
            // because both joined tables have a GroupId column.
            List<string> attrNamesX1 = attrNames1.ConvertAll<string>(delegate(string input) { return string.Format("{0}.{1}", dhcpServerPrefix, input); });
            // group node attribute names
            List<string> attrNames2 = new List<string>(GroupNode.EIM_ALLPROPERTIES);
            List<string> attrNamesX2 = attrNames2.ConvertAll<string>(delegate(string input) { return string.Format("{0}.{1}", groupPrefix, input); });
            // Server columns come first and group node columns follow, and
            // DhcpServer.FromDataReader reads the row in that order.
            attrNamesX1.AddRange(attrNamesX2);

            stringBuilder.Append(string.Join(",", attrNamesX1.ToArray()));

            // attrStart is the ordinal of the first custom column. For example, with 10 server
            // columns and 15 group node columns, the first custom field is read at ordinal 25.
            attrStart = attrNamesX1.Count;

            // custom fields
            if (customProperties != null)
            {
                foreach (AttrDefine attr in customProperties)
                {
                    // Only attributes that take part in the given table key are selected. Get
                    // applies the same filter with the same key, so the ordinals stay in step.
                    if (AttrDefine.KeyInIdList(attr.TableParticipants, tableKey))
                        stringBuilder.Append("," + groupPrefix + ".Custom." + attr.ColumnName);
                }
            }

            // from clause
            stringBuilder.AppendFormat(" FROM {0} {1} JOIN {2} {3} ON {1}.{4} = {3}.{5} "
                , "IPAM.DhcpServer"
                , dhcpServerPrefix
                , "IPAM.GroupNode"
                , groupPrefix
                , "GroupId", "GroupId");

            return stringBuilder.ToString();
        }
        /// <summary>
        /// ValteMex.IPAM.BusinessObjects.DhcpServer initialized with parameter values, null if the record was not found
        /// </summary>
        /// <param name="serverGroupId">DHCP server group ID</param>
        /// <returns></returns>
        public DhcpServer Get(int serverGroupId)
        {
            return Get(serverGroupId, false);
        }

        /// <summary>
        /// ValteMex.IPAM.BusinessObjects.DhcpServer initialized with parameter values, null if the record was not found
        /// </summary>
        /// <param name="serverGroupId">DHCP server group ID</param>
        /// <param name="retrieveCustomProperties">
        /// true to retrieve custom properties
        /// </param>
        /// <returns></returns>
        public DhcpServer Get(int serverGroupId, bool retrieveCustomProperties)
        {
            List<AttrDefine> customProperties = null;
            if (retrieveCustomProperties)
                customProperties = Proxy.AppProxy.AttrDefine.GetAll();

            int attrStart; // num of prev attrs
            // TOP 1 is used because at most one row can match a GroupId, and only the first row is
            // read.
            string SWQL = GetSelectSWQL(1, "A", "B", customProperties, "groups", out attrStart);

            // The id is formatted with the invariant culture so the number is written the same way
            // under any current culture.
            SWQL += "WHERE A.GroupId = " + serverGroupId.ToString(CultureInfo.InvariantCulture) + " ";

            using (DataTable dataTable = Proxy.SwisProxy.Query(SWQL))
            {
                // A null table is treated as not found, the same as an empty result.
                if (dataTable == null) return null;

                using (DataTableReader dataReader = dataTable.CreateDataReader())
                {
                    if (dataReader.Read())
                    {
                        DhcpServer server = DhcpServer.FromDataReader(dataReader);
                        if (customProperties != null)
                        {
                            int ctr = 0;
                            foreach (AttrDefine attr in customProperties)
                            {
                                // This skip must mirror the filter in GetSelectSWQL. Counting a
                                // skipped attribute would shift every later ordinal onto the wrong
                                // column.
                                if (!AttrDefine.KeyInIdList(attr.TableParticipants, "groups")) continue;

                                // get value
                                int ord = ctr + attrStart; ctr++;

                                // Null database values leave the custom field unset rather than
                                // setting it to an empty string.
                                if (dataReader.IsDBNull(ord)) continue;
                                object value = dataReader.GetValue(ord);
                                if (value == null) continue;
                                // Values are stored as invariant-culture strings so numbers and
                                // dates do not depend on the client's locale.
                                string svalue = Convert.ToString(value, CultureInfo.InvariantCulture);

                                // add
                                server.SetCustomField(attr.ColumnName, svalue);
                            }
                            // SetCustomField may mark the server as changed, so the flag is reset
                            // because a freshly loaded object has no pending edits.
                            server.IsDirty = false;

                        }
                        return server;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns DHCP server group collection with parameter values; groups that were not found are skipped
        /// </summary>
        /// <param name="serverGroupIDs">List of DHCP server group identificators</param>
        /// <returns>DHCP server group collection object initialized with parameter values</returns>
        public List<DhcpServer> Get(List<int> serverGroupIDs)
        {
            if (serverGroupIDs == null)
                throw new ArgumentNullException("serverGroupIDs");

            if (serverGroupIDs.Count == 0)
                return new List<DhcpServer>();

            List<DhcpServer> result = new List<DhcpServer>();
            DhcpServer servergroup;

            // This runs one query per id. Ids that are not found are dropped, so the result can be
            // shorter than the input and duplicate ids give duplicate entries.
            foreach (int ScopeID in serverGroupIDs)
            {
                //prepare and run query
                servergroup = Get(ScopeID);

                //if something was found add it to return List
                if (servergroup != null)
                {
                    result.Add(servergroup);
                }
            }
            return result;
        }

        /// <summary>
        /// Deletes the specified DHCP server group
        /// </summary>
        /// <param name="serverId">DHCP server group to delete</param>
        public bool Delete(int serverId)
        {
            // Ids below one are rejected before any call to the business layer.
            if (serverId <= 0) throw new ArgumentOutOfRangeException("serverId must not be less than one");

            //Delete
            bool retValue = BizLayer.Delete(serverId);
            return retValue;
        }
        
        /// <summary>
        /// Deletes specified DHCP server groups
        /// </summary>
        /// <param name="serverids">List of DHCP server groups to delete</param>
       
        public void Delete(IEnumerable<int> serverids)
        {
            if (serverids == null)
                throw new ArgumentNullException("serverids", "The list of DHCP Server IDs to delete is invalid");
            List<int> validNodeIds = new List<int>(serverids);
            // An empty list returns without a call to the business layer.
            if (validNodeIds.Count < 1) return;

            BizLayer.DeleteMany(validNodeIds.ToArray());
        }

        /// <summary>
        /// Gets the dhcp server scopes. only in the incoming dhcp servers
        /// </summary>
        /// <param name="dhcpServerGroupIds">The DHCP server group ids.</param>
        /// <returns></returns>
        public int[] GetScopes(int[] dhcpServerGroupIds)
        {
            if (dhcpServerGroupIds == null)
            {
                throw new ArgumentNullException("dhcpServerGroupIds");
            }

            // An empty array returns early, because the query below would otherwise contain an
            // empty IN () list.
            if(dhcpServerGroupIds.Length == 0)
            {
                return new int[]{};
            }

            // Each id is formatted with the invariant culture so the IN list is valid under any
            // current culture.
            string[] groupIds = Array.ConvertAll(dhcpServerGroupIds, delegate(int i) { return i.ToString(CultureInfo.InvariantCulture); });
            string joinedGroupIds = string.Join(",", groupIds);

            string query = "SELECT s.{0} FROM {1} s WHERE s.{2} IN ( {3} ) AND s.{4} = {5}";
            // The query selects only child group nodes of the DhcpScope type whose parent is one
            // of the given server groups.
            query = string.Format(query, "GroupId", "IPAM.GroupNode", "ParentId", joinedGroupIds, "GroupType", (int)ValteMex.IPAM.BusinessObjects.GroupType.DhcpScope);

            List<int> result = new List<int>();
            using (DataTable dt = Proxy.SwisProxy.Query(query))
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Rows with a null GroupId are skipped before the cast to int.
                    if (dr["GroupId"] != System.DBNull.Value)
                    {
                        result.Add((int)dr["GroupId"]);
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Deletes specified DHCP server groups and its scopes. 
        /// </summary>
        /// <param name="serverGroupIDs">List of DHCP server groups to delete</param>
        /// <param name="subnetGroupIDs">List of subnet groups for deleted DHCP servers</param>
        public void Delete(IList<int> serverGroupIDs, IList<int> subnetGroupIDs)
        {
            if (serverGroupIDs == null)
                throw new ArgumentNullException("serverGroupIDs", "The list of Server groupIDs to delete is invalid");

            if (subnetGroupIDs == null)
                throw new ArgumentNullException("subnetGroupIDs");

            // When there are no server groups, nothing is deleted and the cache refresh is
            // skipped, even if subnet ids were given.
            if (serverGroupIDs.Count < 1)
                return;

            List<int> validGroupIds = new List<int>(serverGroupIDs);
            List<int> validSubnetIds = new List<int>(subnetGroupIDs);

            //Delete <- this remove cache
            BizLayer.DeleteIncludingSubnets(validGroupIds, validSubnetIds);

            // due to cross entity cache, we need to update other cache explicitly
            if (Proxy.SwisProxy.AutoSyncStatus)
                Proxy.AppProxy.InternalStatus.EnsureCache(true);
        }

        /// <summary>
        /// Tests credentials against DHCP server on specified node with specified server type
        /// </summary>
        /// <param name="NodeId">Target node</param>
        /// <param name="ServerType">ServerType targeted by credentials</param>
        /// <param name="CredId">Id of credentials to test</param>
        public void TestCredential(Guid WebId, int NodeId, DhcpServerType ServerType, int CredId)
        {
            // A credential id of zero is allowed; only negative ids are rejected.
            if (CredId < 0)
            {
                throw new ArgumentOutOfRangeException("Credential id must not be less than zero.");
            }

            if (ServerType == DhcpServerType.Unknown)
            {
                throw new ArgumentOutOfRangeException("DHCP ServerType must by known type.");
            }

            BizLayer.TestCredential(WebId, NodeId, ServerType, CredId);
        }

        /// <summary>
        /// Tests credentials against DHCP server on specified node
        /// </summary>
        /// <param name="NodeId">Target node</param>
        /// <param name="Credentials">Credentials to test</param>
        public void TestCredential(Guid WebId, int NodeId, ValteMex.IPAM.BusinessObjects.Credentials.ICredentials Credentials)
        {
            // Credentials is dereferenced without a null check, so a null argument throws
            // NullReferenceException, not ArgumentNullException.
            if (Credentials.UserName == null)
                throw new ArgumentNullException("UserName");

            BizLayer.TestCredential(WebId, NodeId, Credentials);
        }

        /// <summary>
        /// Perform scan for DHCP Server
        /// </summary>
        /// <param name="serverId"></param>
        public void Scan(Guid WebId, int serverId)
        {
            if (serverId <= 0) throw new ArgumentOutOfRangeException("serverId must not be less than one");

            BizLayer.Scan(WebId, serverId);
        }

        /// <summary>
        /// Identifies credentials that are in use by DHCP servers
        /// </summary>
        /// <param name="credIds">List of credentials ids to check</param>
        /// <returns>List of in use credentials</returns>
        public int[] InUseCredentials(int[] credIds)
        {
            if (credIds == null)
                throw new ArgumentNullException("credIds");

            // An empty input returns an empty array without a call to the business layer.
            if (credIds.Length == 0) return new int[0];

            return BizLayer.InUseCredentials(credIds);
        }

        /// <summary>
        /// Gets IDs of Dhcp Servers assigned to specified ipnode ids (might be nodeids)
        /// </summary>
        /// <param name="ipNodeIds">ipnodeids to get assigned dhcp servers of</param>
        /// <returns>Dhcp Server group ids</returns>
        public List<int> GetDhcpServersByIpNodes(int[] ipNodeIds)
        {
            if (ipNodeIds == null)
                throw new ArgumentNullException("ipNodeIds");
            if (ipNodeIds.Length == 0) return new List<int>();

            return BizLayer.GetDhcpServersByIpNodes(ipNodeIds);
        }

        /// <summary>
        /// For each matching DHCP server group, the action receives (node id, group id), the
        /// friendly name, the icon prefix and the status postfix. It is invoked once per returned
        /// row.
        /// </summary>
        public void GetDhcpServerDataByNodes(List<int> nodeIds, Action<KeyValuePair<int, int>, string, string, string> action)
        {
            // An empty list returns early, because the query would otherwise contain an empty IN
            // () list. A null list throws when Count is read.
            if (nodeIds.Count == 0) return;

            // Duplicate node ids are removed before they are joined into the IN list.
            string ids = string.Join(", ", nodeIds.Distinct().Select(id => id.ToString()).ToArray());
            // The GroupType filter is fixed to 32 in the query text.
            string query = "SELECT gn.Server.{0}, gn.{1}, gn.{2}, gn.{3}, gn.{4} FROM {5} AS gn WHERE {6} = 32 AND gn.Server.{0} IN ({7})";
            query = string.Format(query, "NodeId", "GroupId", "FriendlyName", "GroupIconPrefix", "StatusIconPostfix", "IPAM.GroupNode", "GroupType", ids);

            using (DataTable dataTable = Proxy.SwisProxy.Query(query))
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    // Rows with a null NodeId are skipped. The other columns are parsed without a
                    // null check.
                    if (row["NodeId"] != System.DBNull.Value)
                    {
                        int nodeId = int.Parse(row["NodeId"].ToString());
                        int groupId = int.Parse(row["GroupId"].ToString());
                        string server = row["FriendlyName"].ToString();
                        string icon = row["GroupIconPrefix"].ToString();
                        string status = row["StatusIconPostfix"].ToString();

                        action.Invoke(new KeyValuePair<int, int>(nodeId, groupId), server, icon, status);
                    }
                }
            }
        }

        /// <summary>
        /// Creates dhcp scope
        /// </summary>
        /// <param name="webId">WebId</param>
        /// <param name="serverId">dhcp server group id</param>
        /// <param name="scopeData">scope data</param>
        public void CreateScope(Guid webId, int serverId, DhcpScopeData scopeData)
        {
            BizLayer.CreateScope(webId, serverId, scopeData);
        }

        /// <summary>
        /// Updates dhcp scope
        /// </summary>
        /// <param name="webId">WebId</param>
        /// <param name="serverId">dhcp server group id</param>
        /// <param name="scopeData">scope data</param>
        public void UpdateScope(Guid webId, int serverId, DhcpScopeData scopeData)
        {
            BizLayer.UpdateScope(webId, serverId, scopeData);
        }

        /// <summary>
        /// Deletes dhcp scope
        /// </summary>
        /// <param name="webId">web id</param>
        /// <param name="serverId">dhcp server group id</param>
        /// <param name="scopeData">scope data</param>
        public void DeleteScope(Guid webId, int serverId, List<DhcpScopeData> scopeData)
        {
            BizLayer.DeleteScope(webId, serverId, scopeData);
        }

        /// <summary>
        /// Creates dhcp exclusion
        /// </summary>
        /// <param name="webId">WebId</param>
        /// <param name="serverId">dhcp server group id</param>
        /// <param name="scopeIpAddress">scope ip address in which exclusion is created</param>
        /// <param name="exclusionRange">exclusion range</param>
        public void CreateExclusion(Guid webId, int serverId, IPAddress scopeIpAddress, IpRange exclusionRange)
        {
            BizLayer.CreateExclusion(webId, serverId, scopeIpAddress, exclusionRange);
        }

        /// <summary>
        /// Removes dhcp exclusion
        /// </summary>
        /// <param name="webId">WebId</param>
        /// <param name="serverId">dhcp server group id</param>
        /// <param name="scopeIpAddress">scope ip address in which exclusion is removed</param>
        /// <param name="exclusionRange">exclusion range</param>
        public void DeleteExclusion(Guid webId, int serverId, IPAddress scopeIpAddress, IpRange exclusionRange)
        {
            BizLayer.DeleteExclusion(webId, serverId, scopeIpAddress, exclusionRange);
        }

        /// <summary>
        /// Adds dhcp reservations
        /// </summary>
        /// <param name="webId">WebId</param>
        /// <param name="dhcpServerId">dhcp server group id</param>
        /// <param name="items">list of reservation data</param>
        /// <param name="type">reservation type</param>
        public void CreateReservation(Guid webId, int dhcpServerId, List<ReservationData> items, DhcpReservationType type)
        {
            // Server id zero is accepted here, while Delete and Scan require at least one.
            if(dhcpServerId < 0)
                throw new ArgumentOutOfRangeException("dhcpServerId", "must not be less than zero");

            // An empty list is rejected rather than ignored, unlike the bulk delete methods.
            if(items == null || items.Count == 0)
                throw new ArgumentException("ip address count must not be equal to zero", "items");

            if(type == DhcpReservationType.Unknown)
                throw new ArgumentException("type must not be unknown");

            // Every item is checked before any call is made, so one bad entry means none of the
            // items are sent.
            foreach(ReservationData data in items)
            {
                if(data.ReservationAddress == null)
                    throw new ArgumentException("Reservation address is empty", "items");

                if(string.IsNullOrEmpty(data.ReservationMacAddress))
                    throw new ArgumentException("Mac address is empty", "items");

                if(!data.IpNodeId.HasValue)
                    throw new ArgumentException("IpNodeId must be set", "items");

                if(data.IpNodeId.Value < 0)
                    throw new ArgumentException("IpNodeId must not be less then zero", "items");
            }

            BizLayer.CreateReservation(webId, dhcpServerId, items, type);
        }

        /// <summary>
        /// Removes dhcp reservations
        /// </summary>
        /// <param name="webId">WebId</param>
        /// <param name="dhcpServerId">dhcp server group id</param>
        /// <param name="items">list of reservation data</param>
        /// <param name="type">reservation type</param>
        public void RemoveReservation(Guid webId, int dhcpServerId, List<ReservationData> items, DhcpReservationType type)
        {
            if(dhcpServerId < 0)
                throw new ArgumentOutOfRangeException("dhcpServerId", "must not be less than zero");

            if(items == null || items.Count == 0)
                throw new ArgumentException("ip address count must not be equal to zero", "items");

            // Removal does not require a MAC address, unlike creation.
            foreach(ReservationData data in items)
            {
                if(data.ReservationAddress == null)
                    throw new ArgumentException("Reservation address is empty", "items");

                if(!data.IpNodeId.HasValue)
                    throw new ArgumentException("IpNodeId must be set", "items");

                if(data.IpNodeId.Value < 0)
                    throw new ArgumentException("IpNodeId must not be less then zero", "items");
            }

            BizLayer.RemoveReservation(webId, dhcpServerId, items, type);
        }

        /// <summary>
        /// Sets Dhcp Options
        /// </summary>
        /// <param name="webId">webId</param>
        /// <param name="serverId">dhcp server group id</param>
        /// <param name="scopeIpAddress">ip address of scope</param>
        /// <param name="optionData">data option value</param>
        public void SetDhcpOptions(Guid webId, int serverId, IPAddress scopeIpAddress, DhcpOptionsValueBase optionData)
        {
            if(serverId < 0)
                throw new ArgumentOutOfRangeException("serverId", "must not be less than zero");

            // A missing scope address or missing option data throws ArgumentOutOfRangeException,
            // not ArgumentNullException.
            if(scopeIpAddress == null)
                throw new ArgumentOutOfRangeException("scopeIpAddress", "must be set");

            if(optionData == null)
                throw new ArgumentOutOfRangeException("optionData", "must be set");

            BizLayer.SetDhcpOptions(webId, serverId, scopeIpAddress, optionData);
        }

        /// <summary>
        /// Clears Dhcp Options
        /// </summary>
        /// <param name="webId">webId</param>
        /// <param name="serverId">dhcp server group id</param>
        /// <param name="scopeIpAddress">ip address of scope</param>
        /// <param name="optionData">data option value</param>
        public void ClearDhcpOptions(Guid webId, int serverId, IPAddress scopeIpAddress, DhcpOptionsValueBase optionData)
        {
            if(serverId < 0)
                throw new ArgumentOutOfRangeException("serverId", "must not be less than zero");

            if(scopeIpAddress == null)
                throw new ArgumentOutOfRangeException("scopeIpAddress", "must be set");

            if(optionData == null)
                throw new ArgumentOutOfRangeException("optionData", "must be set");

            BizLayer.ClearDhcpOptions(webId, serverId, scopeIpAddress, optionData);
        }

        #endregion
    }
}
