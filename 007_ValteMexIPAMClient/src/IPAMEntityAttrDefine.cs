using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using ValteMex.IPAM.Client.SwisProxy;
using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.Contract.Service;


namespace ValteMex.IPAM.Client
{
    /// <summary>
    /// This class provides functionality to access data about Attr Definition
    /// </summary>
    public class IPAMEntityAttrDefine : ProxyEntity<IIpamAttrDefineProxy>
    {
        internal IPAMEntityAttrDefine(IpamClientProxy proxy)
            : base(proxy)
        {
        }

        #region IPAMAttrDefinition Members
        ///<summary>
        /// Add an attribute definition to the database. The "IsNew" property of the AttrDefine 
        /// passed must be set to "true".  If the add succeeds, the AttrId of the
        /// AttrDefine will be set and the "IsDirty" property will cleared.
        /// </summary>
        /// <param name="attr"></param>
        /// <returns>The new attribute ID</returns>
        /// <exception cref="InvalidOperationException">
        ///   <para>The IsNew property of the AttrDefine is false</para>
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        ///   <para>The attr is null</para>
        /// </exception>
        /// <exception cref="System.ServiceModel.FaultException{ValteMex.IPAM.Contract.Exceptions.DatabaseException}">
        ///   <para>Database error</para>
        /// </exception>
        public int Add(AttrDefine attr)
        {
            if (attr == null) throw new ArgumentNullException("attr must not be null");
            if (!attr.IsNew) throw new InvalidOperationException("attr indicates that it already exists");

            //invalidate before adding
            Caching.AttrDefineCache.GetInstance().Invalidate();

            int result = BizLayer.Add(attr);
            if (result >= 0)
            {
                attr.AttrId = result;
                attr.IsDirty = false;
            }
            return result;
        }

        /// <summary>
        /// Update() method updates data inside the IpamDb database.  Data from
        /// a attr define instance is written over the current values in the database.
        /// </summary>
        /// <param name="attr">AttrDefine.</param>
        /// <exception cref="ArgumentNullException">
        ///   <para> The attr is null</para>
        /// </exception>
        /// <exception cref="InvalidOperationException">
        ///   <para>The IsNew property of the AttrDefine is true</para>
        /// </exception>
        /// <exception cref="System.ServiceModel.FaultException{ValteMex.IPAM.Contract.Exceptions.DatabaseException}">
        ///   <para>Database error</para>
        /// </exception>
        public bool Update(AttrDefine attr)
        {
            if (attr == null) throw new ArgumentNullException("attr must not be null");
            if (attr.IsNew) throw new InvalidOperationException("attr must first be added before it can be modified");

            // The cache is cleared before the write, as in Add, so a partial failure cannot leave
            // old definitions cached.
            Caching.AttrDefineCache.GetInstance().Invalidate();

            bool result = BizLayer.Update(attr);

            if (result) attr.IsDirty = false;

            return result;
        }

        /// <summary>
        /// Delete() deletes the attribute definition with the given ID
        /// </summary>
        /// <param name="AttrId">Attribute definition to delete</param>
        /// <returns>false if no attribute definition was found and deleted, true otherwise</returns>
        public bool Delete(int AttrId)
        {
            // Id zero is accepted here, while the DHCP server Delete requires at least one.
            if (AttrId < 0) throw new ArgumentOutOfRangeException("AttrId must not be less than zero");

            Caching.AttrDefineCache.GetInstance().Invalidate();

            //Delete the attribute definition
            return BizLayer.Delete(AttrId);
        }

        /// <summary>
        /// Deletes specified custom field groups
        /// </summary>
        /// <param name="attrids">List of custom field to delete</param>
        public void Delete(IEnumerable<int> attrids)
        {
            if (attrids == null)
                throw new ArgumentNullException("attrids", "The list of Custom Field IDs to delete is invalid");
            List<int> validNodeIds = new List<int>(attrids);
            // An empty list returns before the cache is cleared, so a call with no ids keeps the
            // cached list.
            if (validNodeIds.Count < 1) return;

            Caching.AttrDefineCache.GetInstance().Invalidate();
            BizLayer.DeleteMany(validNodeIds.ToArray());
        }

        /// <summary>
        /// Swaps the position of the custom fields in ID list and the one 
        /// above or below them. If the top of bottom item moves beyond
        /// its boundaries, it is not reordered
        /// </summary>
        /// <param name="attrids">List of attribute IDs to reorder</param>
        /// <param name="moveUp">Direction of reordering, up or down</param>
        public void Resequence(IEnumerable<int> attrids, bool moveUp)
        {
            if (attrids == null)
                throw new ArgumentNullException("attrids", "The list of Custom Field IDs to resequence is invalid");
            List<int> validNodeIds = new List<int>(attrids);
            if (validNodeIds.Count < 1) return;

            Caching.AttrDefineCache.GetInstance().Invalidate();
            BizLayer.Resequence(validNodeIds.ToArray(), moveUp);
        }
        
        /// <summary>
        /// Construct SQL to select fields from IPAM.AttrDefine.
        /// </summary>
        /// <param name="JustOne"></param>
        /// <returns></returns>
        private string GetSelectSWQL(bool JustOne)
        {
            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.Append("SELECT ");
            // prepare the TOP statement
            if (JustOne) stringBuilder.Append("TOP 1 ");

            // prepare attribute names
            bool first = true;
            foreach (string attr in AttrDefine.EIM_ALLPROPERTIES)
            {
                if (first)
                {
                    first = false;
                    stringBuilder.Append("a.");
                }
                else stringBuilder.Append(",a.");
                stringBuilder.Append(attr);
            }

            // from clause
            stringBuilder.Append(" FROM IPAM.AttrDefine a ");

            return stringBuilder.ToString();
        }
        
        /// <summary>
        /// Returns the attribute definition with the given ID, null if the record was not found
        /// </summary>
        /// <param name="AttrId">Attribute definition ID to select row by</param>
        /// <returns>Attribute definition initialized with parameter values</returns>
        public AttrDefine Get(int AttrId)
        {
            // The id is formatted with the current culture here, unlike the DHCP server queries,
            // which use the invariant culture.
            string SWQL = GetSelectSWQL(true) + "WHERE a.AttrId = " + AttrId.ToString();

            using (DataTable dataTable = Proxy.SwisProxy.Query(SWQL))
            {
                if (dataTable == null) return null;

                using (DataTableReader dataReader = dataTable.CreateDataReader())
                {
                    if (dataReader.Read())
                        return AttrDefine.FromDataReader(dataReader);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns all attribute definitions, null if the query failed
        /// </summary>
        /// <returns>Attribute definition collection</returns>
        public List<AttrDefine> GetAll()
        {
            Caching.AttrDefineCache cache = Caching.AttrDefineCache.GetInstance();

            List<AttrDefine> all = cache.Cache;
            // A cached list is returned as it is, so callers share one instance and must not
            // change it.
            if (all != null) return all;

            all = new List<AttrDefine>();

            // The order is DisplayOrder, then DisplayName. Callers such as the DHCP server Get use
            // this list to lay out the custom columns.
            string SWQL = GetSelectSWQL(false) + " ORDER BY a.DisplayOrder ASC, a.DisplayName ASC";
            using (DataTable dataTable = Proxy.SwisProxy.Query(SWQL))
            {
                // When the query fails, null is returned and nothing is cached, so the next call
                // runs the query again.
                if (dataTable == null) return null;

                using (DataTableReader dataReader = dataTable.CreateDataReader())
                {
                    while (dataReader.Read())
                    {
                        all.Add(AttrDefine.FromDataReader(dataReader));
                    }
                }

                cache.Cache = all;
                // If the cache does not keep the assigned list, the freshly read list is returned
                // instead.
                return cache.Cache ?? all;
            }
        }

        /// <summary>
        /// Gets true if column of given name exists
        /// </summary>
        /// <param name="name">name to check</param>
        /// <returns>true if column is persisted, false otherwise</returns>
        public bool IsColumnExist(string name)
        {
            string SWQL = "SELECT COUNT(a.ColumnName) AS ItemCount" +
                " FROM IPAM.AttrDefine a WHERE a.ColumnName='" + IPAMInfoProxy.Encode(name) + "'";

            using (DataTable dataTable = Proxy.SwisProxy.Query(SWQL))
            {
                // A failed query reports the column as existing, so a caller treating this as a
                // uniqueness check will refuse the name rather than create a duplicate.
                if (dataTable == null) return true;

                using (DataTableReader dataReader = dataTable.CreateDataReader())
                {
                    // With no row, count stays at -1 and the result is false.
                    int count = -1;
                    if (dataReader.Read())
                    {
                        count = dataReader.GetInt32(0);
                    }
                    return count > 0;
                }
            }
        }

        /// <summary>
        /// Gets generated unique name from given template
        /// </summary>
        /// <param name="template">template</param>
        /// <returns>generated name against duplicates</returns>
        public string UniqueName(string template)
        {
            if (string.IsNullOrEmpty(template))
                throw new ArgumentNullException("template", "The template for generating unique name is invalid");
            return BizLayer.UniqueName(template);
        }

        /// <summary>
        /// Gets true if column of given template name is somewhere in use
        /// </summary>
        /// <param name="template">name to check</param>
        /// <returns>true if column template is in use, false otherwise</returns>
        public bool IsAttrNameInUse(string template, string checkOn)
        {
            if (string.IsNullOrEmpty(template))
                throw new ArgumentNullException("template", "The template for generating unique name is invalid");

            return BizLayer.IsAttrNameInUse(template, checkOn);
        }

        /// <summary>
        /// Duration to cache attribute definitions in local memory
        /// </summary>
        public static TimeSpan GetAllCacheDuration
        {
            // This setting is static because the cache is a single shared instance for all
            // proxies.
            get { return Caching.AttrDefineCache.GetInstance().CacheDuration; }
            set { Caching.AttrDefineCache.GetInstance().CacheDuration = value; }
        }

        #endregion
    }
}
