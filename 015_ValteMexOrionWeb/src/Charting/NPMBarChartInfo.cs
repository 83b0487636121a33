/*
 * Configures a linear chart for bar plots from the inherited settings and uses the base LoadData
 * unchanged. CreateChart applies the Y axis label, color, unit and manual range, then the custom
 * poller unit text and plot color, then percentile, trend and custom annotations.
 */
using System;
using System.Drawing;
using ValteMex.NPM.Common.Models;
using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Web.Charting
{
      [Serializable]
    public class NPMBarChartInfo : NPMChartInfo
    {
        #region ChartAPI
        public override ChartBase CreateChart()
        {
            LinearChart chart = new LinearChart(this);
            chart.ChartSubsets = Subsets;

            // Every axis named YAxis is applied in turn, so the last such axis sets the final
            // values.
            foreach (var ax in this.Axis)
            {
                if (ax.AxisName == "YAxis")
                {
                    // The unit is the text after the last '|' in LabelFormat, or the whole string
                    // when it has no '|', macro-expanded.
                    chart.YAxisLabel = ax.Label;
                    if (!ax.Color.IsEmpty)
                        chart.YAxisLabelsColor = ax.Color;
                    // should only be one entry, but iterate to be safe
                    chart.Unit = ParseMacro(ax.LabelFormat.Substring(ax.LabelFormat.LastIndexOf('|') + 1).Trim());
                    // MINMAX sets both bounds and MAX or MIN one each; other modes leave the range
                    // unset.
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

            // CP information
            if (null != this.CustomPoller)
            {
                chart.IsCPChart = true;
                chart.CustomPollerAssignment = this.CustomPollerAssignment;
                if (!string.IsNullOrEmpty(this.CustomPoller.Unit))
                {
                    // Array pollers use the overloads taking true when building the "abbreviation
                    // = unit" text.
                    if (this.CustomPoller.PollerType == CustomPollerType.ARRAY)
                        chart.ChartUnitText = this.CustomPoller.UnitAbbv(true) + " = " + this.CustomPoller.GetUnit(true);
                    else
                        chart.ChartUnitText = this.CustomPoller.UnitAbbv() + " = " + this.CustomPoller.GetUnit();
                }
                if (!string.IsNullOrEmpty(this.PlotColor))
                {
                    // Only custom poller charts take a line color from PlotColor, read as hex.
                    chart.LineColor = GetColorFromString(PlotColor);
                }
            }
            else
            {
                chart.IsCPChart = false;
            }

            chart.PercentileValue = this.HorzLineAnnotations;
            chart.PercentileLineLabel = this.HorzLineAnnotationText;
            // All trend lines share one localized label from the resources.
            chart.TrendValues = this.TrendLines;
            chart.TrendLineLabel = Resources.Resources_Trend;
            chart.CustomAnnotationValues = this.CustomHorzLineAnnotations;
            chart.CustomAnnotationTexts = this.CustomHorzLineAnnotationsText;
            chart.PlotStyle = this.PlotStyle;

            return chart;
        }
        #endregion

        /// <summary>
        /// ReformatDataSet checks for "Area", so a bar chart drops its trailing empty bucket only
        /// when PlotStyle is AREA.
        /// </summary>
        public override string GetChartType()
        {
            return "Bar";
        }
    }
}
