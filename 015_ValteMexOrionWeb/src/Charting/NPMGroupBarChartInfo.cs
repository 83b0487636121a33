/*
 * Configures a GroupAvailabilityChart from the shared axis and annotation settings, inheriting
 * LoadData and the "Bar" chart type from NPMBarChartInfo. Unlike the bar chart it never reads the
 * custom poller or PlotColor, so IsCPChart is always false.
 */
using System;
using ValteMex.NPM.Common.Models;
using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Web.Charting
{
      [Serializable]
    public class NPMGroupBarChartInfo : NPMBarChartInfo
    {
        #region ChartAPI
        public override ChartBase CreateChart()
        {
            GroupAvailabilityChart chart = new GroupAvailabilityChart(this);
            chart.IsCPChart = false;
            chart.ChartSubsets = Subsets;

            // Every YAxis entry sets label, color, unit and manual range, so the last one wins.
            foreach (var ax in this.Axis)
            {
                if (ax.AxisName == "YAxis")
                {
                    chart.YAxisLabel = ax.Label;
                    if (!ax.Color.IsEmpty)
                        chart.YAxisLabelsColor = ax.Color;
                    // should only be one entry, but iterate to be safe
                    chart.Unit = ParseMacro(ax.LabelFormat.Substring(ax.LabelFormat.LastIndexOf('|') + 1).Trim());
                    // MINMAX sets both bounds and MAX or MIN one each; other modes leave the
                    // chart's range unset.
                    switch (ax.ManualScale)
                    {
                        case EManualScaleControl.MINMAX:
                            chart.RangeMax = ax.Max;
                            chart.RangeMin = ax.Min;
                            break;
                        case EManualScaleControl.MAX:
                            chart.RangeMax = ax.Max;
                            break;
                        case EManualScaleControl.MIN:
                            chart.RangeMin = ax.Min;
                            break;
                    }
                }
            }

            // Trend lines share one localized label, as in the bar chart.
            chart.PercentileValue = this.HorzLineAnnotations;
            chart.PercentileLineLabel = this.HorzLineAnnotationText;
            chart.TrendValues = this.TrendLines;
            chart.TrendLineLabel = Resources.Resources_Trend;
            chart.CustomAnnotationValues = this.CustomHorzLineAnnotations;
            chart.CustomAnnotationTexts = this.CustomHorzLineAnnotationsText;
            chart.PlotStyle = this.PlotStyle;

            return chart;
        }
        #endregion

    }
}
