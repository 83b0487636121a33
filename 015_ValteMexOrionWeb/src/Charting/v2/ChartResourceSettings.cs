/*
 * Reads a chart resource's configuration from its string property bag and pairs it with chart
 * settings looked up by chart name. FromResource is the only way to build an instance: it reads
 * ChartName from the resource and asks the settings DAL for the matching ChartSettings before
 * returning. Each property getter re-reads and re-parses the resource property on every access,
 * and falls back to a fixed default when the key is missing or not an integer. ChartSettings can
 * be null, which IsValid reports.
 */
using System;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Web.DAL;
using SettingsDAL = ValteMex.Orion.Web.DAL.SettingsDAL;

using Log = ValteMex.Logging.Log;


namespace ValteMex.Orion.Web.Charting.v2
{
    public class ChartResourceSettings
    {
        private static readonly Log _log = new Log();
        private readonly ResourceInfo _resource;
        private readonly ChartSettingsDAL _settingsDAL;

        public ChartSettings ChartSettings { get; private set; }

        /// <summary>
        /// Private so that instances come from FromResource, which fills ChartSettings right after
        /// construction.
        /// </summary>
        private ChartResourceSettings(ResourceInfo resource, ChartSettingsDAL settingsDAL)
        {
            _resource = resource;
            _settingsDAL = settingsDAL;

        }

        public static ChartResourceSettings FromResource(ResourceInfo resource, ChartSettingsDAL settingsDAL)
        {
            ChartResourceSettings settings = new ChartResourceSettings(resource, settingsDAL);
            string chartName = settings.ChartName;
            // ChartSettings is looked up once here; when ChartName is unset the empty string is
            // passed to the DAL.
            settings.ChartSettings = settings.GetChartSettings(chartName);    
            return settings;
        }

        /// <summary>
        /// Checks the chart name, then the NetObject prefix, then the loaded settings, logging the
        /// first failure and returning false. Missing names log at debug level and missing settings
        /// at warning level.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // check to make sure that we are able to validate this resource.
                string chartName = ChartName;
                string netObjectPrefix = NetObjectPrefix;

                if (string.IsNullOrEmpty(chartName))
                {
                    _log.DebugFormat("Resource {0} does not have a chart name set.", _resource.ID);
                    return false;
                }

                if (string.IsNullOrEmpty(netObjectPrefix))
                {
                    _log.DebugFormat("Resource {0} does not have a NetObject Prefix set. Chart Name is {1}", _resource.ID, chartName);
                    return false;
                }

                if (ChartSettings == null)
                {
                    _log.WarnFormat("Could not load settings for chart resource {0}. Chart Name is {1}.  NetObject Prefix is {2}.",
                        _resource.ID, chartName, netObjectPrefix);
                    return false;
                }
                    
                return true;
            }
        }

        private ChartSettings GetChartSettings(string chartName)
        {           
            return _settingsDAL.GetChartSettings(chartName);
        }

        // resource properties
        public string NetObjectPrefix
        {
            get { return GetStringValue("NetObjectPrefix", string.Empty); }
        }
        public string ChartName
        {
            get { return GetStringValue("ChartName", string.Empty); }
        }
        public int SampleSize
        {
            get { return GetIntValue("SampleSize", 30); }
        }
        public TimeSpan ChartDateSpan
        {
            // Stored as a whole number of days: a ChartDateSpan property of 7 gives a seven-day
            // span, and a missing or non-integer value gives 30 days.
            get { return TimeSpan.FromDays(GetIntValue("ChartDateSpan", 30)); }
        }
        public string Title
        {
            get { return GetStringValue("ChartTitle", string.Empty); }
        }
        public string SubTitle
        {
            get { return GetStringValue("ChartSubTitle", string.Empty); }
        }
        /// <summary>
        /// Flag properties are stored as integers: any non-zero value, such as 1 or -1, means true,
        /// while 0, a missing key or unparsable text means false.
        /// </summary>
        public bool ShowTitle
        {
            get { return GetIntValue("ShowTitle", 0) != 0; }
        }
        public bool CalculateTrendLine
        {
            get { return GetIntValue("CalculateTrendLine", 0) != 0; }
        }
        public bool CalculateSum
        {
            get { return GetIntValue("CalculateSum", 0) != 0; }
        }
        public bool Calculate95thPercentile
        {
            get { return GetIntValue("Calculate95thPercentile", 0) != 0; }
        }
        public int Width
        {
            get { return _resource.Width; }
        }
        public int Height
        {
            get
            {
                // Height follows width through the global Web-ChartAspectRatio setting, read on
                // every call; a width of 400 with a ratio of 0.5 gives 200, and the int cast drops
                // any fraction.
                double ratio = SettingsDAL.GetSetting("Web-ChartAspectRatio").SettingValue;
                return (int)(Width * ratio);
            }
        }

        /// <summary>
        /// DataUrl, ChartOptionsJson and ChartLegendControl read ChartSettings directly; IsValid is
        /// what confirms it was loaded.
        /// </summary>
        public string DataUrl
        {
            get { return ChartSettings.DataUrl; }
        }
        public string ChartOptionsJson
        {
            get { return ChartSettings.ChartOptions; }
        }
        public string ChartLegendControl
        {
            get { return ChartSettings.LegendUserControl; }
        }
        public string HelpLinkFragment
        {
            get 
            {
                // Falls back to a fixed help fragment when no chart settings were found.
                if (ChartSettings == null)
                    return "OrionCorePHResourceStandardChart";
                return ChartSettings.HelpLinkFragment;
            }
        }
        public string ChartInitialZoom
        { 
            get { return GetStringValue("ChartInitialZoom", "24h");}
        }
        public int NumberOfSeriesToShow
        {
            get { return GetIntValue("NumberOfSeriesToShow", 0); }
        }
        public bool AutoHide
        {
            get { return GetIntValue("AutoHide", 0) != 0; }
        }

        private int GetIntValue(string name, int defaultValue)
        {
            int value;
            // ContainsKey guards the indexer, and TryParse turns text like "abc" into the default
            // instead of an exception.
            if (_resource.Properties.ContainsKey(name) && int.TryParse(_resource.Properties[name], out value))
            {
                return value;
            }
            return defaultValue;
        }
        protected string GetStringValue(string name, string defaultValue)
        {
            // Returns the stored text as is, including an empty string; the default applies only
            // when the key is absent.
            if (_resource.Properties.ContainsKey(name))
            {
                return _resource.Properties[name];
            }
            return defaultValue;
        }
    }
}
