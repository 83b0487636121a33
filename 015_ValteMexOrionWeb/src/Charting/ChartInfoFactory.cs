/*
 * Builds the chart settings object for a chart name. A static table maps known names, compared
 * without regard to case, to a ChartInfo subclass. Names missing from it are offered to
 * ChartInfoFactoryPluginManager, and when that also returns null the bar chart type is used.
 * Create then instantiates the chosen type through its parameterless constructor, loads it from
 * the XML configuration that ChartXMLConfigManager returns for the same name, and logs how long
 * that took. Each call builds a new object, and nothing is reused between calls.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.Configuration;
using ValteMex.Logging;
using ValteMex.Orion.Web.Helpers;
using ValteMex.Orion.Web.InformationService;

namespace ValteMex.Orion.Web.Charting
{
    public static class ChartInfoFactory
    {
        /// <summary>
        /// Maps a chart name to a ChartInfo subclass; the static constructor fills it once and
        /// later code only reads it. The comparer makes "mmavgbps" find the "MMAvgBps" entry.
        /// </summary>
        private static readonly Dictionary<string, Type> infoLookup = new Dictionary<string, Type>(StringComparer.InvariantCultureIgnoreCase);
        private static readonly Dictionary<string, ChartInfo> chartInfos = new Dictionary<string, ChartInfo>(StringComparer.InvariantCultureIgnoreCase);
        private static readonly object _syncRoot = new object();
        private static readonly Log log = new Log();

        /// <summary>
        /// Runs once before the class is first used. Dictionary.Add throws on a key already
        /// present, and with this comparer keys that differ only in case count as the same. A
        /// repeated name here therefore makes the type initializer fail, and every later use of the
        /// class throws.
        /// </summary>
        static ChartInfoFactory()
        {
            //NPM - MMAvgChartInfo
            infoLookup.Add("NetworkMMAvgRT", typeof(NPMMinMaxAvgChartInfo));
            infoLookup.Add("MMAvgRT", typeof(NPMMinMaxAvgChartInfo));
            infoLookup.Add("HostMMAvgCPULoad", typeof(NPMMinMaxAvgChartInfo));
            infoLookup.Add("MMAvgRTLoss", typeof(NPMMinMaxAvgChartInfo));

            infoLookup.Add("HostMMAvgMemoryUsage", typeof(NPMMinMaxAvgChartInfo));
            infoLookup.Add("CiscoMMAvgCPULoad", typeof(NPMMinMaxAvgChartInfo));
            infoLookup.Add("CiscoMMAvgMemoryUsage", typeof(NPMMinMaxAvgChartInfo));

            infoLookup.Add("MMAvgBps", typeof(NPMMinMaxAvgChartInfo));
            infoLookup.Add("MMAvgUtil", typeof(NPMMinMaxAvgChartInfo));
            infoLookup.Add("MMAvgPps", typeof(NPMMinMaxAvgChartInfo));
            infoLookup.Add("MMAvgBpsRx", typeof(NPMMinMaxAvgChartInfo));
            infoLookup.Add("MMAvgBpsTx", typeof(NPMMinMaxAvgChartInfo));
            // Listed among the min/max/average names but mapped to the grouped bar type.
            infoLookup.Add("ContainerAvailability", typeof(NPMGroupBarChartInfo));

            //NPM - BarChartInfo
            infoLookup.Add("VMCPUConsumptionArea", typeof(NPMAreaChartInfo));
            infoLookup.Add("VMMemoryConsumptionArea", typeof(NPMAreaChartInfo));
            infoLookup.Add("VMNetworkTrafficArea", typeof(NPMAreaChartInfo));
            infoLookup.Add("VSANTrafficArea", typeof(NPMAreaChartInfo));

            infoLookup.Add("VSANTotalBytes", typeof(NPMBarChartInfo));
            infoLookup.Add("VSANErrorsDiscards", typeof(NPMBarChartInfo));

            infoLookup.Add("EW_OverallHistoricalPowerConsumption", typeof(NPMBarChartInfo));
            infoLookup.Add("EW_DeviceEnergyUsage", typeof(NPMBarChartInfo));
            infoLookup.Add("EW_EntityEnergyUsage", typeof(NPMBarChartInfo));
            infoLookup.Add("EW_OverallEnergyWiseSavings", typeof(NPMBarChartInfo));
            infoLookup.Add("NetworkTotalBytes", typeof(NPMBarChartInfo));
            infoLookup.Add("AvgRT", typeof(NPMBarChartInfo));
            infoLookup.Add("NetworkAvgRT", typeof(NPMBarChartInfo));
            infoLookup.Add("NetworkAvailability", typeof(NPMBarChartInfo));
            infoLookup.Add("HostAvgCPULoad", typeof(NPMBarChartInfo));
            infoLookup.Add("HostAvgMemoryUsage", typeof(NPMBarChartInfo));
            infoLookup.Add("HostAvgPercentMemoryUsed", typeof(NPMBarChartInfo));

            infoLookup.Add("BufferFailures", typeof(NPMBarChartInfo));
            infoLookup.Add("Availability", typeof(NPMBarChartInfo));

            infoLookup.Add("PercentLossBar", typeof(NPMBarChartInfo));
            infoLookup.Add("PercentLoss", typeof(NPMBarChartInfo));
            infoLookup.Add("AvailabilityAutoScale", typeof(NPMBarChartInfo));
            infoLookup.Add("CiscoAvgCPULoad", typeof(NPMBarChartInfo));
            infoLookup.Add("CiscoAvgMemoryUsage", typeof(NPMBarChartInfo));

            infoLookup.Add("AvgBps-Line", typeof(NPMBarChartInfo));
            infoLookup.Add("AvgBps-Step", typeof(NPMBarChartInfo));
            infoLookup.Add("AvgUtil-Step", typeof(NPMBarChartInfo));
            infoLookup.Add("TotalBytes", typeof(NPMBarChartInfo));
            infoLookup.Add("Errors", typeof(NPMBarChartInfo));
            infoLookup.Add("Discards", typeof(NPMBarChartInfo));
            infoLookup.Add("ErrorsDiscards", typeof(NPMBarChartInfo));
            infoLookup.Add("TotalPackets", typeof(NPMBarChartInfo));
            infoLookup.Add("AvgUtil", typeof(NPMBarChartInfo));
            infoLookup.Add("AvgPps", typeof(NPMBarChartInfo));
            infoLookup.Add("MCastBps", typeof(NPMBarChartInfo));
            infoLookup.Add("AvgDiskUsage", typeof(NPMBarChartInfo));
            infoLookup.Add("PercentDiskUsage", typeof(NPMBarChartInfo));
            infoLookup.Add("DiskAllocationFailures", typeof(NPMBarChartInfo));
            infoLookup.Add("DiskSize", typeof(NPMBarChartInfo));

            infoLookup.Add("CiscoAvgPercentMemoryUsed", typeof(NPMBarChartInfo));

            // The names from here on use the total/rate chart type.
            infoLookup.Add("CustomOIDCounterComparison", typeof(NPMTotalRateChartInfo));
            infoLookup.Add("NetworkAvailabilityRT", typeof(NPMTotalRateChartInfo));
            infoLookup.Add("AvgRTLoss", typeof(NPMTotalRateChartInfo));
            infoLookup.Add("AvailabilityRT", typeof(NPMTotalRateChartInfo));
            infoLookup.Add("CustomOIDSummaryCounterComparison", typeof(NPMTotalRateChartInfo));
        }

        /// <summary>
        /// Resolution order is the static table, then the plugin manager, then NPMBarChartInfo, so
        /// an unknown name still yields a bar chart rather than failing.
        /// </summary>
        public static ChartInfo Create(string chartName)
        {
            // Empty input is rejected as well as null, and both throw ArgumentNullException.
            if (string.IsNullOrEmpty(chartName))
                throw new ArgumentNullException("chartName");

            Type infoType = null;
            if (infoLookup.ContainsKey(chartName))
            {
                infoType = infoLookup[chartName];

            }
            else
            {
                // Consulted only for names the table lacks, so a plugin cannot replace the type of
                // a name listed above.
                infoType = ChartInfoFactoryPluginManager.GetChartInfoTypeByChartName(chartName);
                if (infoType == null)
                {
                    infoType = typeof(NPMBarChartInfo);
                }
            }

            Stopwatch sp = Stopwatch.StartNew();
            ChartInfo info = null;
            // Whatever type was chosen must derive from ChartInfo and have a public parameterless
            // constructor; otherwise Activator or the cast throws here.
            info = (ChartInfo)Activator.CreateInstance(infoType);
            // The XML is looked up by the requested name, not by the type, so names that share a
            // type still get their own settings.
            info.LoadFromXML(ChartXMLConfigManager.GetXMLConfig(chartName));
            sp.Stop();
            // Debug timing, in milliseconds, of construction plus XML load.
            log.Debug(chartName + " ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++ " + sp.ElapsedMilliseconds);

            return info;
        }
    }
}
