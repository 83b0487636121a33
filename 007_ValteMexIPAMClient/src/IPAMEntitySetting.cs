using ValteMex.IPAM.BusinessObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ValteMex.IPAM.Contract.Service;
using ValteMex.IPAM.Client.Caching;

namespace ValteMex.IPAM.Client
{
    /// <summary>
    /// The class of client proxy entity for working with 
    /// settings entities.
    /// </summary>
    public class IPAMEntitySetting : ProxyEntity<IIpamSettingProxy>
    {
        internal IPAMEntitySetting(IpamClientProxy proxy) : base(proxy)
        {
        }
   
        /// <summary>
        /// Updates a single setting entity.
        /// </summary>
        /// <param name="setting">The setting to update</param>
        /// <returns>true on update, false if no row updated</returns>
        public bool Update(Setting setting)
        {
            if (setting == null)
                throw new ArgumentNullException("setting must not be null");

            var result = this.BizLayer.Update(setting);
            if (result)
            {
                // IsDirty is cleared only when the update reports success; on false the setting
                // stays dirty.
                setting.IsDirty = false;

                // Invalidate global settings cache if this setting is gobal
                if (setting.AssignedTo == null)
                    GlobalSettingCache.GetInstance().Invalidate();
            }
            return result;
        }

        /// <summary>
        /// Updates settings entity in bulk.
        /// </summary>
        /// <param name="settings">The settings to update</param>
        public void UpdateMany(Setting[] settings)
        {
            if (settings == null)
                throw new ArgumentNullException("settings must not be null");

            // IsDirty is cleared only after UpdateMany returns, so an exception leaves every
            // setting still marked dirty.
            this.BizLayer.UpdateMany(settings);

            bool changeGlobals = false;
            foreach (var setting in settings)
            {
                setting.IsDirty = false;
                if (setting.AssignedTo == null)
                    changeGlobals = true;
            }
            // Invalidate global settings cache if any global setting is changed
            if (changeGlobals)
                GlobalSettingCache.GetInstance().Invalidate();
        }

        /// <summary>
        /// Loads every global setting keyed by GlobalSettingCache.GetKey(category, name). Returns
        /// null when the query yields no table.
        /// </summary>
        private Dictionary<string, Setting> InternalGetGlobals()
        {
            StringBuilder swql = new StringBuilder();
            swql.Append("SELECT ");

            // add IPAM.Setting properties
            bool isFirst = true;
            foreach (string p in Setting.EIM_ALLPROPERTIES)
            {
                if (isFirst)
                    isFirst = false;
                else
                    swql.Append(", ");
                swql.Append("A." + p);
            }

            swql.Append(" FROM IPAM.Setting A WHERE A.AssignedTo IS NULL");
            
            var result = new Dictionary<string, Setting>();

            using (var dataTable = this.Proxy.SwisProxy.Query(swql.ToString()))
            {
                if (dataTable == null)
                    return null;

                using (var dataReader = dataTable.CreateDataReader())
                {
                    while (dataReader.Read())
                    {
                        try
                        {
                            var setting = Setting.FromDataReader(dataReader);
                            if (setting == null)
                                continue;
                            // The indexer is used so a duplicate key keeps the last row instead of
                            // throwing.
                            result[GlobalSettingCache.GetKey(setting.Category, setting.Name)] = setting;
                        }
                        catch
                        {
                            continue;
                        }
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Obtains the list of settings matching provided criteria
        /// </summary>
        /// <param name="assignedTo">How the entity is assigned</param>
        /// <param name="category">Category of setting</param>
        /// <param name="namePattern">Pattern to match against</param>
        /// <returns>List of settings</returns>
        public List<Setting> Get(string assignedTo, SettingCategory category, string namePattern)
        {
            if (String.IsNullOrEmpty(namePattern))
                throw new System.ArgumentNullException("namePattern", "Name Pattern cannot be null or empty");

            // Unknown is rejected before the category and assignment rules below.
            if (category == SettingCategory.Unknown)
                throw new ArgumentOutOfRangeException("Category is invalid");

            switch (category)
            {
                case SettingCategory.Global:
                    // Globals must have a null AssignedTo, while every other category needs a
                    // non-empty one. The WHERE clause below depends on this pairing.
                    if (assignedTo != null)
                        throw new InvalidOperationException("Global Settings cannot be assigned to a specific object");
                    break;
                default:
                    if (String.IsNullOrEmpty(assignedTo))
                        throw new InvalidOperationException("Retreiving non-global objects requires searching against a specific object");
                    break;
            }

            StringBuilder swql = new StringBuilder();
            swql.Append("SELECT ");

            // add IPAM.Setting properties
            bool isFirst = true;
            foreach (string p in Setting.EIM_ALLPROPERTIES)
            {
                if (isFirst)
                    isFirst = false;
                else
                    swql.Append(", ");
                swql.Append("A." + p);
            }

            swql.Append(" FROM IPAM.Setting A WHERE ");

            int cat = (int)category;
            string assigned = null;
            if (assignedTo != null)
                assigned = "'" + IPAMInfoProxy.Encode(assignedTo) + "'";

            // For Globals this yields "A.AssignedTo IS NULL AND A.Category = n AND A.Name LIKE
            // '...'". namePattern keeps its LIKE wildcards because Encode escapes only quotes.
            swql.Append("A.AssignedTo" + (assignedTo == null ? " IS NULL " : " = " + assigned) + " AND A.Category = " + cat.ToString()
                        + " AND A.Name LIKE '" + IPAMInfoProxy.Encode(namePattern)
                        + "'");            
            using (var dataTable = this.Proxy.SwisProxy.Query(swql.ToString()))
            {
                if (dataTable == null)
                    return null;

                var settings = new List<Setting>();
                using (var dataReader = dataTable.CreateDataReader())
                {
                    while (dataReader.Read())
                        settings.Add(Setting.FromDataReader(dataReader));
                }
                return settings;
            }
        }

        /// <summary>
        /// Gets a global value by name from settings
        /// </summary>
        /// <param name="category">The setting category</param>
        /// <param name="name">The name of the setting</param>
        /// <returns>The setting requested</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if category is out of bounds.</exception>
        public Setting GetGlobal(SettingCategory category, string name)
        {
            var cache = GlobalSettingCache.GetInstance();

            // Check and attempt to update the cache from CN
            if (!cache.IsValid)
                cache.Cache = InternalGetGlobals();

            var setting = cache.GetCachedEntry(category, name);
            if (setting == null)
            {
                // A setting that is absent from the cache falls back to the factory default, so
                // null means neither source defines it.
                setting = FactoryDefaultSettings.Instance.GetEntry(category, name);
            }
            return setting;
        }

        /// <summary>
        /// Obtains the collection of all the Global Settings.
        /// </summary>
        /// <returns>The dictionary of Global Settings keyed by their (Category / Name).</returns>
        public Dictionary<string, Setting> GetGlobals()
        {
            var cache = GlobalSettingCache.GetInstance();
            // The Cache getter returns a copy, so callers cannot alter the shared entries.
            var settings = cache.Cache;
            if (settings != null)
                return settings;

            // Cache isn't valid, so go update it from CN
            var newSettings = InternalGetGlobals();
            cache.Cache = newSettings;

            // Re-reading through the getter returns a copy. The fallback covers a null load, where
            // the getter yields null.
            return (cache.Cache ?? newSettings);
        }

        /// <summary>
        /// Called to indicate whether subnet overlaps should be checked upon IP Audit
        /// </summary>
        /// <returns>True if overlaps should be checked</returns>
        public bool IsDuplicatedSubnetEnabled()
        {
            var overlapSetting = this.GetGlobal(SettingCategory.Global, "SystemSetting.EnableDuplicatedSubnets");
            bool? enabled;
            if (overlapSetting == null || !overlapSetting.TryGetValue(out enabled))
            {
                // A missing or unreadable setting counts as enabled, so overlap checks stay on by
                // default.
                enabled = true;
            }
            return enabled.Value;
        }
    }
}
