using System;
using System.Data;
using System.Globalization;
using System.Collections.Generic;
using System.Text;

using ValteMex.IPAM.BusinessObjects;
using System.Linq;

namespace ValteMex.IPAM.Client
{
    /// <summary>
    /// IPAM entity - group
    /// </summary>
    public class IPAMEntityGroupNode : ProxyEntity<ValteMex.IPAM.Contract.Service.IIpamGroupNodeProxy>
    {
        internal IPAMEntityGroupNode(IpamClientProxy proxy)
            : base(proxy) { }

        /// <summary>
        /// Add a group entry to the database.
        /// 
        /// Sets GroupNode.GroupId if add is successful, and resets IsDirty on success
        /// </summary>
        /// <param name="group">
        /// The GroupNode to add, it may not be null
        /// </param>
        /// <returns>
        /// On success returns the GroupID of the new GroupNode
        /// </returns>
        /// <exception cref="ArgumentNullException">if <paramref name="group"/> is null</exception>
        /// <exception cref="InvalidOperationException">if <paramref name="group"/> has already been added</exception>
        public int Add(GroupNode group)
        {
            // The short form always passes CreateEmpty as true.
            return Add(group, true);
        }

        /// <summary>
        /// Add a Group/Supernet/Subnet entry to the database.
        /// 
        /// Sets GroupNode.GroupId if add is successful, and resets IsDirty on success
        /// </summary>
        /// <param name="group">
        /// The GroupNode to add, it may not be null
        /// </param>
        /// <param name="CreateEmpty">
        /// Create subnet with empty list if true
        /// </param>
        /// <returns>
        /// On success returns the GroupID of the new Group/Supernet/Subnet
        /// </returns>
        /// <exception cref="ArgumentNullException">if <paramref name="group"/> is null</exception>
        /// <exception cref="InvalidOperationException">if <paramref name="group"/> has already been added</exception>
        public int Add(GroupNode group, bool CreateEmpty)
        {
            if (group == null)
                throw new ArgumentNullException("group must not be null");
            if (!group.IsNew)
                throw new InvalidOperationException("group indicates that it already exists");

            int result = BizLayer.Add(group, CreateEmpty);
            if (result >= 0)
            {
                group.GroupId = result;
                group.IsDirty = false;

                // With AutoSyncStatus on, the status cache is refreshed after a successful add so
                // it reflects the new group.
                if (Proxy.SwisProxy.AutoSyncStatus)
                    Proxy.AppProxy.InternalStatus.EnsureCache(true);
            }

            return result;
        }


        /// <summary>
        /// Update a group entry in the database.
        /// 
        /// Resets GroupNode.IsDirty on success
        /// </summary>
        /// <param name="group">
        /// The GroupNode to update
        /// </param>
        /// <returns>
        /// True on success, false on failure
        /// </returns>
        /// <exception cref="ArgumentNullException">if <paramref name="group"/> is null</exception>
        /// <exception cref="InvalidOperationException">if <paramref name="group"/> hasn't been added</exception>
        public bool Update(GroupNode group)
        {
            if (group == null)
                throw new ArgumentNullException("group must not be null");
            if (group.IsNew)
                throw new InvalidOperationException("group must first be added before it can be modified");

            bool result = BizLayer.Update(group);

            if (result)
                group.IsDirty = false;

            return result;
        }

        /// <summary>
        /// Delete the specified group from the database. Note: this deletes the whole group including all its elements.
        /// </summary>
        /// <param name="GroupId">
        /// The GroupId that identifies a group
        /// </param>
        public bool Delete(int GroupId)
        {
            // Ids below one are rejected; zero is not a deletable group.
            if (GroupId <= 0)
                throw new ArgumentOutOfRangeException("GroupId must not be less than one");

            var result = BizLayer.Delete(GroupId);

            // The cache is refreshed whatever the delete result, so a partial delete on the server
            // is still picked up.
            if (Proxy.SwisProxy.AutoSyncStatus)
                Proxy.AppProxy.InternalStatus.EnsureCache(true);

            return result;
        }
        /// <summary>
        /// Delete the specified group from the database in smaller blocks of nodes.
        /// Note: this deletes the whole group including all its elements.
        /// </summary>
        /// <param name="groupId">
        /// The groupId that identifies a group
        /// </param>
        /// <param name="blockSize">
        /// The number of elements to delete in a single transaction.
        /// </param>
        /// <returns>
        /// Number of deleted items.
        /// </returns>
        public int DeleteBatchNodes(int groupId, int blockSize)
        {
            if (groupId <= 0)
            {
                throw new ArgumentOutOfRangeException("GroupId must not be less than one");
            }
            // A block size of at least one is required so that each batch makes progress.
            if (blockSize <= 0)
            {
                throw new ArgumentOutOfRangeException("BlockSize must not be less than one");
            }

            var result = BizLayer.DeleteBatchNodes(groupId, blockSize);

            // The refresh runs once, after all batches have completed, not once per batch.
            if (Proxy.SwisProxy.AutoSyncStatus)
            {
                Proxy.AppProxy.InternalStatus.EnsureCache(true);
            }

            return result;
        }

        /// <summary>
        /// Delete all specified groups from the database. Note: this deletes the whole groups including all their elements.
        /// </summary>
        /// <param name="groupids">
        /// An array of GroupId's that identify groups
        /// </param>
        public void Delete(IEnumerable<int> groupids)
        {
            if (groupids == null)
                throw new ArgumentNullException("groupids", "The list of Groups / Supernets / Subnet IDs to delete is invalid");

            var ids = new List<int>(groupids);

            if (ids.Count < 1) // Done?
                return;

            BizLayer.DeleteMany(ids.ToArray());

            // An empty list returns earlier, so the cache is refreshed only when a delete request
            // was actually sent.
            if (Proxy.SwisProxy.AutoSyncStatus)
                Proxy.AppProxy.InternalStatus.EnsureCache(true);
        }

        /// <summary>
        /// Move an object from one group to another
        /// </summary>
        /// <param name="GroupId">The object to move</param>
        /// <param name="ParentId">The parent to move it to</param>
        /// <returns>True on success</returns>
        public bool Move(int GroupId, int ParentId)
        {
            if (GroupId <= 0)
                throw new ArgumentOutOfRangeException("GroupId must not be less than one");

            // ParentId may be zero, while the moved GroupId must be at least one.
            if (ParentId < 0)
                throw new ArgumentOutOfRangeException("ParentId must not be less than zero");

            return BizLayer.Move(GroupId, ParentId);
        }

        /// <summary>
        /// Perform IPAM scan to detect any changes in subnets
        /// </summary>
        /// <param name="subnetids">The subnets to scan</param>
        public void Scan(IEnumerable<int> subnetids)
        {
            if (subnetids == null)
                throw new ArgumentNullException("subnetids", "The list of Subnets to delete is invalid");

            // The input is copied so the sequence is enumerated only once before the empty check
            // and the call.
            var ids = new List<int>(subnetids);

            if (ids.Count < 1) // Done?
                return;

            BizLayer.Scan(ids.ToArray());
        }

        /// <summary>
        /// Builds a SELECT over every GroupNode property with the given alias, then the custom
        /// properties that apply to TableKey. attrStart returns the count of base columns, which is
        /// the ordinal of the first custom column. A null or empty entity defaults to
        /// IPAM.GroupNode.
        /// </summary>
        private string GetSelectSWQL(int top, string identifierPrefix, List<AttrDefine> attrs, string TableKey, string entity, out int attrStart)
        {
            attrStart = 0;

            if (string.IsNullOrEmpty(entity))
                entity = "IPAM.GroupNode";

            StringBuilder sb = new StringBuilder();
            // To return group node records set and their custom properties
            if (top > 0)
                sb.Append("SELECT TOP " + top.ToString() + " ");
            else
                sb.Append("SELECT ");

            // Append all the fields to the select clause
            bool first = true;
            foreach (var s in GroupNode.EIM_ALLPROPERTIES)
            {
                if (first)
                {
                    first = false;
                    sb.Append(identifierPrefix + ".");
                }
                else
                    sb.Append("," + identifierPrefix + ".");
                sb.Append(s);
                // attrStart is counted rather than taken from the array length, so it always
                // equals the number of columns actually written.
                ++attrStart;
            }

            if (attrs != null)
            {
                foreach (AttrDefine attr in attrs)
                    if (AttrDefine.KeyInIdList(attr.TableParticipants, TableKey))
                        sb.Append("," + identifierPrefix + ".Custom." + attr.ColumnName);
            }

            // The trailing space lets callers append a WHERE or JOIN clause directly.
            sb.Append(" FROM " + entity + " " + identifierPrefix + " ");

            return sb.ToString();
        }

        private string GetSelectSWQL(int top, string identifierPrefix, string entity)
        {
            int attrStart;
            return GetSelectSWQL(top, identifierPrefix, null, null, entity, out attrStart);
        }

        /// <summary>
        /// Get a list of groups from database that match the requested where clause
        /// </summary>
        /// <param name="top">
        /// Top result count
        /// </param>
        /// <param name="WhereClause">
        /// The where clause for the query
        /// </param>
        /// <param name="identifierPrefix">
        /// The prefix for table matching
        /// </param>
        /// <returns>
        /// A list of matching groups
        /// </returns>
        public List<GroupNode> Get(int top, string WhereClause, string identifierPrefix)
        {
            // The prefix is used as the table alias in both SELECT and WHERE, so it must not be
            // empty.
            if (string.IsNullOrEmpty(identifierPrefix))
                throw new ArgumentException("identifierPrefix must not be blank or empty");

            // The Distance = '0' filter limits results to rows whose Distance is zero. WhereClause
            // is inserted into the query verbatim and is combined with that filter using AND.
            string sql = string.Format("{0} WHERE ({1}.{2} = '0') AND ({3})",
                GetSelectSWQL(top, identifierPrefix, null),
                identifierPrefix, GroupNode.FD_Distance,
                WhereClause);

            List<GroupNode> retVal = new List<GroupNode>();

            using (DataTable dt = Proxy.SwisProxy.Query(sql))
            {
                if (dt == null)
                    return retVal;

                using (DataTableReader set = dt.CreateDataReader())
                {
                    while (set.Read())
                    {
                        retVal.Add(GroupNode.FromDataReader(set));
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Get a list of groups from database that match the requested where clause
        /// </summary>
        /// <param name="WhereClause">
        /// The where clause for the query
        /// </param>
        /// <param name="identifierPrefix">
        /// The prefix for table matching
        /// </param>
        /// <returns>
        /// A list of matching groups
        /// </returns>
        public List<GroupNode> Get(string WhereClause, string identifierPrefix)
        {
            // A top of zero means no TOP clause, so every matching row is returned.
            return Get(0, WhereClause, identifierPrefix);
        }

        /// <summary>
        /// Get a group from database by GroupId
        /// </summary>
        /// <param name="GroupId">
        /// The requested GroupId
        /// </param>
        /// <param name="RetrieveCustomFields">
        /// True if custom fields are to be queried from server
        /// False otherwise
        /// </param>
        /// <returns>
        /// The group requested
        /// </returns>
        public GroupNode Get(int GroupId, bool RetrieveCustomFields)
        {
            List<AttrDefine> attrs = null;
            if (RetrieveCustomFields)
                attrs = Proxy.AppProxy.AttrDefine.GetAll();

            int attrStart;
            // The custom-field reading below depends on the "groups" key matching the one passed
            // here.
            string sql = string.Format("{0} WHERE (A.{1} = '0') AND A.{2} = {3}",
                GetSelectSWQL(1, "A", attrs, "groups", null, out attrStart),
                GroupNode.FD_Distance, GroupNode.FD_GroupId, GroupId);

            using (DataTable dt = Proxy.SwisProxy.Query(sql))
            {
                if (dt != null)
                {
                    using (DataTableReader set = dt.CreateDataReader())
                    {
                        if (set.Read())
                        {
                            // We have a match, so lets conjure up a group node and be done with it
                            GroupNode c = GroupNode.FromDataReader(set);

                            // Also fill out custom properties if needed
                            if (attrs != null)
                            {
                                int index = 0;
                                foreach (AttrDefine attrDef in attrs)
                                {
                                    if (!AttrDefine.KeyInIdList(attrDef.TableParticipants, "groups"))
                                        continue;

                                    // index is counted only for participating attributes and is
                                    // advanced before the null check, so every selected custom
                                    // column keeps its own ordinal.
                                    int ordinal = index + attrStart;
                                    ++index;

                                    object val;

                                    if (set.IsDBNull(ordinal))
                                        continue;

                                    val = set.GetValue(ordinal);
                                    if (val == null)
                                        continue;

                                    var str = Convert.ToString(val, CultureInfo.InvariantCulture);
                                    c.SetCustomField(attrDef.ColumnName, str);
                                }
                                // Setting custom fields would otherwise mark a freshly loaded node
                                // as changed.
                                c.IsDirty = false;
                            }
                            return c;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Get a group from database by GroupId
        /// </summary>
        /// <param name="GroupId">
        /// The requested GroupId
        /// </param>
        /// <returns>
        /// A matching GroupId
        /// </returns>
        public GroupNode Get(int GroupId)
        {
            return Get(GroupId, false);
        }

        /// <summary>
        /// Get children of a group
        /// </summary>
        /// <param name="GroupId">
        /// The GroupId of the parent whose children are to be studied
        /// </param>
        /// <returns>
        /// A list of children id
        /// </returns>
        public int[] Children(int GroupId)
        {
            if (GroupId < 0)
                throw new ArgumentOutOfRangeException("GroupId must not be less than zero");

            return BizLayer.Children(GroupId);
        }

        /// <summary>
        /// Get antecedent of a group
        /// </summary>
        /// <param name="GroupId">
        /// The GroupId of the parent whose antecedent are to be studied
        /// </param>
        /// <returns>
        /// A list of antecedent id
        /// </returns>
        public int[] Parents(int GroupId)
        {
            if (GroupId < 0)
                throw new ArgumentOutOfRangeException("GroupId must not be less than zero");

            // Zero is answered locally as { 0 } without a service call.
            if (GroupId == 0)
            {
                return new int[1] { 0 };
            }
            else
                return BizLayer.Parents(GroupId);
        }

        /// <summary>
        /// Get all the subnets lying under the given groups.
        /// </summary>
        /// <param name="ids">
        /// The GroupIds of the ancestors through whom subnets are to be searched
        /// </param>
        /// <returns>
        /// A list of subnets under the given groups
        /// </returns>
        public int[] Subnets(int[] ids)
        {
            var retVal = new List<int>();

            // A null or empty id array returns an empty result without running a query.
            if (ids == null || ids.Count() <= 0)
                return retVal.ToArray();

            var id_list = string.Join(",", ids.Select(id => id.ToString()).ToArray());

            var sql = new StringBuilder();

            sql.AppendFormat(
                "SELECT DISTINCT G.{0} AS subnet_id FROM {1} G",
                "GroupId", "IPAM.GroupNode"
            );

            // Distance greater than zero, combined with AncestorId, selects only descendants, so
            // the listed ancestors themselves are never returned.
            sql.AppendFormat(" WHERE (G.{0} > '0')", GroupNode.FD_Distance);

            // Both subnets and MAC pools are counted as subnets here.
            sql.AppendFormat(
                " AND G.{0} IN ( {1}, {2} )",
                "GroupType", (int)GroupType.Subnet, (int)GroupType.MacPool
            );

            sql.AppendFormat(
                " AND G.{0} IN ( {1} )",
                "AncestorId", id_list
            );

            using (DataTable dt = Proxy.SwisProxy.Query(sql.ToString()))
            {
                if (dt != null)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        var subnetId = dt.Rows[i]["subnet_id"];
                        // DBNull values are skipped; any value that is present is assumed to be an
                        // int.
                        if (subnetId != null && subnetId != DBNull.Value)
                        {
                            retVal.Add((int)subnetId);
                        }
                    }
                }
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// Get a set of groups from database by GroupIds
        /// </summary>
        /// <param name="groupIds">
        /// The requested GroupIds
        /// </param>
        /// <returns>
        /// An array of groups
        /// </returns>
        public List<GroupNode> GetByIds(int[] groupIds)
        {
            if (groupIds.Length < 1)
                return new List<GroupNode>();

            var strGroupId = new StringBuilder();
            strGroupId.Append(GetSelectSWQL(0, "A", null));

            // combine the ids
            var idList = string.Join(",", groupIds.Select(a => a.ToString()).ToArray());
            // fill where clause
            strGroupId.AppendFormat(" WHERE (A.{0} = '0') AND A.{1} IN ( {2} )",
                GroupNode.FD_Distance, GroupNode.FD_GroupId, idList);

            var dataArray = new List<GroupNode>();

            using (DataTable dt = Proxy.SwisProxy.Query(strGroupId.ToString()))
            {
                if (dt != null)
                {
                    using (DataTableReader set = dt.CreateDataReader())
                    {
                        while (set.Read())
                        {
                            GroupNode atts = GroupNode.FromDataReader(set);
                            dataArray.Add(atts);
                        }
                    }
                }
            }

            return dataArray;
        }

        public bool UpdateManyById(IEnumerable<int> ids, IEnumerable<KeyValuePair<string, object>> changedProperties, IEnumerable<KeyValuePair<string, string>> changedCustomProperties)
        {
            if (ids == null)
            {
                throw new ArgumentNullException("ids", "The list of Groups / Supernets / Subnet IDs to delete is invalid");
            }

            // Count() enumerates ids once here, and ToArray enumerates them again below.
            if (ids.Count() <= 0)
            {
                return true;
            }

            // changedProperties and changedCustomProperties are not null-checked here; ToArray is
            // called on both.
            var success = BizLayer.UpdateManyById(ids.ToArray(), changedProperties.ToArray(), changedCustomProperties.ToArray());
            return success;
        }

        public  List<GroupNode> GetOverlappingSubnets(GroupNode group)
        {
            var dataArray = new List<GroupNode>();

            if (group == null)
                return dataArray;
            var strGroupId = new StringBuilder();
            strGroupId.Append(GetSelectSWQL(0, "A", "IPAM.GroupReport"));
            strGroupId.AppendFormat(" WHERE (A.{0} <= '{1}' AND A.{2} >= '{3}') AND (A.{4} IN ({5}, {6})) ", GroupNode.FD_AddressN, group.AddressEnd,
                GroupNode.FD_AddressEnd, group.AddressN, GroupNode.FD_GroupType, (int)GroupType.Subnet, (int)GroupType.MacPool);

            using (DataTable dt = Proxy.SwisProxy.Query(strGroupId.ToString()))
            {
                if (dt != null)
                {
                    using (DataTableReader set = dt.CreateDataReader())
                    {
                        while (set.Read())
                        {
                            var atts = GroupNode.FromDataReader(set);
                            dataArray.Add(atts);
                        }
                    }
                }
            }

            return dataArray;
        }

        public List<GroupNode> GetOverlappingSubnetsById(int groupId)
        {
            var dataArray = new List<GroupNode>();

            if (groupId < 0)
                return dataArray;
            var strGroupId = new StringBuilder();


            strGroupId.Append(GetSelectSWQL(0, "A", "IPAM.GroupReport"));

            // Row B is the stored target subnet, and the join applies the overlap test on the
            // server side. If the id is not a subnet or MAC pool, the query returns no rows.
            strGroupId.AppendFormat(" JOIN IPAM.GroupReport B ON (B.{0} = {1})", GroupNode.FD_GroupId, groupId);
            strGroupId.AppendFormat(" AND (B.{0} IN ({1}, {2})) ", GroupNode.FD_GroupType, (int)GroupType.Subnet, (int)GroupType.MacPool);

            // Uses the same overlap test as GetOverlappingSubnets, with B's range taking the place
            // of an in-memory group.
            strGroupId.AppendFormat(" WHERE (A.{0} <= B.{1} AND A.{1} >= B.{0})", GroupNode.FD_AddressN, GroupNode.FD_AddressEnd);
            strGroupId.AppendFormat(" AND (A.{0} IN ({1}, {2})) ", GroupNode.FD_GroupType, (int)GroupType.Subnet, (int)GroupType.MacPool);

            using (DataTable dt = Proxy.SwisProxy.Query(strGroupId.ToString()))
            {
                if (dt != null)
                {
                    using (DataTableReader set = dt.CreateDataReader())
                    {
                        while (set.Read())
                        {
                            var atts = GroupNode.FromDataReader(set);
                            dataArray.Add(atts);
                        }
                    }
                }
            }

            return dataArray;
        }

        public List<GroupNode> GetOverlappingWithPrefix(PrefixAggregate prefix)
        {
            var dataArray = new List<GroupNode>();

            var strGroupId = new StringBuilder();
            strGroupId.Append(GetSelectSWQL(0, "A", "IPAM.GroupReport"));

            // Unlike the subnet checks, this one matches supernets, IPv6 supernets and MAC pools.
            // prefix must be non-null, because it is dereferenced without a check.
            strGroupId.AppendFormat(" WHERE (A.{0} <= '{1}' AND A.{2} >= '{3}') AND (A.{4} IN ({5}, {6}, {7})) ", GroupNode.FD_AddressN, prefix.AddressEnd,
                GroupNode.FD_AddressEnd, prefix.AddressN, GroupNode.FD_GroupType, (int)GroupType.Supernet, (int)GroupType.IPv6Supernet, (int)GroupType.MacPool);

            using (DataTable dt = Proxy.SwisProxy.Query(strGroupId.ToString()))
            {
                if (dt != null)
                {
                    using (DataTableReader set = dt.CreateDataReader())
                    {
                        while (set.Read())
                        {
                            var atts = GroupNode.FromDataReader(set);
                            dataArray.Add(atts);
                        }
                    }
                }
            }

            return dataArray;
        }

        /// <summary>
        /// Update status of the groups
        /// </summary>
        public bool GlobalUpdateStatus()
        {
            return BizLayer.GlobalUpdateStatus();
        }
    }
}
