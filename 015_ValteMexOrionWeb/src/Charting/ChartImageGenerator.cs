/*
 * Builds a chart from request-style parameters. Whenever a validation step fails, it returns a
 * ChartErrorMessage with a ChartErrorCode instead of throwing. Both GenerateChart overloads follow
 * the same order. They create a ChartInfo by name, fill it in and check the custom poller
 * assignment, net object and poller. They then require a sample count of 2 to 3000, set up
 * subsets, annotations and optional trend data, load the data, create the chart and bind it. The
 * NameValueCollection overload lets ChartInfo read its own properties, while the obsolete overload
 * assigns each argument itself.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using ValteMex.Logging;
using ValteMex.NPM.Common.Models;
using ValteMex.Orion.Common;
using ValteMex.Orion.Web;
using ValteMex.Orion.Web.Helpers;
using ValteMex.Orion.Web.NpmAdapters;

namespace ValteMex.Orion.Web.Charting
{
    public class ChartImageGenerator
    {
        private static Log log = new Log();

        /// <summary>
        /// Only logs the exception at error level; it neither rethrows nor wraps it.
        /// </summary>
        protected static void BusinessLayerExceptionHandler(Exception ex)
        {
            log.Error(ex);
        }

        /// <summary>
        /// Returns false at the first table that has rows. A data set with no tables, or only empty
        /// tables, counts as empty.
        /// </summary>
        public static bool EmptyData(DataSet data)
        {
            for (int i = 0; i < data.Tables.Count; i++)
            {
                if (data.Tables[i].Rows.Count > 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Generates Graph image from given parameters
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns>
        /// Returns instance of ChartBase
        /// </returns>
        public static ChartBase GenerateChart(NameValueCollection parameters)
        {
            if (string.IsNullOrEmpty(parameters["ChartName"]))
            {
                return new ChartErrorMessage(ChartErrorCode.NO_CHART_SELECTED);
            }

            ChartInfo chartInfo = null;
            chartInfo = ChartInfoFactory.Create(parameters["ChartName"]);

            // For backwards compatibility - infer netobject and chart range from
            // parameters
            if (!chartInfo.LoadResourceProperties(parameters))
            {
                return new ChartErrorMessage(ChartErrorCode.NO_NETWORK_OBJECT);
            }

            // Don't do Assignment check if this is a multi source chart
            var multiSourceChart = chartInfo is MultipleSourceCharts.MultiSourceChartInfo;
            // The check is skipped for multi-source charts. Otherwise, a custom poller with a net
            // object ID but no assignment yields NO_ASSIGNMENT.
            if (!multiSourceChart &&
                null != chartInfo.CustomPoller && null == chartInfo.CustomPollerAssignment &&
                !string.IsNullOrEmpty(chartInfo.NetObjectID))
            {
                return new ChartErrorMessage(ChartErrorCode.NO_ASSIGNMENT);
            }

            // Any poller other than Summary, CustomSummary or none needs a net object ID that
            // resolves. Because this is if/else-if, a multi-source chart whose object fails to
            // resolve also skips the custom poller check below.
            if(!string.IsNullOrEmpty(chartInfo.Poller) 
                && !chartInfo.Poller.Equals("Summary", StringComparison.OrdinalIgnoreCase)
                && !chartInfo.Poller.Equals("CustomSummary", StringComparison.OrdinalIgnoreCase)
                && !chartInfo.Poller.Equals("none", StringComparison.OrdinalIgnoreCase)
                && !SelectNetObject(chartInfo.NetObjectID))
            {
                if (!multiSourceChart)
                {
                    return new ChartErrorMessage(ChartErrorCode.NO_NETWORK_OBJECT);
                }
            }
            else if (!string.IsNullOrEmpty(chartInfo.Poller))
            {
                if (chartInfo.Poller.Equals("Custom", StringComparison.OrdinalIgnoreCase) ||
                    chartInfo.Poller.Equals("CustomSummary", StringComparison.OrdinalIgnoreCase))
                {
                    if (null == chartInfo.CustomPoller)
                    {
                        // When CustomPollerID equals the string form of Guid.Empty the result is
                        // NEW_POLLER; otherwise it is NO_CUSTOM_POLLER.
                        if (parameters["CustomPollerID"] == Guid.Empty.ToString())
                        {
                            return new ChartErrorMessage(ChartErrorCode.NEW_POLLER);
                        }
                        else
                        {
                            return new ChartErrorMessage(ChartErrorCode.NO_CUSTOM_POLLER);
                        }
                    }
                }
            }

            // Samples are the span in minutes divided by the sample size. One day at 5 minutes
            // gives 1440 / 5 = 288, which passes; seven days at 1 minute gives 10080, which is
            // TOO_MANY_SAMPLES.
            double samples = ((chartInfo.EndTime.Subtract(chartInfo.StartTime).TotalMinutes
                / chartInfo.SampleSizeInMinutes));

            if (samples > 3000.0)
            {
                return new ChartErrorMessage(ChartErrorCode.TOO_MANY_SAMPLES);
            }
            if (samples < 2)
            {
                return new ChartErrorMessage(ChartErrorCode.NOT_ENOUGH_SAMPLES);
            }

            // Initialize chart data subsets
            chartInfo.SetupSubsets();
            // Subsets, annotations and trend data are prepared before LoadData, in this order.
            chartInfo.AddAnnotions();

            if (chartInfo.AllowTrend)
            {
                chartInfo.PopulateTrendData();
            }

            DataSet data = chartInfo.LoadData();
             
            // The chart is created before the emptiness test, so it is built even when NO_DATA is
            // returned.
            ChartBase chart = chartInfo.CreateChart();

            // No valid samples, or no rows in any table, gives NO_DATA. Data is bound only after
            // this check passes.
            if ((chartInfo.GetValidSamples() == 0) || EmptyData(data))
            {
                return new ChartErrorMessage(ChartErrorCode.NO_DATA);
            }

            chart.DataBind(data);

            return chart;
        }

        /// <summary>
        /// Generates Graph image from given parameters
        /// </summary>
        /// <returns>
        /// Returns instance of ChartBase
        /// </returns>
        [Obsolete("This method is obsolete.  Use GenerateChart(HttpRequest request) method instead.")]
        public static ChartBase GenerateChart(
            string chartName,
            string netObjectID,
            string netObjectPrefix,
            string customPollerID,
            string rows,
            string title,
            string subTitle,
            string subTitle2,
            string period,
            string sampleSize,
            int width,
            int height,
            int fontSize,
            string plotStyle,
            string subsetColor,
            string rySubsetColor,
            string showTrend)
        {
            // The local is never set to true, so every "&& !allowPartialData" test below reduces
            // to its first condition.
            bool allowPartialData = false;
            if (string.IsNullOrEmpty(chartName) && !allowPartialData)
            {
                return new ChartErrorMessage(ChartErrorCode.NO_CHART_SELECTED);
            }

            ChartInfo chartInfo = ChartInfoFactory.Create(chartName);

            // Only an exactly empty string selects the default; a null value is assigned as is.
            chartInfo.Period = (period != String.Empty) ? period : ChartInfo.DefaultPeriod;
            chartInfo.SampleSize = (sampleSize != String.Empty) ? sampleSize : ChartInfo.DefaultSampleSize;
            chartInfo.FontSize = fontSize;

            //OK so we could have coming in.
            // N:21 //node with no interface
            // N:21 : 1201 //node witn interface
            // S: //"constant' series, or chart would be messed up :(
            NetObject netObject;
            // An "N" ID is resolved and rewritten as "N:" plus that object's NodeID value. An "S"
            // prefix clears the ID so that no net object is bound.
            if (netObjectPrefix == "N" && !string.IsNullOrEmpty(netObjectID))
            {
                netObject = NetObjectFactory.Create(netObjectID);
                netObjectID = "N:" + netObject["NodeID"];
            }
            else if (netObjectPrefix == "S")
            {
                netObjectID = String.Empty;
            }

            if (!string.IsNullOrEmpty(plotStyle))
            {
                chartInfo.PlotStyle = OrionChartingHelper.ParsePlotStyle(plotStyle);
            }
            if (!string.IsNullOrEmpty(subsetColor))
            {
                //SubsetColor refers to the color of the point.
                chartInfo.PlotColor = subsetColor;
                // The same color is applied to both plot points and bars.
                chartInfo.BarColor = subsetColor;
            }

            if (!string.IsNullOrEmpty(rySubsetColor))
            {
                chartInfo.LineColor = rySubsetColor;
            }

            if (!string.IsNullOrEmpty(netObjectID))
            {
                // A net object that cannot be created is reported as NO_DATA rather than thrown.
                try
                {
                    chartInfo.NetObjectID = netObjectID;
                    chartInfo.NetObject = NetObjectFactory.Create(netObjectID);
                }
                catch (Exception)
                {
                    return new ChartErrorMessage(ChartErrorCode.NO_DATA);
                }
            }
            else
            {
                chartInfo.NetObjectID = String.Empty;
            }

            bool flag;
            // A missing or unparsable flag turns the trend on.
            if (bool.TryParse(showTrend, out flag))
            {
                chartInfo.AllowTrend = flag;
            }
            else
            {
                chartInfo.AllowTrend = true;
            }

            CustomPoller customPoller;
            using (INpmCustomPollerAdapter customPollerAdapter = ValteMex.Orion.Web.NpmAdapters.NpmAdapterFactory.CreateCustomPollerAdapter())
            {
                // The adapter is disposed by the using block once the poller and its assignment
                // have been read.
                customPoller = OrionChartingHelper.GetCustomPoller(customPollerAdapter, customPollerID);
                // Find NetObject type assignment
                chartInfo.CustomPollerAssignment = customPollerAdapter.GetCustomPollerAssignment(customPoller, netObjectID);

            }
            // ChartInfo's own custom poller is replaced only when a poller was found.
            if (null != customPoller)
            {
                chartInfo.CustomPoller = customPoller;
            }
            chartInfo.Rows = rows;

            // Each empty title falls back to the chart's default with macros expanded. A supplied
            // title is used verbatim, without macro expansion.
            if (string.IsNullOrEmpty(title))
            {
                chartInfo.Title = chartInfo.ParseMacro(chartInfo.Title);
            }
            else
            {
                chartInfo.Title = title;
            }

            if (string.IsNullOrEmpty(subTitle2))
            {
                chartInfo.SubTitle2 = chartInfo.ParseMacro(chartInfo.SubTitle2);
            }
            else
            {
                chartInfo.SubTitle2 = subTitle2;
            }

            if (string.IsNullOrEmpty(subTitle))
            {
                chartInfo.SubTitle = chartInfo.ParseMacro(chartInfo.SubTitle);
            }
            else
            {
                chartInfo.SubTitle = subTitle;
            }

            if (null != customPoller && null == chartInfo.CustomPollerAssignment && !string.IsNullOrEmpty(netObjectID) && !allowPartialData)
            {
                return new ChartErrorMessage(ChartErrorCode.NO_ASSIGNMENT);
            }

            // Unlike the other overload, poller names are compared case-sensitively here and
            // "none" is not exempt, so such a poller must have a resolvable net object.
            if (chartInfo.Poller != "Summary" && chartInfo.Poller != "CustomSummary"
                && !SelectNetObject(netObjectID) && !allowPartialData)
            {
                return new ChartErrorMessage(ChartErrorCode.NO_NETWORK_OBJECT);
            }
            else if (chartInfo.Poller == "Custom" || chartInfo.Poller == "CustomSummary")
            {
                if (null == customPoller && !allowPartialData)
                {
                    if (customPollerID == Guid.Empty.ToString())
                    {
                        return new ChartErrorMessage(ChartErrorCode.NEW_POLLER);
                    }
                    else
                    {
                        return new ChartErrorMessage(ChartErrorCode.NO_CUSTOM_POLLER);
                    }
                }
            }

            double samples = ((chartInfo.EndTime.Subtract(chartInfo.StartTime).TotalMinutes
                / chartInfo.SampleSizeInMinutes));

            if (samples > 3000.0 && !allowPartialData)
            {
                return new ChartErrorMessage(ChartErrorCode.TOO_MANY_SAMPLES);
            }
            if (samples < 2 && !allowPartialData)
            {
                return new ChartErrorMessage(ChartErrorCode.NOT_ENOUGH_SAMPLES);
            }

            // Size is applied before the subsets are set up.
            chartInfo.Height = height;
            chartInfo.Width = width;

            // Initialize chart data subsets
            chartInfo.SetupSubsets();
            chartInfo.AddAnnotions();

            if (chartInfo.AllowTrend)
            {
                chartInfo.PopulateTrendData();
            }

            DataSet data = chartInfo.LoadData();

            ChartBase chart = chartInfo.CreateChart();

            if ((chartInfo.GetValidSamples() == 0 && !allowPartialData) || EmptyData(data))
            {
                return new ChartErrorMessage(ChartErrorCode.NO_DATA);
            }

            chart.DataBind(data);

            return chart;
        }

        /// <summary>
        /// True only for a non-empty ID for which the factory returns an object. Any exception from
        /// the factory passes to the caller.
        /// </summary>
        private static bool SelectNetObject(string netObjectID)
        {
            if (!string.IsNullOrEmpty(netObjectID))
            {
                NetObject netObject = NetObjectFactory.Create(netObjectID);
                if (null == netObject)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }
    }
}
