/*
 * Converts between DiscoveryConfiguration objects and DiscoveryProfileEntry rows. Plugins that
 * implement IDiscoveryPluginConfigurationStoreExtension get a turn to load or store their own
 * parts. CreateNewConfiguration inserts a placeholder profile, writes the new ID back into the
 * configuration, and then calls StoreDiscoveryConfiguration to fill in the remaining fields. For
 * that reason the configuration must arrive without a ProfileID. Units change between the two
 * shapes: SNMP and search timeouts are stored in milliseconds, the repeat interval in seconds, and
 * the job timeout and schedule frequency in minutes. The class also lists every profile ID and
 * checks whether a profile has a job.
 */
using System;
using System.Collections.Generic;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Discovery.DataAccess;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.Enums;
using ValteMex.Orion.Discovery.Contract.DiscoveryPlugin;
using DiscoveryConfiguration = ValteMex.Orion.Core.Common.Models.DiscoveryConfiguration;

namespace ValteMex.Orion.Core.Discovery.DAL
{
    public class DiscoveryProfileDAL : IDiscoveryDAL
    {
        public int CreateNewConfiguration(DiscoveryConfiguration configuration, out List<int> affectedCredentials)
        {
            // The ID is assigned by the insert below, so a configuration that already carries one
            // is rejected.
            if (configuration.ProfileID.HasValue)
                throw new ArgumentException("Property configuration.ProfileID has a value.");

            string pluginConfigurations = ((DiscoveryConfigurationBase) configuration).PluginConfigurations.ToXml();
            bool disableICMP = configuration.DisableICMP;

            // Only the plugin XML, DisableICMP, IsHidden and IsAutoImport come from the
            // configuration at this point. The other values are placeholders, and most are
            // overwritten by the StoreDiscoveryConfiguration call below.
            DiscoveryProfileEntry entry = DiscoveryProfileEntry.Insert(string.Empty, string.Empty, 0, DateTime.MaxValue,
                0, new DiscoveryComplexStatus(DiscoveryStatus.Unknown, string.Empty), Guid.Empty, 0, 0, 0, 0, 0, 0, false,
                false, true, false, false, DiscoverySelectionMethod.Undefined, 0, DateTime.MinValue, 0, false, pluginConfigurations,
                disableICMP, configuration.IsHidden, configuration.IsAutoImport);

            if (entry == null)
                throw new Exception("Unable to create profile.");

            // Must be set before StoreDiscoveryConfiguration, which requires ProfileID and loads
            // the row by it.
            configuration.ProfileID = entry.ProfileID;


            // Returns the distinct credential IDs the plugins reported while storing.
            affectedCredentials = StoreDiscoveryConfiguration(configuration);
            return entry.ProfileID;
        }

        public DiscoveryConfiguration GetDiscoveryConfiguration(int profileID)
        {
            DiscoveryProfileEntry entry = DiscoveryProfileEntry.GetProfileByID(profileID);
            if (entry == null)
                throw new Exception(string.Format("Requested profile {0} not found.", profileID));

            DiscoveryConfiguration configuration = new DiscoveryConfiguration();
            configuration.Name = entry.Name;
            configuration.Description = entry.Description;
            configuration.ProfileID = profileID;
            configuration.EngineID = entry.EngineID;
            configuration.Status = entry.Status;
            configuration.SnmpRetries = entry.SNMPRetries;
            // SNMPTimeout is held in milliseconds; for example, 2500 becomes 2.5 seconds.
            configuration.SnmpTimeout = new TimeSpan(0, 0, 0, 0, entry.SNMPTimeout);
            configuration.SearchTimeout = new TimeSpan(0, 0, 0, 0, entry.SearchTimeout);
            // RepeatInterval is held in seconds and must fit an int here, or Convert.ToInt32
            // throws OverflowException.
            configuration.RepeatInterval = new TimeSpan(0, 0, Convert.ToInt32(entry.RepeatInterval));
            configuration.HopCount = entry.HopCount;
            configuration.SipSocket = entry.SIPPort;
            configuration.LastRun = entry.LastRun;
            configuration.JobID = entry.JobID;
            configuration.RuntimeInSeconds = entry.RuntimeInSeconds;
            configuration.DuplicateNodes = entry.DuplicateNodes;
            configuration.OperationallyUp = entry.ImportUpInterface;
            configuration.OperationallyDown = entry.ImportDownInterface;
            configuration.Shutdown = entry.ImportShutdownInterface;
            configuration.SelectionMethod = entry.SelectionMethod;
            // JobTimeout and ScheduleRunFrequency are held in whole minutes.
            configuration.JobTimeout = new TimeSpan(0, entry.JobTimeout, 0);
            configuration.ScheduleRunAtTime = entry.ScheduleRunAtTime;
            configuration.ScheduleRunFrequency = new TimeSpan(0, entry.ScheduleRunFrequency, 0);
            configuration.ActiveProfile = entry.Active;
			// MyAddress is never loaded from the row and is always empty after this call.
			configuration.MyAddress = string.Empty;
            // pluginConfigurations are stored as a xml data in database in DiscoveryProfileEntry.PluginConfigurations
            // convert xml in database to DiscoveryPluginItems and assign this to discovery configuration
            ((DiscoveryConfigurationBase) configuration).PluginConfigurations =
                new DiscoveryPluginItems<DiscoveryPluginConfigurationBase>(entry.PluginConfigurations);

            // Plugins run in the order from GetOrderedDiscoveryPlugins, after the base fields and
            // the plugin XML are set, so they can read them.
            foreach (IDiscoveryPlugin plugin in DiscoveryHelper.GetOrderedDiscoveryPlugins())
            {
                if (plugin is IDiscoveryPluginConfigurationStoreExtension)
                    ((IDiscoveryPluginConfigurationStoreExtension) plugin).LoadDiscoveryConfiguration(configuration);
            }

            // DisableICMP is kept in the SNMPOnly column. These three assignments come after the
            // plugins, so any plugin change to them is overwritten.
            configuration.DisableICMP = entry.SNMPOnly;
            configuration.IsHidden = entry.IsHidden;
            configuration.IsAutoImport = entry.IsAutoImport;

            return configuration;
        }

        public List<int> StoreDiscoveryConfiguration(DiscoveryConfiguration configuration)
        {
            if (configuration == null)
                throw new ArgumentNullException("configuration");
            if (configuration.ProfileID == null)
                throw new ArgumentNullException("configuration.ProfileID");

            DiscoveryProfileEntry entry = DiscoveryProfileEntry.GetProfileByID(configuration.ProfileID.Value);
            if (entry == null)
                throw new Exception(string.Format("Requested profile {0} not found.", configuration.ProfileID));

            entry.Name = configuration.Name;
            entry.Description = configuration.Description;
            entry.EngineID = configuration.EngineID;
            entry.Status = configuration.Status;
            entry.SNMPRetries = (short) configuration.SnmpRetries;
            // TimeSpan.MinValue means unset and is stored as 0. Other values become short
            // milliseconds, so anything above 32767 ms (about 32.7 s) makes Convert.ToInt16 throw
            // OverflowException.
            entry.SNMPTimeout = configuration.SnmpTimeout == TimeSpan.MinValue ? (short) 0 : Convert.ToInt16(configuration.SnmpTimeout.TotalMilliseconds);
            entry.SearchTimeout = configuration.SearchTimeout == TimeSpan.MinValue ? (short)0 : Convert.ToInt16(configuration.SearchTimeout.TotalMilliseconds);
            // The cast to long drops fractions; for example, 90.7 seconds is stored as 90.
            entry.RepeatInterval = configuration.RepeatInterval == TimeSpan.MinValue ? 0 : (long)configuration.RepeatInterval.TotalSeconds;
            // Convert.ToByte throws OverflowException for hop counts outside 0–255.
            entry.HopCount = Convert.ToByte(configuration.HopCount);
            entry.SIPPort = configuration.SipSocket;
            entry.LastRun = configuration.LastRun;
            entry.JobID = configuration.JobID;
            entry.RuntimeInSeconds = configuration.RuntimeInSeconds;
            entry.DuplicateNodes = configuration.DuplicateNodes;
            entry.ImportUpInterface = configuration.OperationallyUp;
            entry.ImportDownInterface = configuration.OperationallyDown;
            entry.ImportShutdownInterface = configuration.Shutdown;
            entry.SelectionMethod = configuration.SelectionMethod;
            // Convert.ToInt32 rounds half to even; for example, 90 seconds is 1.5 minutes, which
            // is stored as 2.
            entry.JobTimeout = Convert.ToInt32(configuration.JobTimeout.TotalMinutes);
            entry.ScheduleRunAtTime = configuration.ScheduleRunAtTime;
            entry.ScheduleRunFrequency = Convert.ToInt32(configuration.ScheduleRunFrequency.TotalMinutes);
            entry.Active = configuration.ActiveProfile;

            List<int> allCredentialIDs = new List<int>();
            // Builds the union of credential IDs from all store-capable plugins. It keeps the
            // first-seen order and drops duplicates; for example, results [3,5] and [5,8] give
            // [3,5,8].
            foreach (IDiscoveryPlugin plugin in DiscoveryHelper.GetOrderedDiscoveryPlugins())
            {
                if (plugin is IDiscoveryPluginConfigurationStoreExtension)
                {
                    foreach (int credID in ((IDiscoveryPluginConfigurationStoreExtension) plugin).StoreDiscoveryConfiguration(configuration))
                    {
                        if (!allCredentialIDs.Contains(credID))
                            allCredentialIDs.Add(credID);
                    }
                }
            }

            // save plugin configurations to database as xml data
            entry.PluginConfigurations = ((DiscoveryConfigurationBase) configuration).PluginConfigurations.ToXml();
            // DisableICMP is persisted as SNMPOnly, the reverse of the mapping in
            // GetDiscoveryConfiguration.
            entry.SNMPOnly = configuration.DisableICMP;
            entry.IsHidden = configuration.IsHidden;
            entry.IsAutoImport = configuration.IsAutoImport;

            // Changes to the profile row are written only here, after every plugin has stored its
            // part.
            entry.Update();
            return allCredentialIDs;
        }

        public List<int> GetAllProfileIDs()
        {
            // Reads every profile ID as an int from column 0. An empty table gives an empty list.
            const string sql = "SELECT [ProfileID] FROM [dbo].[DiscoveryProfiles]";
            var ret = new List<int>();
            using (var cmd = SqlHelper.GetTextCommand(sql))
            {
                using (var reader = SqlHelper.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        ret.Add(reader.GetInt32(0));
                    }
                }
            }
            return ret;
        }

        public bool IsProfileScheduled(int profileID)
        {
            // A profile counts as scheduled when its row exists and its JobID differs from the
            // empty GUID.
            const string sql = "SELECT * FROM [dbo].[DiscoveryProfiles] WHERE [ProfileID] = @ProfileID AND JobID <> @JobID";
            return SqlHelper.ExecuteExistsParams(sql, new System.Data.SqlClient.SqlParameter("@ProfileID", profileID), new System.Data.SqlClient.SqlParameter("@JobID", Guid.Empty));
        }
    }
}
