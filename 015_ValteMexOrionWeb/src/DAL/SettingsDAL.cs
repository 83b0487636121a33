/*
 * Reads and writes the Settings table and the polling columns of the Nodes, Interfaces and Volumes
 * tables. GetSetting turns a Settings row into an OrionSetting and caches it in the current
 * request's HttpContext.Items under a "setting_" key; SetValue and SetDescriptionValue drop that
 * entry before writing so the next read goes back to the database. When a write changes exactly
 * one row and the value differs from what was read before, an instance-modified indication for
 * Orion.Settings is published. The polling and statistics methods write whole table columns with
 * SQL text built by string.Format, optionally touching only rows still at a given default.
 * OrionSetting is a mostly read-only snapshot whose SaveSetting writes through SetValue.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common; // for database glue
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Indications;
using ValteMex.Orion.Core.Common;
using ValteMex.InformationService.Contract2;


namespace ValteMex.Orion.Web.DAL
{
	public class SettingsDAL
	{
        private static readonly Log myLog = new Log();
				/// <summary>
				/// Prefix for HttpContext.Items keys, so a setting with ID X is cached as
				/// "setting_X".
				/// </summary>
				private const string SettingCachePrefix = "setting_";


		public static void SetPollIntervalNodes(int pollInterval)
		{
		    SetPollInterval("Nodes", pollInterval);
		}

        public static void SetPollIntervalInterfaces(int pollInterval)
        {
            SetPollInterval("Interfaces", pollInterval);
        }

        public static void SetPollIntervalVolumes(int pollInterval)
        {
            SetPollInterval("Volumes", pollInterval);
        }
        
        public static void SetStatCollectionNodes(short statCollection)
        {
            SetStatCollection("Nodes", statCollection);

            // After the Nodes column is updated, this marks every NPM_NODES row with RowStatus 0
            // for rescheduling, but only when the feature manager allows interfaces.
            if (new RemoteFeatureManager().AllowInterfaces)
            {
                string strSQL = "UPDATE dbo.[NPM_NODES] SET Reschedule = 1 WHERE (RowStatus = 0)";
                using (SqlCommand cmd = SqlHelper.GetTextCommand(strSQL))
                {
                    SqlHelper.ExecuteNonQuery(cmd);
                }
            }
        }

        public static void SetStatCollectionInterfaces(short statCollection)
        {
            SetStatCollection("Interfaces", statCollection);
        }

        public static void SetStatCollectionVolumes(short statCollection)
        {
            SetStatCollection("Volumes", statCollection);
        }
       

		public static OrionSetting GetSetting(string settingID)
		{
			if (string.IsNullOrEmpty(settingID))
			{
				throw new ArgumentNullException("settingID");
			}

			// The cache lasts only for the current HTTP request; outside a request,
			// HttpContext.Current is null and every call queries the database.
			var setting = GetSettingFromCache(settingID);
			if (null != setting)
			{
				return setting;
			}

			// RTRIM lets stored IDs with trailing spaces match, and LIKE means the ID is matched
			// as a pattern.
			string strSQL = "SELECT * FROM Settings WHERE RTRIM(SettingID) LIKE @SettingID";

			using (SqlCommand cmd = SqlHelper.GetTextCommand(strSQL))
			{
				cmd.Parameters.AddWithValue("@SettingID", settingID);
				
				using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
				{
					if (reader.Read())
					{
						setting = GetSettingFromReader(reader);
						// The cache key uses the stored, trimmed ID, so later lookups hit the
						// cache only when the caller's ID matches that exactly.
						SetSettingToCache(setting);
						return setting;
					}
					myLog.DebugFormat("Could not locate setting with ID \"{0}\".", settingID);
					return null;
				}
			}
		}

        /// <summary>
        /// Forcefully reloads setting from database.
        /// </summary>
        /// <param name="settingID">Setting ID to be loaded</param>
        /// <param name="forceLoad">If set to <c>true</c> then setting is reloaded.</param>
        /// <returns></returns>
        public static OrionSetting GetSetting(string settingID, bool forceLoad)
        {
            if (forceLoad)
            {
                // Dropping the cached entry makes the following GetSetting read the row again.
                RemoveSettingFromCache(settingID);
            }

            return GetSetting(settingID);
        }

		public static void SetValue(string settingID, double valueToSet)
		{
			// The old setting is read first, perhaps from the cache, so the new value can be
			// compared with it after the update.
			var setting = GetSetting(settingID);

			// The cached entry is removed before the update so later reads in this request see the
			// new value.
			RemoveSettingFromCache(settingID);
			string query = "UPDATE Settings SET CurrentValue=@Value WHERE RTRIM(SettingID) LIKE @SettingID";

			using (SqlCommand cmd = SqlHelper.GetTextCommand(query))
			{
				cmd.Parameters.AddWithValue("@Value", valueToSet);
				cmd.Parameters.AddWithValue("@SettingID", settingID);

				int rows = SqlHelper.ExecuteNonQuery(cmd);
				// A count other than one is logged, not thrown, and no indication is sent.
				if (rows != 1)
				{
					myLog.ErrorFormat("Failure updating Setting \"{0}\"; rows updated: {1}.",
						settingID, rows);
				}
				else if((null != setting) && (Math.Abs(valueToSet - setting.SettingValue) > .0000001))
				{

					var pb = new PropertyBag();
					pb.Add("InstanceType", "Orion.Settings");
					pb.Add("SettingsID", settingID);
					pb.Add("CurrentValue", valueToSet);

					IndicationPublisher.CreateV3().ReportIndication(IndicationHelper.GetIndicationType(IndicationType.IndicationType_System_InstanceModified), IndicationHelper.GetIndicationProperties(), pb);
				}
			}
		}

		public static void SetDescriptionValue(string settingID, string valueToSet)
		{
			var setting = GetSetting(settingID);
			RemoveSettingFromCache(settingID);

			string query = "UPDATE Settings SET Description=@Value WHERE RTRIM(SettingID) LIKE @SettingID";

			using (SqlCommand cmd = SqlHelper.GetTextCommand(query))
			{
				cmd.Parameters.AddWithValue("@Value", valueToSet);
				cmd.Parameters.AddWithValue("@SettingID", settingID);

				int rows = SqlHelper.ExecuteNonQuery(cmd);
				if (rows != 1)
				{
					myLog.ErrorFormat("Failure updating Setting \"{0}\"; rows updated: {1}.",
						settingID, rows);
				}
				else if ((null != setting) && (setting.Description != valueToSet))
				{

					var pb = new PropertyBag();
					pb.Add("InstanceType", "Orion.Settings");
				    pb.Add("SettingsID", settingID);
					pb.Add("Description", valueToSet);

					IndicationPublisher.CreateV3().ReportIndication(IndicationHelper.GetIndicationType(IndicationType.IndicationType_System_InstanceModified), IndicationHelper.GetIndicationProperties(), pb);
				}
			}
		}


		private static OrionSetting GetSettingFromReader(IDataRecord reader)
		{
			string strSettingID = reader["SettingID"].ToString().Trim();
			string strName = reader["Name"].ToString().Trim();
			string strDesc = reader["Description"].ToString().Trim();
			string strUnits = reader["Units"].ToString().Trim();
			double dblMin = Convert.ToDouble(reader["Minimum"]);
			double dblMax = Convert.ToDouble(reader["Maximum"]);
			double dblValue = Convert.ToDouble(reader["CurrentValue"]);
			double dblDefault = Convert.ToDouble(reader["DefaultValue"]);

			return new OrionSetting(strSettingID, strName, strDesc, strUnits, dblMin, dblMax, dblValue, dblDefault);
		}

		private static OrionSetting GetSettingFromCache(string settingID)
		{
			if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Items.Contains(SettingCachePrefix + settingID))
			{
				return System.Web.HttpContext.Current.Items[SettingCachePrefix + settingID] as OrionSetting;
			}

			return null;
		}

		private static void SetSettingToCache(OrionSetting value)
		{
			if (System.Web.HttpContext.Current != null)
			{
				System.Web.HttpContext.Current.Items[SettingCachePrefix + value.SettingID] = value;
			}
		}

		private static void RemoveSettingFromCache(string settingID)
		{
			if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Items.Contains(SettingCachePrefix + settingID))
			{
				System.Web.HttpContext.Current.Items.Remove(SettingCachePrefix + settingID);
			}
		}

        private static void SetPollInterval(string tableName, int pollInterval)
        {
            SetSettingsValue(tableName, "PollInterval", pollInterval);
        }

        private static void SetStatCollection(string tableName, short statCollection)
        {
            SetSettingsValue(tableName, "StatCollection", statCollection);
        }

        private static void SetSettingsValue(string tableName, string columnName, object value)
        {
            SetSettingsValue(tableName, columnName, value, false, null);
        }        

        private static void SetSettingsValue(string tableName, string columnName, object value, bool keepCustomValues, object defaultValue)
        {
            // The value is put directly into the SQL text: table Nodes, column PollInterval and
            // value 300 give "UPDATE Nodes SET PollInterval = 300", which changes every row.
            string strSQL = string.Format("UPDATE {0} SET {1} = {2}", tableName, columnName, value);
            if (keepCustomValues)
            {
                // With keepCustomValues and default 120, this adds "WHERE PollInterval = 120", so
                // only rows still at the default get the new value.
                strSQL += string.Format(" WHERE {0} = {1}", columnName, defaultValue);
            }

            using (SqlCommand cmd = SqlHelper.GetTextCommand(strSQL))
            {
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        private static void SetMultipleSettingsValue(string tableName, ICollection<KeyValuePair<string, object>> fields)
        {
            // A null or empty field collection returns without running any SQL.
            if (fields == null || fields.Count == 0) return;
            StringBuilder updateCommandBuilder = new StringBuilder(string.Format("UPDATE {0} SET \r\n", tableName));
            foreach (var field in fields)
            {
                // Each pair becomes "Key = Value," in one SET list, for example "PollInterval =
                // 120,RediscoveryInterval = 30,".
                updateCommandBuilder.Append(string.Format("{0} = {1},", field.Key, field.Value));
            }
            //Remove last comma
            var strSQL = updateCommandBuilder.ToString();
            strSQL = strSQL.Remove(strSQL.LastIndexOf(','));

            using (SqlCommand cmd = SqlHelper.GetTextCommand(strSQL))
            {
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        public static void UpdateNodesMultiplePollingSetting(int rediscInterval, int pollInterval, bool keepCustomValues, int defRediscInterval, int defPollInterval)
        {
            // Without keepCustomValues both columns change on every row in one statement; with it,
            // each column is updated separately and only where it still equals its own default.
            if (!keepCustomValues)
            {
                SetMultipleSettingsValue("Nodes", new Dictionary<string, object>() { { "PollInterval", pollInterval }, { "RediscoveryInterval", rediscInterval } });
            }
            else
            {
                SetSettingsValue("Nodes", "PollInterval", pollInterval, true, defPollInterval);
                SetSettingsValue("Nodes", "RediscoveryInterval", rediscInterval, true, defRediscInterval);
            }
        }

        public static void UpdateInterfacesMultiplePollingSetting(int rediscInterval, int pollInterval, bool keepCustomValues, int defRediscInterval, int defPollInterval)
        {
            if (!keepCustomValues)
            {
                SetMultipleSettingsValue("Interfaces", new Dictionary<string, object>() { { "PollInterval", pollInterval }, { "RediscoveryInterval", rediscInterval } });
            }
            else
            {
                SetSettingsValue("Interfaces", "PollInterval", pollInterval, true, defPollInterval);
                SetSettingsValue("Interfaces", "RediscoveryInterval", rediscInterval, true, defRediscInterval);
            }
        }

        public static void UpdateVolumesMultiplePollingSetting(int rediscInterval, int pollInterval, bool keepCustomValues, int defRediscInterval, int defPollInterval)
        {
            if (!keepCustomValues)
            {
                SetMultipleSettingsValue("Volumes", new Dictionary<string, object>() { { "PollInterval", pollInterval }, { "RediscoveryInterval", rediscInterval } });
            }
            else
            {
                SetSettingsValue("Volumes", "PollInterval", pollInterval, true, defPollInterval);
                SetSettingsValue("Volumes", "RediscoveryInterval", rediscInterval, true, defRediscInterval);
            }
        }
	}

    /// <summary>
    /// Snapshot of one Settings row; every field except _value is fixed at construction.
    /// </summary>
    public class OrionSetting
    {
        readonly string _settingID;
        readonly string _name;
        readonly string _description;
        readonly string _units;
        readonly double _min;
        readonly double _max;
        readonly double _default;
        double _value;

        public string SettingID
        {
            get { return _settingID; }
        }

        public string Units
        {
            get { return _units; }
        }

        public string Description
        {
            get { return _description; }
        }

        public string Name
        {
            get { return _name; }
        }

        public double DefaultValue
        {
            get { return _default; }
        }

        public double SettingValue
        {
            get { return _value; }
        }

        public double Max
        {
            get { return _max; }
        }

        public double Min
        {
            get { return _min; }
        }

        /// <summary>
        /// Private, so instances come only from the internal constructor used by SettingsDAL.
        /// </summary>
        OrionSetting()
        {
            
        }

        internal OrionSetting(string pSettingID, string pName, string pDesc, string pUnits, double pMin, double pMax, double pValue, double pDefault)
        {
            this._settingID = pSettingID;
            this._name = pName;
            this._description = pDesc;
            this._units = pUnits;
            this._min = pMin;
            this._max = pMax;
            this._value = pValue;
            this._default = pDefault;
        }

        /// <summary>
        /// The database is written first through SettingsDAL.SetValue, which also clears the
        /// request cache and may publish an indication; _value is then set even if SetValue only
        /// logged a row-count failure, because SetValue does not throw for that.
        /// </summary>
        public void SaveSetting(double val)
        {
            SettingsDAL.SetValue(_settingID, val);
            _value = val;
        }
    }
}
