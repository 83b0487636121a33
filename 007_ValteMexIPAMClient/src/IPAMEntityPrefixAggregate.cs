using System;
using System.Data;
using System.Globalization;
using System.Collections.Generic;
using System.Text;
using ValteMex.IPAM.BusinessObjects;
using ValteMex.Logging;
using ValteMex.IPAM.Client;

namespace ValteMex.IPAM.Client
{
    /// <summary>
    /// IPAM entity - prefix aggregate
    /// </summary>
    public class IPAMEntityPrefixAggregate : ProxyEntity<ValteMex.IPAM.Contract.Service.IIpamPrefixAggregateProxy>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="proxy"></param>
        public IPAMEntityPrefixAggregate(IpamClientProxy proxy)
            : base(proxy)
        {
        }

        /// <summary>
        /// Add prefix(supernet) to database
        /// </summary>
        /// <param name="prefixAggregate">A PrefixAggregate</param>
        /// <returns>The GroupId if the prefix was added</returns>
        /// <exception cref="ArgumentNullException">If prefixAggregate is null</exception>
        /// <exception cref="InvalidOperationException">If prefixAggregate indicates that it already exists</exception>
        public int Add(PrefixAggregate prefixAggregate)
        {
            // Null is rejected before IsNew is read, so a missing argument surfaces as
            // ArgumentNullException rather than a NullReferenceException.
            if (prefixAggregate == null)
                throw new ArgumentNullException("prefixAggregate");
            if (!prefixAggregate.IsNew)
                throw new InvalidOperationException("prefixAggregate indicates that it already exists");
            // Only a non-negative result counts as success; a negative result leaves GroupId and
            // IsDirty untouched, so the caller can retry the same object.
            int result = BizLayer.Add(prefixAggregate);

            if (result >= 0)
            {
                // The returned id becomes the object's GroupId, which Update and Delete later use
                // to find the row.
                prefixAggregate.GroupId = result;
                prefixAggregate.IsDirty = false;
            }
            return result;
        }
        /// <summary>
        /// Update prefix(supernet) in database
        /// </summary>
        /// <param name="prefixAggregate">A PrefixAggregate</param>
        /// <returns>true if the prefix was updated</returns>
        /// <exception cref="ArgumentNullException">If prefixAggregate is null</exception>
        /// <exception cref="InvalidOperationException">If prefixAggregate has not been saved to database</exception>
        public bool Update(PrefixAggregate prefixAggregate)
        {
            if (prefixAggregate == null)
                throw new ArgumentNullException("prefixAggregate");
            // A new object has no GroupId yet, so there is no row to update; Add must run first.
            if (prefixAggregate.IsNew)
                throw new InvalidOperationException("group must first be added before it can be modified");

            var result = BizLayer.Update(prefixAggregate);

            // IsDirty is cleared only when the server reports success, so a failed update keeps
            // the pending changes marked.
            if (result)
                prefixAggregate.IsDirty = false;

            return result;
        }

        /// <summary>
        /// Generate a SWQL string that selects prefixAggregate members
        /// </summary>
        /// <param name="top">
        /// Top result count
        /// </param>
        /// <param name="prefixAggregatePrefix">
        /// Prefix string for prefixAggregate table in sql
        /// </param>
        /// <param name="groupPrefix">
        /// Prefix string for group table in sql
        /// </param>
        /// <param name="customProperties">
        /// Custom properties to select also
        /// </param>
        /// <param name="tableKey">
        /// The table that the assertion applies for custom properties
        /// </param>
        /// <param name="attrStart">
        /// Output the start position of the custom properties
        /// </param>
        /// <returns>
        /// An SWQL string
        /// </returns>
        private string GetSelectSWQL(int top, string prefixAggregatePrefix, string groupPrefix, List<AttrDefine> customProperties, string tableKey, out int attrStart)
        {
            StringBuilder sb = new StringBuilder();
            // To return group node records set and their custom properties
            if (top > 0)
                sb.Append("SELECT TOP " + top.ToString() + " ");
            else
                sb.Append("SELECT ");

            // Column order is fixed here: prefix aggregate properties first, then group
            // properties, then custom properties. Readers index custom values from attrStart, so
            // this order must not change.
            var l1 = new List<string>(PrefixAggregate.GetEntityProperties());
            var l1p = l1.ConvertAll<string>(input => string.Format("{0}.{1}", prefixAggregatePrefix, input));

            var l2 = new List<string>(GroupNode.EIM_ALLPROPERTIES);
            var l2p = l2.ConvertAll<string>(input2 => string.Format("{0}.{1}", groupPrefix, input2));

            l1p.AddRange(l2p);

            sb.Append(String.Join(",", l1p.ToArray()));
            // attrStart is the ordinal of the first custom property column. For example, 5
            // aggregate properties plus 20 group properties give attrStart 25, so the first custom
            // column is read at ordinal 25.
            attrStart = l1p.Count;

            if (customProperties != null)
            {
                // Only attributes whose TableParticipants include tableKey are selected. The
                // reader in Get must apply the same filter, or custom values will shift into the
                // wrong fields.
                foreach (AttrDefine attr in customProperties)
                    if (AttrDefine.KeyInIdList(attr.TableParticipants, tableKey))
                        sb.Append("," + groupPrefix + ".Custom." + attr.ColumnName);
            }

            // The join on GroupId means an aggregate without a matching group row is never
            // returned.
            sb.AppendFormat(" FROM {0} {1} JOIN {2} {3} ON {1}.{4} = {3}.{5} ", "IPAM.PrefixAggregate", prefixAggregatePrefix, "IPAM.GroupNode", groupPrefix, PrefixAggregate.FD_GroupId, GroupNode.FD_GroupId);

            return sb.ToString();
        }

        /// <summary>
        /// Get a PrefixAggregate from database by GroupId
        /// </summary>
        /// <param name="groupId">
        /// The requested GroupId
        /// </param>
        /// <returns>
        /// A matching PrefixAggregate
        /// </returns>
        public PrefixAggregate Get(int groupId)
        {
            return Get(groupId, false);
        }

        /// <summary>
        /// Get a PrefixAggregate from database by GroupId
        /// </summary>
        /// <param name="groupId">
        /// The requested groupId
        /// </param>
        /// <param name="retrieveCustomProperties">
        /// True if custom properties are to be queried from server
        /// False otherwise
        /// </param>
        /// <returns>
        /// The PrefixAggregate requested
        /// </returns>
        public PrefixAggregate Get(int groupId, bool retrieveCustomProperties)
        {
            List<AttrDefine> attrs = null;
            if (retrieveCustomProperties)
                attrs = Proxy.AppProxy.AttrDefine.GetAll();

            int attrStart;
            // The id is formatted with the invariant culture, so the query text does not depend on
            // the client's locale.
            string sql = GetSelectSWQL(1, "A", "B", attrs, "groups", out attrStart) + "WHERE A.GroupId = " + groupId.ToString(CultureInfo.InvariantCulture) + " ";
            using (DataTable dt = Proxy.SwisProxy.Query(sql))
            {
                if (dt != null)
                {
                    using (DataTableReader set = dt.CreateDataReader())
                    {
                        if (set.Read())
                        {
                            // We have a match, so lets conjure up a PrefixAggregate and be done with it
                            PrefixAggregate c = PrefixAggregate.FromDataReader(set);

                            // Also fill out custom properties if needed
                            if (attrs != null)
                            {
                                int index = 0;
                                foreach (AttrDefine attrDef in attrs)
                                {
                                    // This filter must match the one used when the query was
                                    // built, so that index stays aligned with the custom columns
                                    // actually selected.
                                    if (!AttrDefine.KeyInIdList(attrDef.TableParticipants, "groups"))
                                        continue;

                                    // index is advanced before the null check, so a null custom
                                    // value still uses up its column and later attributes keep the
                                    // correct ordinal.
                                    int ordinal = index + attrStart;
                                    ++index;

                                    object val;

                                    if (set.IsDBNull(ordinal))
                                        continue;

                                    val = set.GetValue(ordinal);
                                    if (val == null)
                                        continue;

                                    // Custom values are stored as invariant-culture strings,
                                    // whatever their column type.
                                    var str = Convert.ToString(val, CultureInfo.InvariantCulture);
                                    c.SetCustomField(attrDef.ColumnName, str);
                                }
                                // Filling in custom fields would otherwise leave a freshly loaded
                                // object marked as changed.
                                c.IsDirty = false;
                            }
                            return c;
                        }
                    }
                }
            }
            // A null result covers both a missing row and a query that returned no table.
            return null;
        }

        /// <summary>
        /// Get a set of PrefixAggregates from database given a list of GroupIDs
        /// </summary>
        /// <param name="groupIDs">
        /// The requested GroupIDs
        /// </param>
        /// <returns>
        /// A set of matching PrefixAggregates
        /// </returns>
        public List<PrefixAggregate> Get(List<int> groupIDs)
        {
            if (groupIDs == null)
            {
                throw new ArgumentNullException("groupIDs");
            }
            else if (groupIDs.Count == 0)
            {
                return new List<PrefixAggregate>();
            }
            else
            {
                var retVal = new List<PrefixAggregate>();
                PrefixAggregate pre;
                // Each id costs one query round trip. Ids that match no row are skipped, so the
                // result can be shorter than the input, and a duplicate id yields a duplicate
                // entry.
                foreach (var groupId in groupIDs)
                {
                    pre = Get(groupId);
                    if (pre != null)
                    {
                        retVal.Add(pre);
                    }
                }
                return retVal;
            }
        }

        /// <summary>
        /// Delete all specified PrefixAggregate from the database. Note: this deletes the whole PrefixAggregate including all its elements.
        /// </summary>
        /// <param name="groupId">
        /// The GroupId that identifies a PrefixAggregate
        /// </param>
        /// <returns>
        /// true if succeeded
        /// </returns>
        public bool Delete(int groupId)
        {
            // Ids below one are rejected locally before any service call.
            if (groupId <= 0)
                throw new ArgumentOutOfRangeException("groupIds", "groupId must not be less than one");

            var result = BizLayer.Delete(groupId);

            return result;
        }

        /// <summary>
        /// Delete all specified PrefixAggregates from the database. Note: this deletes the whole PrefixAggregates including all their elements.
        /// </summary>
        /// <param name="groupIds">
        /// An array of GroupId's that identify PrefixAggregates
        /// </param>
        public void Delete(IEnumerable<int> groupIds)
        {
            if (groupIds == null)
                throw new ArgumentNullException("groupIds", "The list of DHCP Server IDs to delete is invalid");

            // The sequence is enumerated exactly once, so a lazy or single-pass enumerable is safe
            // to pass.
            var ids = new List<int>(groupIds);

            // An empty list returns at once and makes no service call.
            if (ids.Count < 1) // Done?
                return;

            BizLayer.DeleteMany(ids.ToArray());
        }
    }
}
