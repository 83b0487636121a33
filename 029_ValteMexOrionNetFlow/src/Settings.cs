/*
 * Supplies the NetFlow service's settings from three sources: values cached from the global
 * settings store, entries in the application configuration file, and fixed constants. Getters of
 * store-backed values call RefreshSettings when RefreshNeeded reports the cache is older than 60
 * seconds, so the first read after start-up, or after a minute, reloads every cached field at
 * once. Configuration-file reads go through GetInt, GetBool and GetEnum, which fetch the section
 * as a Hashtable on each call and fall back to a default on a missing or unreadable value. The
 * explicit INetFlowSettings members forward to the static properties, so instance users see the
 * same refreshed values.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.Orion.NetFlow.TopXXProcessing;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// set of hard coded constant values and properties that read from Orion settings or from the configuration file
    /// </summary>
    internal class Settings : INetFlowSettings
    {
        /// <summary>
        /// Only GetEnum logs through this, to report parse failures.
        /// </summary>
        private static Log _log = new Log();
        
        /// <summary>
        /// The static cache fields below are written only by RefreshSettings and read by their
        /// matching getters; they hold type defaults until the first refresh.
        /// </summary>
        private static bool _enableAutoAddSources;
        
        private static bool _retainUnmonitoredPortData;

        private static bool _databaseMaintenanceEnabled;

        private static int _databaseMaintenanceFlowCorrelationCleanUpPeriod;

        private static int _databaseMaintenancePeriod;

        private static bool _databaseMaintenanceShrinkOnlyLogFile;

        /// <summary>
        /// Kept as the raw string from the store; nothing here parses or validates it.
        /// </summary>
        private static string _databaseMaintenanceExecutionTime;

        private static int _databaseRetainUncompressedDataIn15MinuteIncrements;

        private static bool _dnsResolverUserNetbios;

        private static bool _dnsPersistEnabled;

        private static int _dnsCacheExpirationDays;

        private static int _dnsCacheExpirationDaysNotResolved;

        private static int _dataReductionKeepTopPercentage;

        private static bool _retainUnmanagedInterfaceData;

        /// <summary>
        /// Days from RetainCompressedDataInDays converted to a TimeSpan at refresh time; exposed as
        /// CacheDeleteDays.
        /// </summary>
        private static TimeSpan _keepcompressedData;

        // default for these properties must follow db schema (currently it's false)
        private static bool _disableSearchByAddress;
        /// <summary>
        /// Stored inverted: it is true when the store's SearchByPortAccelerationEnabled is false.
        /// </summary>
        private static bool _disableSearchByPort;

        private static bool _cbQoSEnabled;

        private static int _cbQoSPollingInterval;

        /// <summary>
        /// Per-category counts read from the TopXXAggregationTopToFlush settings and passed through
        /// unchanged.
        /// </summary>
        private static int _topEndpointsToFlush;
        private static int _topApplicationsToFlush;
        private static int _topConversationsToFlush;

        //aggregators
        private static bool _topXXAggregationEnabled;
        /// <summary>
        /// These ints pass through from the store without conversion; only the names hint at units
        /// such as hours or minutes.
        /// </summary>
        private static int _topXXAggregationFlushingInterval;
        private static int _topXXAggregationAggregatingInterval;
        private static int _topXXAggregationTopToAdd;
        /// <summary>
        /// Kept as raw text; the TopXXAggregationFlushingAlgorithm getter maps it to the enum on
        /// every read.
        /// </summary>
        private static string _topXXAggregationFlushingAlgorithm;
        private static int _topXXAggregationDataRetentionIntervalInHours;
        private static int _topXXAggregationDataCleanUpPeriodInMinutes;

        /// <summary>
        /// Starting at DateTime.MinValue makes RefreshNeeded true on first access, so no explicit
        /// load is needed before the getters are used.
        /// </summary>
        private static DateTime _lastUpdate = DateTime.MinValue;

        internal static bool RefreshNeeded
        {
            get
            {
                // Example: a refresh at 10:00:00 makes this true from just after 10:01:00. The
                // window is fixed at 60 seconds, and the comparison uses local time.
                if (_lastUpdate.AddSeconds(60) < DateTime.Now)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Loads every store-backed value with one GlobalSettingsDAL call and overwrites all cached
        /// fields. _lastUpdate is stamped only at the end, so if the load or any read throws,
        /// fields assigned before the failure keep their new values and the next getter call tries
        /// again.
        /// </summary>
        internal static void RefreshSettings()
        {
            var dalSettings = GlobalSettingsDAL.GetAllGlobalSetting();

            _enableAutoAddSources = dalSettings.GetBool("AutoAddSources");
            _retainUnmonitoredPortData = dalSettings.GetBool("RetainUnmonitoredPortsData");

            // databaseMaintence settings
            _databaseMaintenanceEnabled = dalSettings.GetBool("DatabaseMaintenanceEnabled");
            _databaseMaintenanceExecutionTime = dalSettings.GetString("DatabaseMaintenanceExecutionTime");
            _databaseMaintenanceFlowCorrelationCleanUpPeriod = dalSettings.GetInt("DatabaseMaintenanceFlowCorrelationCleanUpPeriod");
            _databaseMaintenancePeriod = dalSettings.GetInt("DatabaseMaintenancePeriod");
            _databaseMaintenanceShrinkOnlyLogFile = dalSettings.GetBool("DatabaseMaintenanceShrinkOnlyLogFile");

            _keepcompressedData = TimeSpan.FromDays(dalSettings.GetInt("RetainCompressedDataInDays"));
            // Passed through as a count of 15-minute increments with no conversion; a value of 4
            // covers one hour.
            _databaseRetainUncompressedDataIn15MinuteIncrements = dalSettings.GetInt("RetainUncompressedDataIn15MinuteIncrements");

            _dnsResolverUserNetbios = dalSettings.GetBool("DnsResolverUseNetbiosFunction");

            _dnsPersistEnabled = dalSettings.GetBool("DnsPersistEnabled");
            // Day counts are kept as ints here and turned into TimeSpan values by the getters.
            _dnsCacheExpirationDays = dalSettings.GetInt("CacheExpirationDays");
            _dnsCacheExpirationDaysNotResolved = dalSettings.GetInt("CacheExpirationDaysNotResolved");

            _retainUnmanagedInterfaceData = dalSettings.GetBool("RetainUnmanagedInterfaceData");
            // Clamps the stored percentage to 0..100: a stored 150 becomes 100 and -5 becomes 0.
            _dataReductionKeepTopPercentage = Math.Min(100, Math.Max(dalSettings.GetInt("SmartFilteringKeepTopPercentage"), 0));
            _disableSearchByAddress = dalSettings.GetBool("SearchByAddressDisabled");
            _disableSearchByPort = !dalSettings.GetBool("SearchByPortAccelerationEnabled");

            // These two reads pass their own defaults, true and 300, to the store reader; the
            // other reads use the overload without a default.
            _cbQoSEnabled = dalSettings.GetBool("CBQoSEnabled", true);
            _cbQoSPollingInterval = dalSettings.GetInt("CBQoSPollingInterval", 300);

            _topEndpointsToFlush = dalSettings.GetInt("TopXXAggregationTopToFlushEndpoints");
            _topApplicationsToFlush = dalSettings.GetInt("TopXXAggregationTopToFlushApplications");
            _topConversationsToFlush = dalSettings.GetInt("TopXXAggregationTopToFlushConversations");

            _topXXAggregationEnabled = dalSettings.GetBool("TopXXAggregationEnabled");
            _topXXAggregationFlushingInterval = dalSettings.GetInt("TopXXAggregationFlushingInterval");
            _topXXAggregationAggregatingInterval = dalSettings.GetInt("TopXXAggregationAggregatingInterval");
            _topXXAggregationTopToAdd = dalSettings.GetInt("TopXXAggregationTopToAdd");
            _topXXAggregationFlushingAlgorithm = dalSettings.GetString("TopXXAggregationFlushingAlgorithm");
            _topXXAggregationDataRetentionIntervalInHours = dalSettings.GetInt("TopXXAggregationDataRetentionIntervalInHours");
            _topXXAggregationDataCleanUpPeriodInMinutes = dalSettings.GetInt("TopXXAggregationDataCleanUpPeriodInMinutes");

            _lastUpdate = DateTime.Now;
        }

        /// <summary>
        /// Each store-backed getter follows the same pattern of refreshing if stale and then
        /// returning the cached field, so reading any one of them can trigger a full reload.
        /// </summary>
        public static int SmartFilteringKeepTopPercentage
        {
            get
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }

                return _dataReductionKeepTopPercentage;
            }
        }

        public static bool RetainUnmanagedInterfaceData
        {
            get
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }

                return _retainUnmanagedInterfaceData;
            }
        }

        public static int RetainUncompressedDataIn15MinuteIncrements
        {
            get
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }

                return _databaseRetainUncompressedDataIn15MinuteIncrements;
            }
        }

        public static bool DatabaseMaintenanceEnabled
        {
            get
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }
                return _databaseMaintenanceEnabled;
            }
        }

        public static int DatabaseMaintenanceFlowCorrelationCleanUpPeriod
        {
            get
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }
                return _databaseMaintenanceFlowCorrelationCleanUpPeriod;
            }
        }

        public static int DatabaseMaintenancePeriod
        {
            get
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }
                return _databaseMaintenancePeriod;
            }
        }

        public static bool DatabaseMaintenanceShrinkOnlyLogFile
        {
            get
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }
                return _databaseMaintenanceShrinkOnlyLogFile;
            }
        }

        public static string DatabaseMaintenanceExecutionTime
        {
            get
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }
                return _databaseMaintenanceExecutionTime;
            }
        }
                        
        /// <summary>
        /// The TimeSpan constants from here on are fixed in code and ignore both the store and the
        /// configuration file.
        /// </summary>
        public static TimeSpan RefreshKeepAliveTimer
        {
            get { return TimeSpan.FromSeconds(30); }
        }
        
        public static TimeSpan RefreshServicePortsCacheTimer
        {
            get { return TimeSpan.FromMinutes(1); }
        }

        public static TimeSpan RefreshFlowVersionNodeCache
        {
            get { return TimeSpan.FromMinutes(1); }
        }

        public static TimeSpan RefreshNodeCacheTimer
        {
            get { return TimeSpan.FromSeconds(15); }
        }

        public static TimeSpan NodeCacheExpireTimeMinutes
        {
            get { return TimeSpan.FromMinutes(5); }
        }
        
        public static TimeSpan UnmanagedNodeCacheExpireTimeMinutes
        {
            get { return TimeSpan.FromMinutes(3); }
        }

        public static TimeSpan RefreshLicensedNodeCacheTimer
        {
            get { return TimeSpan.FromSeconds(10); }
        }

        public static TimeSpan LicensedNodeCacheExpireTimeMinutes
        {
            get { return TimeSpan.FromMinutes(30); }
        }

        public static TimeSpan CleanupNodeInterfaceCacheInterval
        {
            get { return TimeSpan.FromSeconds(15); }
        }

        public static TimeSpan RefreshNodeInterfaceCacheManagedStateInterval
        {
            get { return TimeSpan.FromMinutes(1); }
        }

        public static TimeSpan NodeInterfaceIDCacheExpireTimeMinutes
        {
            get { return TimeSpan.FromMinutes(5); }
        }

        public static TimeSpan NodeInterfaceIDCacheExpireTimeMinutesUnManaged
        {
            get { return TimeSpan.FromMinutes(3); }
        }
        public static TimeSpan CollapseTime
        {
            get { return TimeSpan.FromMinutes(1); }
        }

        public static TimeSpan TruncateTime
        {
            get { return TimeSpan.FromSeconds(6); }
        }

        public static TimeSpan UpdateAverageCounters
        {
            get { return TimeSpan.FromSeconds(3); }
        }

        /// <summary>
        /// The database timeouts are plain integers with no unit in the type; the values 30, 60 and
        /// 120 step up from normal to extra long.
        /// </summary>
        public static int DBTimeOutExtraLong
        {
            get { return 120; }
        }

        public static int DBTimeOut
        {
            get { return 30; }
        }

        public static int DbTimeOutLong
        {
            get { return 60; }
        }

        public static int UpdatePDUStatsPeriod
        {
            get { return 1; }
        }

        /// <summary>
        /// Returns the cached DnsPersistEnabled value rather than a separate setting.
        /// </summary>
        public static bool NameResolvingEnabled
        {
            get
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }

                return _dnsPersistEnabled;
            }
        }

        /// <summary>
        /// Converts the stored day count to a TimeSpan on every read; a stored 7 gives seven days.
        /// </summary>
        public static TimeSpan CacheExpirationDays
        {
            get
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }

                return TimeSpan.FromDays(_dnsCacheExpirationDays);
            }
        }

        public static TimeSpan CacheExpirationDaysNotResolved
        {
            get
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }

                return TimeSpan.FromDays(_dnsCacheExpirationDaysNotResolved);
            }
        }

        /// <summary>
        /// Read from the nameResolver configuration section on each call, falling back to 60 when
        /// the section or key is absent or unparsable.
        /// </summary>
        public static int RefreshNameResolverSettingTimer
        { 
            get { return GetInt("nameResolver", "refreshSetting", 60); }
        }

        public static bool DisableSearchByAddress
        {
            get
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }

                return _disableSearchByAddress;
            }
        }

        public static bool DisableSearchByPort
        {
            get
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }

                return _disableSearchByPort;
            }
        }


        public static int CheckCacheExpirationTimer
        {
            get { return 12; }
        }
        
        #region =============================== Service Settings

        // File name for TLD Registry Key file
        public static string TLDomainFileName
        {
            get { return "TLDomain.cfg"; }
        }

        // refresh interval to refresh cache containing ToSID
        public static int RefreshToSIDTimer
        {
            // In milliseconds: 1 * 60 * 1000 is 60000, one minute. The int properties named Timer
            // in this region use milliseconds, unlike the TimeSpan properties above.
            get
            {
                // run every minute
                return 1 * 60 * 1000;
            }
        }

        // refresh interval to refresh cache containing monitored protocols
        public static int RefreshMonitoredProtocolIDTimer
        {
            get
            {
                // run every minute
                return 1 * 60 * 1000;
            }
        }

        // refresh interval for keeping collectors alive in database cache
        public static int FlowCollectorKeepAliveTimer
        {
            get
            {
                // refresh every 30 seconds
                return 30 * 1000;
            }
        }

        // refresh interval. when is tld update list updated?
        public static int RefreshTLDomainCListTimer
        {
            // 5 * 60 * 1000 is 300000 milliseconds, five minutes.
            get { return 5 * 60 * 1000; }
        }

        // refresh interval for flow stats cache containing node IPs whith associated packets
        public static int RefreshFlowStatsIPCacheTimer
        {
            get { return 1 * 60 * 1000; }
        }

        // refresh interval for list of packet factories
        public static int RefreshPacketFactoriesListTimer
        {
            get { return 60 * 1000; }
        }

        // maximum concurrent resolution count where syncronization occurs when
        // number or resolution is exceeded
        public static int MaxConcurrentNameResolution
        {
            get
            {
                return 25;
            }
        }

        // time when compression engine waits for next trying of compression
        public static TimeSpan CompressionEngineTimeout
        {
            get { return TimeSpan.FromMinutes(5); }
        }

        public static int MaxNumberOfUnmanagedNodeInterfaceWarnings
        {
            // do not go to console more than N times
            get { return 1; }
        }

        public static int MaxNumberOfUnmanagedNodeWarnings
        {
            // do not go to console more than N times
            get { return 1; }
        }

        public static int MaxNumberOfNonPrimaryIpAddressWarnings
        {
            // do not go to noe management page more than N times
            get { return 1; }
        }
        #endregion

        #region =============================== Service Settings

        /// <summary>
        /// Returns the compressed-data retention from RetainCompressedDataInDays, already a
        /// TimeSpan; a stored 30 gives 30 days.
        /// </summary>
        public static TimeSpan CacheDeleteDays
        {
            get 
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }

                return _keepcompressedData;
            }
        }

        /// <summary>
        /// NetFlow received from unmanaged element, create it
        /// </summary>
        public static bool IsAutoAddSources
        {
            get 
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }

                return _enableAutoAddSources; 
            }
        }

        /// <summary>
        /// Resolve hostname using netbios (SMB TCP 139)
        /// </summary>
        public static bool DnsResolverUserNetbios
        {
            get 
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }

                return _dnsResolverUserNetbios; 
            }
        }

        public static bool RetainUnmonitoredPortsData
        {
            get 
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }

                return _retainUnmonitoredPortData; 
            }
        }

        /// <summary>
        /// Presumes, that always service port is on the same side as ip-address
        /// </summary>
        public static bool KeepPortsWithOriginalPort
        {
            // Fixed at true in code; the interface member below exposes this constant.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Read from the workflowmgr section of the configuration file, and false when absent.
        /// </summary>
        public static bool ProcessUnmanagedNodes
        {
            get { return GetBool("workflowmgr", "ProcessUnmanagedNodes", false); }
        }

        public static bool TopXXAggregationEnabled
        {
            get 
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }

                return _topXXAggregationEnabled; 
            }
        }

        public static int TopXXAggregationFlushingInterval
        {
            get 
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }

                return _topXXAggregationFlushingInterval; 
            }
        }

        public static int TopXXAggregationAggregationInterval
        {
            get 
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }

                return _topXXAggregationAggregatingInterval; 
            }
        }


        public static int TopXXAggregationTopToAdd
        {
            get 
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }

                return _topXXAggregationTopToAdd; 
            }
        }

        public static int TopXXAggregationTopApplicationsToFlush
        {
            get 
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }

                return _topApplicationsToFlush; 
            }
        }

        public static int TopXXAggregationTopConversationsToFlush
        {
            get 
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }

                return _topConversationsToFlush; 
            }
        }

        public static int TopXXAggregationTopEndpointsToFlush
        {
            get 
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }

                return _topEndpointsToFlush; 
            }
        }

        /// <summary>
        /// Only text that exactly matches an enum name reaches Enum.Parse, so this getter does not
        /// throw. A different case, null, or a numeric string all fall back to
        /// LastIntervalFromBuffer; for example "lastintervalfrombuffer" in lower case also yields
        /// the fallback.
        /// </summary>
        public static FlushingAlgorithm TopXXAggregationFlushingAlgorithm
        {
            get
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }

                return Enum.GetNames(typeof(FlushingAlgorithm)).Contains(_topXXAggregationFlushingAlgorithm)
                    ? (FlushingAlgorithm)Enum.Parse(typeof(FlushingAlgorithm), _topXXAggregationFlushingAlgorithm)
                    : FlushingAlgorithm.LastIntervalFromBuffer;
            }
        }

        public static int TopXXAggregationDataRetentionIntervalInHours
        {
            get 
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }

                return _topXXAggregationDataRetentionIntervalInHours; 
            }
        }

        public static int TopXXAggregationDataCleanUpPeriodInMinutes
        {
            get 
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }

                return _topXXAggregationDataCleanUpPeriodInMinutes; 
            }
        }

        public static bool CBQoSEnabled
        {
            get
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }

                return _cbQoSEnabled;
            }
        }

        /// <summary>
        /// These cbQoS switches come only from the configuration file, while CBQoSEnabled and the
        /// poll interval come from the store.
        /// </summary>
        public static bool CBQoSNTAPollerEnabled
        {
            get { return GetBool("cbQoS", "ntaPollerEnabled", false); }
        }

        public static int CBQoSNTAPollInterval
        {
            get
            {
                if (RefreshNeeded)
                {
                    RefreshSettings();
                }

                return _cbQoSPollingInterval;
            }
        }

        public static bool CBQoSUseReplayFromFile
        {
            get { return GetBool("cbQoS", "useReplayFromFile", false); }
        }

        public static int CbqosPollerChangeWatchInterval
        {
            get { return GetInt("cbQoS", "pollerChangeWatchInterval", 300); }
        }

        public static int CbqosJobResultsTTL
        {
            get { return GetInt("cbQoS", "jobResultsTTL", 60); }
        }

        public static int SnmpPollerJobInitialWaitSpread
        {
            get { return GetInt("snmpPoller", "jobInitialWaitSpread", 120); }
        }

        public static int PageLoadStatsKeepTopCount
        {
            get { return GetInt("pageLoadStats", "keepTopCount", 5000); }
        }

        public static int AutoSynchronizeCustomPollersPeriod
        {
            get { return 10; }
        }

        [Obsolete("Use settings from GlobalSettingsDALCached")]
        public static int RowsToFetchForNameResolutionCount
        {
            get { return GetInt("nameResolver", "rowsToFetchForNameResolutionCount", 200); }
        }

        /// <summary>
        /// The migrationConfig keys below come only from the configuration file, each with its own
        /// default when absent.
        /// </summary>
        public static bool MigrationDelayed
        {
            get { return GetBool("migrationConfig", "delayed", false); }
        }

        public static int MigrationPacketSize
        {
            get { return GetInt("migrationConfig", "packetSize", 10000); }
        }

        public static int MigrationProgressNotification
        {
            get { return GetInt("migrationConfig", "progressPercentageNotification", 1); }
        }

        public static int MigrationProgressToShrinkFileGroup
        {
            get { return GetInt("migrationConfig", "progressPercentageToShrinkFileGroup", 40); }
        }

        public static int MigrationProgressToShrinkLog
        {
            get { return GetInt("migrationConfig", "progressPercentageToShrinkLog", 5); }
        }

        public static int DatabaseDefaultTransactionPortion
        {
            get { return GetInt("databaseConfig", "defaultTransactionPortion", 1000); }
        }

        public static TimeSpan ResetUnknownTrafficNotificationsPollPeriod
        {
            get { return TimeSpan.FromSeconds(10); }
        }

        /// <summary>
        /// Any failure is swallowed and defaultValue returned: a missing section, a section that
        /// fails the Hashtable cast, or a value that Convert.ToInt32 rejects as malformed or out of
        /// range. For example, "abc" gives defaultValue and "42" gives 42.
        /// </summary>
        public static int GetInt(string section, string key, int defaultValue)
        {
            int ival = defaultValue;
            try
            {
                // The cast throws for a section whose handler returns something other than a
                // Hashtable, and the catch turns that into the default.
                Hashtable conf = (Hashtable) ConfigurationManager.GetSection(section);
                if (conf != null && conf.ContainsKey(key))
                {
                    ival = Convert.ToInt32(conf[key]);
                }
            }
            catch
            {

            }
            return ival;
        }

        /// <summary>
        /// Accepts "true" or "false" in any case through bool.TryParse, as well as "1" or "0".
        /// Because bool.TryParse sets its out value to false on failure, any other text such as "2"
        /// or "yes" yields false rather than defaultValue. A missing key, a missing section or a
        /// non-string value yields defaultValue.
        /// </summary>
        public static bool GetBool(string section, string key, bool defaultValue)
        {
            bool val = defaultValue;
            try
            {
                Hashtable conf = (Hashtable)ConfigurationManager.GetSection(section);
                if (conf != null && conf.ContainsKey(key))
                {
                    // A non-string value makes this cast throw before TryParse runs, so val keeps
                    // defaultValue.
                    string sval = (string) conf[key];
                    if (!bool.TryParse(sval, out val))
                    {
                        int ival = 0;
                        if (int.TryParse(sval, out ival))
                        {
                            if (ival == 1)
                            {
                                val = true;
                            }
                            else if (ival == 0)
                            {
                                val = false;
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            return val;
        }

        /// <summary>
        /// Unlike GetInt and GetBool, this logs failures. Enum.Parse here ignores case, and it also
        /// accepts a numeric string even when no member has that value.
        /// </summary>
        public static T GetEnum<T>(string section, string key, T defaultValue)
        {
            T val = defaultValue;
            try
            {
                Hashtable conf = (Hashtable)ConfigurationManager.GetSection(section);
                if (conf != null && conf.ContainsKey(key))
                {
                    string sval = (string)conf[key];
                    val = (T) Enum.Parse(typeof(T), sval, true);
                }
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("Throw exception during parsing enum from configuration: {0}", ex.ToString());
            }

            return val;
        }

        #endregion

        #region INetFlowSettings Members

        /// <summary>
        /// The explicit interface members forward to the static properties, so code holding an
        /// INetFlowSettings shares the same cache and refresh behaviour as static callers.
        /// </summary>
        bool INetFlowSettings.RetainUnmanagedInterfaceData
        {
            get { return RetainUnmanagedInterfaceData; }
        }

        bool INetFlowSettings.RetainUnmonitoredPortsData
        {
            get { return RetainUnmonitoredPortsData; }
        }

        bool INetFlowSettings.KeepPortsWithOriginalPort
        {
            get { return KeepPortsWithOriginalPort; }
        }

        bool INetFlowSettings.IsAutoAddSources
        {
            get { return IsAutoAddSources; }
        }

        int INetFlowSettings.MaxNumberOfUnmanagedNodeWarnings
        {
            get { return MaxNumberOfUnmanagedNodeWarnings; }
        }

        int INetFlowSettings.MaxNumberOfUnmanagedNodeInterfaceWarnings
        {
            get { return MaxNumberOfUnmanagedNodeInterfaceWarnings; }
        }

        #endregion
    }
}
