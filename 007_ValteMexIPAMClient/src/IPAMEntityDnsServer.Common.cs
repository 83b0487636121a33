/*
 * Client-side operations on DNS servers. Add, update, delete, scan and credential calls check
 * their arguments and forward to BizLayer, while lookups build SWQL text and read the DataTable
 * returned by Proxy.SwisProxy.Query. Add and Update keep the DnsServer object's GroupId and dirty
 * flag in step with the business layer's result. Get builds its SELECT through GetSelectSWQL and
 * reads custom-property columns back from the index that method reports; the list overload repeats
 * the single-id Get for each id. GetDnsServerDataByNodes streams each matching row to a
 * caller-supplied callback instead of returning a collection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.BusinessObjects.Credentials;

namespace ValteMex.IPAM.Client
{
	/// <summary>
	/// Provides IPAM specific operations related to DNS Servers.
	/// </summary>
	public class IPAMEntityDnsServer : ProxyEntity<ValteMex.IPAM.Contract.Service.IIpamDnsServerProxy>
	{
		/// <summary>
		/// Creates a new instance of IPAMEntityDnsServer with the specified IpamClientProxy as the parent.
		/// </summary>
        public IPAMEntityDnsServer(IpamClientProxy _proxy) : base(_proxy) { }

        /// <summary>
        /// Only new servers are accepted. A non-negative id from the business layer is written back
        /// as the server's GroupId and the object is marked clean, while a negative id is returned
        /// with the server left unchanged.
        /// </summary>
        public Int32 Add(DnsServer server)
        {
            if (server == null)
                throw new ArgumentNullException("DNS server must not be null");

            if (!server.IsNew)
                throw new InvalidOperationException("DNS server indicates that it already exists");

            int retId = BizLayer.Add(server);
            if (retId >= 0)
            {
                server.GroupId = retId;
                server.IsDirty = false;
            }

            return retId;
        }

        public Boolean Update(DnsServer server)
        {
            if (server == null)
                throw new ArgumentNullException("DNS server must not be null");
            if (server.IsNew)
                throw new InvalidOperationException("DNS server group must first be added before it can be modified");

            bool rv = BizLayer.Update(server);
            // Unlike the DHCP scope update, the dirty flag is cleared only when the business layer
            // reports success, so a false result leaves the server marked as changed.
            if (rv)
                server.IsDirty = false;

            return rv;
        }
        
        /// <summary>
        /// Helper method to build the Select string for DnsServer's database access.
        /// </summary>
        /// <param name="top">The 'top' number of row to return.</param>
        /// <param name="dnsServerPrefix">The prefix to be used by the database for the ValteMex.IPAM.IPAMEntityDnsServer table.</param>
        /// <param name="groupPrefix">The prefix to be used by the database for the ValteMex.IPAM.IPAMEntityGroup table.</param>
        /// <param name="customProperties">A list of custom properties available.</param>
        /// <param name="tableKey">The key associated with all the tables used by an entity of this type.</param>
        /// <param name="attrStart">Receives the column index at which the custom properties start.</param>
        /// <returns>System.String</returns>
        private string GetSelectSWQL(int top, string dnsServerPrefix, string groupPrefix, List<AttrDefine> customProperties, string tableKey, out int attrStart)
        {
            var swql = new StringBuilder();

            // A positive top adds TOP n; otherwise all matching rows are selected.
            if (top > 0)
                swql.Append("SELECT TOP " + top.ToString() + " ");
            else
                swql.Append("SELECT ");

            // Add DnsServer parameters
            List<string> values = new List<string>(DnsServer.GetEntityProperties());
            List<string> prefixedValuesGroup = values.ConvertAll(delegate(String input) { return string.Format("{0}.{1}", dnsServerPrefix, input); });

            // Add Group parameters
            List<string> valuesGroup = new List<string>(GroupNode.EIM_ALLPROPERTIES);
            List<string> prefixedValuesGroupNode = valuesGroup.ConvertAll(delegate(String input) { return string.Format("{0}.{1}", groupPrefix, input); });

            prefixedValuesGroup.AddRange(prefixedValuesGroupNode);
            swql.Append(string.Join(",", prefixedValuesGroup.ToArray()));

            // attrStart counts the server and group-node columns, and the first custom column sits
            // at this index. For example, 9 server properties and 8 group properties give index
            // 17.
            attrStart = prefixedValuesGroup.Count;

            if (customProperties != null)
            {
                foreach (AttrDefine attrDef in customProperties)
                {
                    // Custom columns are added only for attributes whose TableParticipants include
                    // tableKey, in list order; Get must filter with the same key to read them
                    // back.
                    if (AttrDefine.KeyInIdList(attrDef.TableParticipants, tableKey))
                        swql.Append("," + groupPrefix + ".Custom." + attrDef.ColumnName );
                }
            }

            // There is no server-name column or extra join here, so the custom columns are the
            // last in the select list.
            swql.AppendFormat(" FROM {0} {1} JOIN {2} {3} ON {1}.{4} = {3}.{5} ",
                "IPAM.DnsServer", dnsServerPrefix,
                "IPAM.GroupNode", groupPrefix,
                "GroupId", "GroupId"
                );

            return swql.ToString();
        }

        /// <summary>
        /// Finds an existing DnsServer and retieves its data from the SWIS service.
        /// </summary>
        /// <param name="serverGroupId">The Id of the Group the the server belongs to.</param>
        /// <returns>ValteMex.IPAM.BusinessObjects.DnsServer</returns>
        public DnsServer Get(System.Int32 serverGroupId)
        {
            return Get(serverGroupId, false);
        }
        
        public DnsServer Get(int serverGroupId, bool retrieveCustomProperties)
        {

            List<AttrDefine> customProperties = null;
            if (retrieveCustomProperties)
                customProperties = Proxy.AppProxy.AttrDefine.GetAll();

            int attrStart;
            string swql =
                GetSelectSWQL(1,
                              "A",
                              "B",
                              customProperties,
                              "groups",
                              out attrStart);
            // No leading space is added before WHERE because the FROM clause built by
            // GetSelectSWQL already ends with one.
            swql += "WHERE A.GroupId = " + serverGroupId.ToString(CultureInfo.InvariantCulture) + " ";

            using (DataTable table = Proxy.SwisProxy.Query(swql))
            {
                if (table == null) return null;

                DataTableReader reader = table.CreateDataReader();
                try
                {
                    if (reader.Read())
                    {
                        DnsServer server = DnsServer.FromDataReader(reader);

                        if (customProperties != null)
                        {
                            int idx = 0;

                            // idx advances only for attributes that pass the "groups" filter, and
                            // it advances before the null checks, so each attribute keeps the
                            // column position GetSelectSWQL gave it.
                            foreach (AttrDefine attrDef in customProperties)
                            {
                                if (!AttrDefine.KeyInIdList(attrDef.TableParticipants, "groups"))
                                    continue;

                                int readerIndex = idx + attrStart;
                                idx ++;

                                if ( reader.IsDBNull( readerIndex ) )
                                    continue;

                                object val2 = reader.GetValue(readerIndex);
                                if ( val2 == null)
                                    continue;

                                // Values of any column type are stored as invariant-culture
                                // strings.
                                string val = Convert.ToString(val2, CultureInfo.InvariantCulture);

                                server.SetCustomField(attrDef.ColumnName, val);
                            }
                            // The server is marked clean after its custom fields are filled, and
                            // only on this path.
                            server.IsDirty = false;
                        }

                        return server;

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

        /// <summary>
        /// Runs one query per id through Get(int), without custom properties. Ids with no matching
        /// server are dropped, results follow the input order, and a repeated id gives a repeated
        /// server.
        /// </summary>
        public List<DnsServer> Get(List<int> serverGroupIDs)
        {
            List<DnsServer> dnsServerList = null;
            dnsServerList = new List<DnsServer>();

            DnsServer dnsserver = null;

            if (serverGroupIDs == null) throw new ArgumentNullException("serverGroupIDs");
            // Null input throws; empty input returns an empty list without any query.
            if (serverGroupIDs.Count == 0) return new List<DnsServer>();

            foreach (var i in serverGroupIDs)
            {
                dnsserver = Get(i);
                if (dnsserver != null)
                {
                    dnsServerList.Add(dnsserver);
                }
            }
            return dnsServerList;
        }

        public Int32[] GetZones(int[] dnsServerGroupIds)
        {
            if (dnsServerGroupIds == null) throw new ArgumentNullException("dnsServerGroupIds");
            if (dnsServerGroupIds.Length == 0) return new Int32[] { };

            string[] ids = Array.ConvertAll<int, string>(dnsServerGroupIds, delegate(int i) { return i.ToString(CultureInfo.InvariantCulture); });
            string idsCommaList = string.Join(",", ids);

            // Selects the child groups of the given servers (ParentId in the list) that have
            // GroupType 2048. Null GroupIds are skipped, and the others must come back as 32-bit
            // integers for the cast to succeed.
            const string ZONE_QUERY = @"SELECT s.{0} FROM {1} s WHERE s.{2} IN ( {3} ) AND s.{4} = {5}";

            string query;
            query = string.Format(ZONE_QUERY, "GroupId", "IPAM.GroupNode",
                "ParentId", idsCommaList, "GroupType",
                2048);

            List<Int32> zoneIds = new List<Int32>();
            using (DataTable zoneIdTable = Proxy.SwisProxy.Query(query))
            {
                foreach (DataRow row in zoneIdTable.Rows)
                {
                    if (!(row["GroupId"] == DBNull.Value))
                    {
                        zoneIds.Add((Int32)row["GroupId"]);
                    }
                }
            }

            return zoneIds.ToArray();
        }

        /// <summary>
        /// Deletes a DnsServer.
        /// </summary>
        /// <param name="serverId">The Id of the DnsServer.</param>
        public Boolean Delete(int serverId)
        {
            // Ids of zero or below are rejected before reaching the business layer; the returned
            // flag comes from BizLayer.Delete.
            if (serverId <= 0) throw new ArgumentOutOfRangeException("DNS serverId must not be less than one");

            bool rv = BizLayer.Delete(serverId);           
            return rv;
        }
        
        public void Delete(IEnumerable<int> serverids)
        {
            if (serverids == null)
                throw new ArgumentNullException(
                    "serverids",
                    "The list of DNS Server IDs to delete is invalid");

            // The sequence is enumerated once into a list so it can be counted and passed on as an
            // array; an empty sequence makes no call.
            List<int> serverIdList = new List<int>(serverids);
            if (serverIdList.Count < 1) return;

            BizLayer.DeleteMany(serverIdList.ToArray());
        }

        public void Scan(Guid WebId, Int32 serverId)
        {
            // serverId must be at least 1; WebId is passed through without checks.
            if (serverId <= 0) throw new ArgumentOutOfRangeException("DNS serverId must not be less than one");

            BizLayer.Scan(WebId, serverId);
        }

        public void GetDnsServerDataByNodes(List<int> nodeIds, Action<KeyValuePair<int, int>, string, string, string> action)
        {
            // An empty list returns without querying or invoking the callback.
            if (nodeIds.Count == 0) return;

            // Reads group nodes with GroupType 32 whose related Server node id is in the list.
            // Each row returns the node id, group id, friendly name and the two icon fields.
            const string query =
                @"SELECT gn.Server.{0}, gn.{1}, gn.{2}, gn.{3}, gn.{4} FROM {5} AS gn WHERE {6} = 32 AND gn.Server.{0} IN ({7})";

            // Duplicate node ids are removed before joining; for example, {3, 3, 9} becomes "3,
            // 9".
            string idList = string.Join(", ",
                                       nodeIds.Distinct().Select(
                                           id => id.ToString()
                                               ).ToArray());

            string commandText = string.Format(query,
                                               "NodeId",
                                               "GroupId",
                                               "FriendlyName",
                                               "GroupIconPrefix",
                                               "StatusIconPostfix",
                                               "IPAM.GroupNode",
                                               "GroupType",
                                               idList);

            using (DataTable table = Proxy.SwisProxy.Query(commandText))
            {
                foreach (DataRow row in table.Rows)
                {
                    // Rows with no node id are skipped. The group id is parsed from its text form,
                    // and the three strings come from ToString, so a DBNull value becomes an empty
                    // string.
                    if (row["NodeId"] == DBNull.Value)
                        continue;

                    Int32 nodeId = Int32.Parse(row["NodeId"].ToString());
                    Int32 groupId = Int32.Parse(row["GroupId"].ToString());
                    string friendlyName = row["FriendlyName"].ToString();
                    string groupIconPrefix = row["GroupIconPrefix"].ToString();
                    string statusIconPostfix = row["StatusIconPostfix"].ToString();

                    // The callback gets one call per row, keyed by the (nodeId, groupId) pair.
                    // Rows are not grouped, so a node with several matching groups produces
                    // several calls.
                    action.Invoke(new KeyValuePair<int, int>(nodeId, groupId), friendlyName, groupIconPrefix, statusIconPostfix);
                }
            }
        }

        public List<DnsServer> GetAll()
        {
            return BizLayer.GetAll();
        }

        public void TestCredential(Guid taskId, int nodeId, DnsServerType dnsServerType, int credentialId, WindowsCredential windowsCredential)
        {
            BizLayer.TestCredentials(taskId, nodeId, dnsServerType, credentialId, windowsCredential);
        }

        public bool IsLastScanFinished(int groupId, DateTime? lastUpdate)
        {
            // Only negative group ids are rejected here, so zero is passed on, unlike Delete and
            // Scan, which require at least 1. lastUpdate may be null and is forwarded as is.
            if (groupId < 0) throw new ArgumentOutOfRangeException("groupId");
            return BizLayer.IsLastScanFinished( groupId, lastUpdate );
        }

        public string GetLastScanErrorMessage(int groupId, DateTime? lastUpdate)
        {
            if (groupId < 0) throw new ArgumentOutOfRangeException("groupId");
            // Same group id check as IsLastScanFinished; the message text comes from the business
            // layer.
            return BizLayer.GetLastScanErrorMessage(groupId, lastUpdate);
        }
    }
}
