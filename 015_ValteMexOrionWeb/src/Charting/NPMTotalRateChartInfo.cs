/*
 * Configures a TotalRateChart with a data bar and a rate line on two Y axes, using the base
 * LoadData. It sets the custom poller unit text, the rate layer style, YAxis settings on the
 * primary axis and RYAxis settings on the secondary axis, then the annotations and colors. Unlike
 * the MinMaxAvg chart, the secondary axis is applied whatever the number of subsets.
 */
using System;
using ValteMex.NPM.Common.Models;
using System.Drawing;

namespace ValteMex.Orion.Web.Charting
{
      [Serializable]
    public class NPMTotalRateChartInfo : NPMChartInfo
    {
        #region ChartAPI
        public override ChartBase CreateChart()
        {
            TotalRateChart chart = new TotalRateChart(this);
            chart.ChartSubsets = Subsets;

            // CP information
            if (null != this.CustomPoller)
            {
                chart.IsCPChart = true;
                chart.CustomPollerAssignment = this.CustomPollerAssignment;
                if (!string.IsNullOrEmpty(this.CustomPoller.Unit))
                {
                    // The overloads taking true are used for every poller type, not only array
                    // pollers.
                    chart.ChartUnitText = this.CustomPoller.UnitAbbv(true) + " = " + this.CustomPoller.GetUnit(true);
                }
            }
            else
            {
                chart.IsCPChart = false;
            }

            // The rate layer's style comes from ComparisonPlotStyle rather than PlotStyle.
            chart.RateLayerStyle = this.ComparisonPlotStyle;

            // Every matching axis is applied, so the last YAxis and the last RYAxis entries win.
            foreach (var ax in this.Axis)
            {
                if (ax.AxisName == "YAxis")
                {
                    
                                chart.YAxisLabel = ax.Label;
                                Color color = ax.Color;

                                if (!color.IsEmpty)
                                    chart.YAxisLabelsColor = ax.Color;
                                // should only be one entry, but iterate to be safe
                                chart.YUnit = ParseMacro(ax.LabelFormat.Substring(ax.LabelFormat.LastIndexOf('|') + 1).Trim());
                                // MINMAX sets both bounds and MAX or MIN one each; other modes
                                // leave the range unset.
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
                if (ax.AxisName == "RYAxis")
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

            chart.PercentileValue = this.HorzLineAnnotations;
            chart.PercentileLineLabel = this.HorzLineAnnotationText;
            chart.CustomAnnotationValues = this.CustomHorzLineAnnotations;
            chart.CustomAnnotationTexts = this.CustomHorzLineAnnotationsText;

            // Colors are set only as a pair: if either BarColor or LineColor is empty, neither
            // color is assigned.
            if (!String.IsNullOrEmpty(this.BarColor) && !String.IsNullOrEmpty(this.LineColor))
            {
                chart.DataBarColor = GetColorFromString(this.BarColor);
                chart.RateLineColor = GetColorFromString(this.LineColor);
            }

            return chart;
        }
        #endregion

        public override string GetChartType()
        {
            return "TotalRate";
        }
    }
}
