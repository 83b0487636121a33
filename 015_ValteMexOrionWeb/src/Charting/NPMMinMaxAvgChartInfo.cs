/*
 * Configures a MinMaxAvgChart with a primary and an optional secondary Y axis, using the base
 * LoadData. YAxis settings always go to the primary axis; RYAxis settings go to the secondary one
 * only when there are more than three subsets. The bar and average line colors come from BarColor
 * and LineColor when set, and otherwise from fixed positions in Subsets, so the subset count
 * decides which colors are used.
 */
using System;
using ValteMex.NPM.Common.Models;
using ValteMex.Orion.Core.Strings;
using System.Drawing;

namespace ValteMex.Orion.Web.Charting
{
      [Serializable]
    public class NPMMinMaxAvgChartInfo : NPMChartInfo
    {
        #region ChartAPI

        public override ChartBase CreateChart()
        {
            MinMaxAvgChart chart = new MinMaxAvgChart(this);
            chart.ChartSubsets = Subsets;

            foreach (var ax in this.Axis)
            {
                // Each YAxis entry overwrites the primary label, color, unit and range, so the
                // last one wins.
                if (ax.AxisName == "YAxis")
                    {
                        chart.YAxisLabel = ax.Label;
                        Color color = ax.Color;

                        if (!color.IsEmpty)
                            chart.YAxisLabelsColor = ax.Color;
                        // should only be one entry, but iterate to be safe
                        chart.YUnit = ParseMacro(ax.LabelFormat.Substring(ax.LabelFormat.LastIndexOf('|') + 1).Trim());
                        switch (ax.ManualScale)
                        {
                            case EManualScaleControl.MINMAX:
                                chart.YRangeMax = ax.Max;
                                chart.YRangeMin = ax.Min;
                                break;
                            case EManualScaleControl.MAX:
                                chart.YRangeMax = ax.Max;
                                break;
                            case EManualScaleControl.MIN:
                                chart.YRangeMin = ax.Min;
                                break;
                        }
                    }
                    // With three or fewer subsets, an RYAxis entry is ignored entirely.
                    if (ax.AxisName == "RYAxis" && this.Subsets.Count > 3)
                    {
                        chart.Y2AxisLabel = ax.Label;
                        if (!ax.Color.IsEmpty)
                            chart.Y2AxisLabelsColor = ax.Color;
                        // should only be one entry, but iterate to be safe
                        chart.Y2Unit = ParseMacro(ax.LabelFormat.Substring(ax.LabelFormat.LastIndexOf('|') + 1).Trim());
                        // Same mode rules as the primary axis, applied to the Y2 bounds.
                        switch (ax.ManualScale)
                        {
                            case EManualScaleControl.MINMAX:
                                chart.Y2RangeMax = ax.Max;
                                chart.Y2RangeMin = ax.Min;
                                break;
                            case EManualScaleControl.MAX:
                                chart.Y2RangeMax = ax.Max;
                                break;
                            case EManualScaleControl.MIN:
                                chart.Y2RangeMin = ax.Min;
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
                    // Array pollers use the overloads taking true for the unit text; no line color
                    // is taken from PlotColor on this chart.
                    if (this.CustomPoller.PollerType == CustomPollerType.ARRAY)
                        chart.ChartUnitText = this.CustomPoller.UnitAbbv(true) + " = " + this.CustomPoller.GetUnit(true);
                    else
                        chart.ChartUnitText = this.CustomPoller.UnitAbbv() + " = " + this.CustomPoller.GetUnit();
                }
            }
            else
            {
                chart.IsCPChart = false;
            }

            // Without BarColor, Subsets[0] must exist, or the index throws.
            if (!string.IsNullOrEmpty(this.BarColor))
            {
                chart.MinMaxBarColor = GetColorFromString(this.BarColor);
            }
            else
            {
                chart.MinMaxBarColor = this.Subsets[0].Color;
            }

            // Without LineColor, exactly two subsets use Subsets[1]'s color and any other count
            // uses Subsets[2]. Four subsets give the third subset's color, while one subset or
            // none makes the index throw.
            if (!string.IsNullOrEmpty(this.LineColor))
            {
                chart.AverageLineColor = GetColorFromString(this.LineColor);
            }
            else if (this.Subsets.Count == 2)
            {
                chart.AverageLineColor = this.Subsets[1].Color;
            }
            else
            {
                chart.AverageLineColor = this.Subsets[2].Color;
            }

            // No PlotStyle is copied to this chart, unlike the area and bar charts.
            chart.PercentileValue = this.HorzLineAnnotations;
            chart.PercentileLineLabel = this.HorzLineAnnotationText;
            chart.TrendValues = this.TrendLines;
            chart.TrendLineLabel = Resources.Resources_Trend;
            chart.CustomAnnotationValues = this.CustomHorzLineAnnotations;
            chart.CustomAnnotationTexts = this.CustomHorzLineAnnotationsText;

            return chart;
        }
        #endregion

        /// <summary>
        /// Not "Area", so ReformatDataSet trims the last empty bucket only when PlotStyle is AREA.
        /// </summary>
        public override string GetChartType()
        {
            return "MinMax";
        }
    }
}
