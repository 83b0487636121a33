using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using ValteMex.IPAM.Contract.Service;
using ValteMex.IPAM.BusinessObjects;

namespace ValteMex.IPAM.Client
{
    /// <summary>
    /// Client-side entry for DNS zones; deletes go through BizLayer, while single-zone reads build
    /// a query and send it through the Swis proxy.
    /// </summary>
    public class IPAMEntityDnsZone : ProxyEntity<IIpamDnsZoneProxy>
    {
        internal IPAMEntityDnsZone(IpamClientProxy proxy)
            : base(proxy)
        {
        }
        /// <summary>
        /// Delete a DNS zone.
        /// </summary>
        /// <param name="zoneid">Zone id of the zone to delete.</param>
        public void Delete(int zoneid)
        {
            // Only negative ids are rejected; zero is passed through to BizLayer.
            if (zoneid < 0)
                throw new ArgumentNullException("zoneid", "Zone id is invalid");

            BizLayer.Delete(zoneid);

            //Sync Orion status if seletected earlier, this sync logic will take care when we need to sync.
            if (Proxy.SwisProxy.AutoSyncStatus) Proxy.AppProxy.InternalStatus.EnsureCache(true);
        }
        /// <summary>
        /// Delete the specified list of Zones.
        /// </summary>
        /// <param name="ZoneGroupIDs">A list of Zone GroupIds.</param>
        public void Delete(IList<int> ZoneGroupIDs)
        {
            if (ZoneGroupIDs == null)
                throw new ArgumentNullException("ZoneGroupIDs", "The list of Zone ids to delete is invalid");

            // An empty list returns early, so the server call and the status resync are both
            // skipped.
            if (ZoneGroupIDs.Count < 1)
                    return;

            BizLayer.DeleteMany(ZoneGroupIDs);

            //Sync Orion status if seletected earlier, this sync logic will take care when we need to sync.
            if (Proxy.SwisProxy.AutoSyncStatus) Proxy.AppProxy.InternalStatus.EnsureCache(true);
        }
        private string GetSelectSWQL(int top, string dnsZonePrefix, string groupPrefix, List<AttrDefine> customProperties, string tableKey, out int attrStart)
        {         
            StringBuilder builder = new StringBuilder();
            // A value of zero or less means no TOP clause, so every row is returned.
            if (top > 0)
                builder.Append("SELECT TOP " + top.ToString() + " ");
            else
                builder.Append("SELECT ");
            // get zone properties
            var columns = new List<string>(DnsZone.GetEntityProperties());
            var arrCols = columns.ConvertAll<string>(delegate(string input) { return string.Format("{0}.{1}", dnsZonePrefix, input); });
            // get groupnode properties
            var groupprops = new List<string>(GroupNode.EIM_ALLPROPERTIES);
            var arrGroupCols = groupprops.ConvertAll<string>(delegate(string input) { return string.Format("{0}.{1}", groupPrefix, input); });
            arrCols.AddRange(arrGroupCols); 
            builder.Append(string.Join(",", arrCols.ToArray()));

            // attrStart is the first ordinal after the fixed columns. For example, 10 zone columns
            // plus 8 group columns puts the first custom field at ordinal 18.
            attrStart = arrCols.Count;
            //+custom properties for the table
            if (customProperties != null)
            {
                foreach (AttrDefine def in customProperties)
                {
                    // Only definitions whose participants include tableKey get a column, so a
                    // reader has to apply the same filter to keep the ordinals aligned.
                    if (AttrDefine.KeyInIdList(def.TableParticipants, tableKey))
                        builder.Append("," + groupPrefix + ".Custom." + def.ColumnName);
                }
            }
            // The alias column is appended after the custom fields, so it never shifts the
            // attrStart offsets.
            builder.AppendFormat(",{0}.GroupNode.{1} AS dnsZone ", dnsZonePrefix, "FriendlyName");
            // Find*
            builder.AppendFormat(" FROM {0} {1} JOIN {2} {3} ON {1}.{4} = {3}.{5} ", "IPAM.DnsZone", dnsZonePrefix, "IPAM.GroupNode", groupPrefix, "GroupId", "GroupId");
            // find the associated server
            builder.AppendFormat(" LEFT JOIN {0} AS dnsServer ON dnsServer.{1} = {2}.{3} ", "IPAM.DnsServer", "NodeId", dnsZonePrefix, "NodeId");

            return builder.ToString();
        }
        /// <summary>
        /// Retrieves a DNS zone, by base group id.
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public DnsZone GetByGroupId(int groupId)
        {
            return this.Get("GroupId", groupId, false);
        }
        /// <summary>
        /// Retrieves a Dns Zone group, by base group id.
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public DnsZone GetByGroupId(int groupId, bool retrieveCustomProperties)
        {
            return this.Get("GroupId", groupId, retrieveCustomProperties);
        }
        /// <summary>
        /// Retrieves a DNS zone, by zone id.
        /// </summary>
        /// <param name="zoneId"></param>
        /// <returns></returns>
        public DnsZone GetByZoneId(int zoneId)
        {
            return this.Get("DnsZoneId", zoneId, false);
        }
        /// <summary>
        /// Retrieves a Dns Zone group, by zone id.
        /// </summary>
        /// <param name="zoneId"></param>
        /// <returns></returns>
        public DnsZone GetByZoneId(int zoneId, bool retrieveCustomProperties)
        {
            return this.Get("DnsZoneId", zoneId, retrieveCustomProperties);
        }
        private DnsZone Get(string entity, int id, bool retrieveCustomProperties)
        {
            List<AttrDefine> defs = null;
            if (retrieveCustomProperties)
                defs = Proxy.AppProxy.AttrDefine.GetAll();

            int attrStart;
            // Column layout is zone properties, then group properties, then the custom fields that
            // apply to "groups"; Get reads the fields back from attrStart in that same order.
            string sql = GetSelectSWQL(1, "A", "B", defs, "groups", out attrStart) + " WHERE A." + entity + " = " + id.ToString(System.Globalization.CultureInfo.InvariantCulture) + " ";

            using (DataTable ds = Proxy.SwisProxy.Query(sql))
            {
                // A null result table is treated the same as no match.
                if (ds == null)
                    return null;

                using (DataTableReader reader = ds.CreateDataReader())
                {
                    if (reader.Read())
                    {
                        DnsZone zone = DnsZone.FromDataReader(reader);

                        if (defs != null)
                        {
                            int i = 0;
                            foreach (AttrDefine def in defs)
                            {
                                // This must skip exactly the definitions that GetSelectSWQL left
                                // out; otherwise i would point at the wrong column.
                                if (!AttrDefine.KeyInIdList(def.TableParticipants, "groups"))
                                {
                                    continue; // invalid attribute
                                }

                                // read a custom field
                                int fieldId = i + attrStart;
                                // i advances before the null checks, because a null custom value
                                // still takes up its column.
                                i++;
                                if (reader.IsDBNull(fieldId))
                                {
                                    continue;
                                }
                                object value = reader.GetValue(fieldId);

                                if (value == null)
                                {
                                    continue;
                                }
                                // add custom field
                                string savedValue = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                                zone.SetCustomField(def.ColumnName, savedValue);
                            }
                            // Setting the custom fields marks the zone dirty; clearing the flag
                            // makes a freshly read zone look unmodified.
                            zone.IsDirty = false; // custom fields parsed, don't let IsDirty have a say
                        }
                        // Only the first row is used, and the query already limits it with TOP 1.
                        return zone;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Updates the DNS zone passed in.
        /// </summary>
        /// <param name="zone">The DNS zone that was retrieved.</param>
        /// <returns>true if the zone was updated; otherwise, false.</returns>
        public bool Update(DnsZone zone)
        {
            if (zone == null)
                throw new ArgumentNullException("zone must not be null");

            if (zone.IsNew)
                throw new InvalidOperationException("Zone must first be added before it can be modified");

            bool ret = BizLayer.Update(zone);
            // The dirty flag is cleared even when Update returns false.
            zone.IsDirty = false;
            return ret;
        }
        /// <summary>
        /// Insert an entire dns zone.
        /// </summary>
        /// <param name="zone"></param>
        /// <returns></returns>
        public int InsertZone(DnsZone zone)
        {
            if (zone == null)
                throw new ArgumentNullException("zone must not be null");

            return BizLayer.InsertZone(zone);
        }
        /// <summary>
        /// Get a list of zones under the control of the provided node
        /// </summary>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public List<DnsZone> GetAllByNodeId(int nodeId)
        {
            // Zero is accepted; only negative node ids throw.
            if (nodeId < 0)
                throw new ArgumentOutOfRangeException("nodeId");

            return BizLayer.GetAllByNodeId(nodeId);
        }
        /// <summary>
        /// Scan a set of zones for DNS information.
        /// </summary>
        /// <param name="groupIds"></param>
        public void Scan(int[] groupIds)
        {
            if (groupIds == null)
                throw new ArgumentNullException("groupIds");

            BizLayer.Scan(groupIds);
        }
        public void Finalize(int ZoneId)
        {
            BizLayer.Finalize(ZoneId);
        }
    }
}
