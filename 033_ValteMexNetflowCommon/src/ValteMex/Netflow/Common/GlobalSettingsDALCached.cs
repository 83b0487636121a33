/*
 * Serves global settings from one shared copy of the NetFlowGlobalSettings table, held in static
 * fields and reloaded through GlobalSettingsDAL.GetAllGlobalSetting when a read finds the copy
 * missing or at least a minute old. Every typed property goes through the locked Settings getter,
 * so the first read after start or after expiry pays for the database query while other callers
 * wait on the lock. The properties differ only in key and conversion: each calls GetInt, GetBool
 * or GetString on the shared copy, and a few scale the result to minutes or parse it into an enum.
 */
using System;

namespace ValteMex.Netflow.Common
{
    /// <summary>
    /// Global settings read through a copy of the table that is reloaded once it is a minute old.
    /// </summary>
    public static class GlobalSettingsDALCached
    {
        /// <summary>
        /// Age at which the next read replaces the copy; reads within this window see no change
        /// made to the table since the last load.
        /// </summary>
        private static readonly TimeSpan RefreshPeriod = TimeSpan.FromMinutes(1);
        private static readonly object _lock = new object();
        /// <summary>
        /// Null until the first read, which forces the first load; after that it is only ever
        /// replaced by a whole new copy, and only the Settings getter assigns it.
        /// </summary>
        private static ISettingsDictionary _settings;
        /// <summary>
        /// Kept in UTC, so the age check is not thrown off by local clock changes such as daylight
        /// saving.
        /// </summary>
        private static DateTime _loaded;

        private static ISettingsDictionary Settings
        {
            get
            {
                // The lock makes the age check and the reload one step, so readers arriving
                // together after expiry cause a single database read and block until it finishes.
                lock (_lock)
                {
                    if (_settings == null || DateTime.UtcNow - _loaded >= RefreshPeriod)
                    {
                        // If the load throws, _settings and _loaded keep their old values, so the
                        // next read tries the load again.
                        _settings = GlobalSettingsDAL.GetAllGlobalSetting();
                        _loaded = DateTime.UtcNow;
                    }
                    // A caller that keeps the returned dictionary keeps that copy even after a
                    // later reload swaps the field, while each property below reads the field
                    // afresh, so two properties read one after the other can come from different
                    // loads.
                    return _settings;
                }
            }
        }

        public static int CBQoSPollingInterval { get { return Settings.GetInt("CBQoSPollingInterval"); } }
        public static int DatabaseServiceTimeDifferenceAlertThreshold { get { return Settings.GetInt("DatabaseServiceTimeDifferenceAlertThreshold"); } }
        public static int DatabaseServiceTimeDifferenceErrorThreshold { get { return Settings.GetInt("DatabaseServiceTimeDifferenceErrorThreshold"); } }
        /// <summary>Minimum time between statistics updates of an aggregated table (setting in minutes).</summary>
        public static TimeSpan DbStatsUpdate_AggregatedTablesMinDelay { get { return TimeSpan.FromMinutes(Settings.GetInt("DbStatsUpdate_AggregatedTablesMinDelay")); } }
        public static bool DbStatsUpdate_EnableForAggregated { get { return Settings.GetBool("DbStatsUpdate_EnableForAggregated"); } }
        public static bool DbStatsUpdate_EnableForSummary { get { return Settings.GetBool("DbStatsUpdate_EnableForSummary"); } }
        /// <summary>Minimum time between statistics updates of the first summary table (setting in minutes).</summary>
        public static TimeSpan DbStatsUpdate_Summary1TableMinDelay { get { return TimeSpan.FromMinutes(Settings.GetInt("DbStatsUpdate_Summary1TableMinDelay")); } }
        public static bool InterfaceMappingEnabled { get { return Settings.GetBool("InterfaceMappingEnabled"); } }
        public static int InterfaceMappingPollIntervalInSeconds { get { return Settings.GetInt("InterfaceMappingPollIntervalInSeconds"); } }
        public static bool MatchNodeByMoreIpAddresses { get { return Settings.GetBool("MatchNodeByMoreIpAddresses"); } }
        /// <summary>Seconds between name-resolution passes.</summary>
        public static int NameResolver_NameResolverDelay { get { return Settings.GetInt("NameResolver_NameResolverDelay"); } }
        public static int NameResolver_PersistentRecordsPerRun { get { return Settings.GetInt("NameResolver_PersistentRecordsPerRun"); } }
        public static int NameResolver_RowsToFetchForNameResolutionCount { get { return Settings.GetInt("NameResolver_RowsToFetchForNameResolutionCount"); } }
        public static bool ShowNotificationBarForUTN { get { return Settings.GetBool("ShowNotificationBarForUTN"); } }
        public static bool UnknownTrafficNotifier_EnableUnsupportedFlowTypeEvent { get { return Settings.GetBool("UnknownTrafficNotifier_EnableUnsupportedFlowTypeEvent"); } }
        public static bool SearchByAddressDisabled { get { return Settings.GetBool("SearchByAddressDisabled"); } }
        public static bool SearchByPortAccelerationEnabled { get { return Settings.GetBool("SearchByPortAccelerationEnabled"); } }
        public static int WebMaxChartIntervals { get { return Settings.GetInt("WebMaxChartIntervals"); } }
        /// <summary>Minutes of chart range from which charts load progressively.</summary>
        public static int WebProgressiveChartTimeThreshold { get { return Settings.GetInt("WebProgressiveChartTimeThreshold"); } }
        /// <summary>Minutes the uncompressed (detail) flow data is kept; the setting counts 15-minute steps.</summary>
        public static int KeepUncompressedDataInMinutes { get { return Settings.GetInt("RetainUncompressedDataIn15MinuteIncrements") * 15; } }

        // Settings of the web pages (014).
        public static bool AutoRefreshEnabled { get { return Settings.GetBool("AutoRefreshEnabled"); } }
        public static int AutoRefreshSeconds { get { return Settings.GetInt("AutoRefreshSeconds"); } }
        public static string ChartGlobalDataUnits { get { return Settings.GetString("ChartGlobalDataUnits"); } }
        public static string ChartStyleOnDetailView { get { return Settings.GetString("ChartStyleOnDetailView"); } }
        public static string ChartStyleOnSummaryView { get { return Settings.GetString("ChartStyleOnSummaryView"); } }
        public static string DefaultCbqosFlowDirection { get { return Settings.GetString("DefaultCbqosFlowDirection"); } }
        public static string DefaultDetailTimePeriod { get { return Settings.GetString("DefaultDetailTimePeriod"); } }
        public static string DefaultSummaryFlowDirection { get { return Settings.GetString("DefaultSummaryFlowDirection"); } }
        public static string DefaultSummaryTimePeriod { get { return Settings.GetString("DefaultSummaryTimePeriod"); } }
        public static bool DnsOnDemandServerCacheEnabled { get { return Settings.GetBool("DnsOnDemandServerCacheEnabled"); } }
        /// <summary>Days the compressed flow data is kept, as the setting's text.</summary>
        public static string KeepCompressedData { get { return Settings.GetString("RetainCompressedDataInDays"); } }
        public static bool WebUseAsync { get { return Settings.GetBool("WebUseAsync"); } }

        /// <summary>The setting names a member; any other value reads as TopAndUserFilter.</summary>
        public static PercentageType PercentagesType
        {
            get
            {
                PercentageType type;
                // Matching ignores case, and a null value fails the parse; Enum.TryParse also
                // accepts a numeric string, which gives that number as the enum value.
                return Enum.TryParse(Settings.GetString("PercentagesType"), true, out type) ? type : PercentageType.TopAndUserFilter;
            }
        }

        /// <summary>The setting as text, from the cached copy.</summary>
        public static string GetString(string key)
        {
            // Takes any key, not only those with a property here; GlobalSettingsDAL uses this path
            // for its interface read when useCache is true.
            return Settings.GetString(key);
        }
    }
}
