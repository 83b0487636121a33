/*
 * Builds the legacy chart images around one UltraChart control. The constructor sets default sizes
 * and fonts and hooks the scene-graph event; UpdateFromChartInfo then replaces the size, fonts and
 * texts from a ChartInfo. Derived charts build axes with CreateYAxis and add line, scatter or
 * column layers. CreateYAxis and CreateBarChartLayer read LabelsFont and BottomExtent when they
 * are called, so the chart info should be applied first. When the image renders,
 * _chart_FillSceneGraph draws the title labels and footnote labels straight into it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.UltraChart.Core.Layers;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Events;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.WebUI.UltraWebChart;
using ValteMex.NPM.Common.Models;

namespace ValteMex.Orion.Web.Charting
{
    /// <summary>
    /// Base control of the legacy charts: holds the chart control, the title and footnote texts
    /// it draws into the image, the sizes and fonts taken from the chart info, and the axis and
    /// layer builders the charts share.
    /// </summary>
    public class ChartBase : UserControl
    {
        /// <summary>The palette that series without a colour of their own cycle through.</summary>
        public static readonly Color[] LayerColors = new Color[]
        {
            Color.FromArgb(0, 102, 204), Color.FromArgb(204, 0, 0), Color.FromArgb(0, 153, 0),
            Color.FromArgb(255, 153, 0), Color.FromArgb(153, 51, 204), Color.FromArgb(0, 153, 153),
            Color.FromArgb(153, 102, 51), Color.FromArgb(255, 51, 153), Color.FromArgb(102, 102, 102),
            Color.FromArgb(153, 153, 0)
        };

        /// <summary>
        /// Pixel padding used by TitlesExtent, BottomExtent and the text placement in the
        /// scene-graph handler.
        /// </summary>
        private const int Margin = 4;

        /// <summary>
        /// The single chart control, added to Controls in the constructor; derived classes add
        /// their layers and series to it.
        /// </summary>
        protected UltraChart _chart;

        /// <summary>
        /// These labels are never added to Controls here; they only carry text that TitlesExtent
        /// measures and _chart_FillSceneGraph paints.
        /// </summary>
        public Label ChartTitle { get; private set; }
        public Label ChartSubTitle { get; private set; }
        public Label ChartTimeSpan { get; private set; }
        public Label UnitText { get; private set; }
        public Label TimeZoneText { get; private set; }
        public Label PercentileText { get; private set; }
        public Label TrendText { get; private set; }

        public ChartBase()
        {
            ChartTitle = new Label();
            ChartSubTitle = new Label();
            ChartTimeSpan = new Label();
            UnitText = new Label();
            TimeZoneText = new Label();
            PercentileText = new Label();
            TrendText = new Label();
            // Kept unless UpdateFromChartInfo receives a positive width or height.
            ChartWidth = 400;
            ChartHeight = 300;
            TitleFont = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Bold);
            LabelsFont = new Font(FontFamily.GenericSansSerif, 8f);

            _chart = new UltraChart();
            _chart.ID = "chart";
            // Subscribing here means the titles and footnotes are painted on every render of the
            // image.
            _chart.FillSceneGraph += _chart_FillSceneGraph;
            Controls.Add(_chart);
        }

        public int ChartWidth { get; set; }
        public int ChartHeight { get; set; }
        public Font TitleFont { get; set; }
        public Font LabelsFont { get; set; }

        /// <summary>The product version shown under the chart.</summary>
        protected string VersionDisplayString
        {
            get { return RegistrySettings.GetVersionDisplayString(); }
        }

        /// <summary>Height the title lines take at the top of the image.</summary>
        protected int TitlesExtent
        {
            get
            {
                // Example: a title font 16 px high, a subtitle with a 13 px labels font and an
                // empty time span give 4 + 16 + 13 = 33.
                int extent = Margin;
                if (!string.IsNullOrEmpty(ChartTitle.Text))
                    extent += TitleFont.Height;
                if (!string.IsNullOrEmpty(ChartSubTitle.Text))
                    extent += LabelsFont.Height;
                if (!string.IsNullOrEmpty(ChartTimeSpan.Text))
                    extent += LabelsFont.Height;
                return extent;
            }
        }

        /// <summary>Height below the plot: the axis labels and two footnote lines.</summary>
        protected int BottomExtent
        {
            // Example: with a 13 px labels font this is 3 * 13 + 3 * 4 = 51 pixels.
            get { return 3 * LabelsFont.Height + 3 * Margin; }
        }

        protected string ChartTitleLeft
        {
            // An empty or null text also hides the title, so no space is drawn for it.
            set { _chart.TitleLeft.Text = value; _chart.TitleLeft.Visible = !string.IsNullOrEmpty(value); }
        }

        protected string ChartTitleRight
        {
            set { _chart.TitleRight.Text = value; _chart.TitleRight.Visible = !string.IsNullOrEmpty(value); }
        }

        protected Color LeftTitleColor
        {
            set { _chart.TitleLeft.FontColor = value; }
        }

        protected Color RightTitleColor
        {
            set { _chart.TitleRight.FontColor = value; }
        }

        /// <summary>Takes the size, fonts and title texts of the chart info.</summary>
        protected void UpdateFromChartInfo(ChartInfo chartInfo)
        {
            // Zero or negative sizes leave the current size in place.
            if (chartInfo.Width > 0)
                ChartWidth = chartInfo.Width;
            if (chartInfo.Height > 0)
                ChartHeight = chartInfo.Height;

            // EFontSize: 0 large, 1 medium, 2 small; anything else keeps the medium defaults.
            switch (chartInfo.FontSize)
            {
                // Fonts are replaced with new objects. A medium size leaves whatever fonts are
                // current, which may differ from the constructor defaults if they were changed
                // before this call.
                case (int)EFontSize.LARGE:
                    TitleFont = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Bold);
                    LabelsFont = new Font(FontFamily.GenericSansSerif, 9f);
                    break;
                case (int)EFontSize.SMALL:
                    TitleFont = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Bold);
                    LabelsFont = new Font(FontFamily.GenericSansSerif, 7f);
                    break;
            }

            ChartTitle.Text = chartInfo.Title;
            // Example: SubTitle "Node A" and SubTitle2 "eth0" give "Node A eth0"; an empty
            // SubTitle2 leaves SubTitle alone.
            ChartSubTitle.Text = string.IsNullOrEmpty(chartInfo.SubTitle2)
                ? chartInfo.SubTitle
                : chartInfo.SubTitle + " " + chartInfo.SubTitle2;
            // "g" is the short date and short time pattern of the current culture.
            ChartTimeSpan.Text = chartInfo.StartTime.ToString("g") + " - " + chartInfo.EndTime.ToString("g");
            // Set after the switch so the side titles follow the font size chosen above.
            _chart.TitleLeft.Font = LabelsFont;
            _chart.TitleRight.Font = LabelsFont;
        }

        /// <summary>Binds the chart to the data set.</summary>
        public virtual void DataBind(DataSet dataset)
        {
            // The data set is assigned before base.DataBind so the control's binding sees it.
            _chart.Data.DataSource = dataset;
            base.DataBind();
        }

        /// <summary>A value axis over [min, max] whose labels are formatted for the unit.</summary>
        protected AxisItem CreateYAxis(AxisNumber axisNumber, string unit, double minValue, double maxValue, Color labelsColor)
        {
            AxisItem axis = new AxisItem();
            axis.axisNumber = axisNumber;
            axis.DataType = AxisDataType.Numeric;
            axis.Visible = true;
            axis.Extent = 60;
            axis.LineThickness = 1;
            // Only the primary Y axis draws major grid lines, so a secondary axis does not add a
            // second grid.
            axis.MajorGridLines.Visible = axisNumber == AxisNumber.Y_Axis;
            axis.MinorGridLines.Visible = false;
            axis.TickmarkStyle = AxisTickStyle.Smart;
            // A custom range is used only when both bounds are finite and real and max exceeds
            // min; otherwise the chart scales itself. Example: min 0 and max 0 fall back to
            // automatic scaling.
            if (IsValid(minValue) && IsValid(maxValue) && maxValue > minValue)
            {
                axis.RangeType = AxisRangeType.Custom;
                axis.RangeMin = minValue;
                axis.RangeMax = maxValue;
            }

            // The key is named after the axis, e.g. "LABEL_Y_Axis". The "<key>" format string
            // makes the chart format each label through the renderer stored in LabelHash. Axes
            // with different numbers keep separate renderers; a second call for the same axis
            // replaces the first renderer.
            string key = "LABEL_" + axisNumber;
            if (_chart.LabelHash == null)
                _chart.LabelHash = new Hashtable();
            _chart.LabelHash[key] = GetRenderer(unit);
            axis.Labels.ItemFormatString = "<" + key + ">";
            axis.Labels.Font = LabelsFont;
            axis.Labels.FontColor = labelsColor;
            return axis;
        }

        private static IRenderLabel GetRenderer(string unit)
        {
            // Matching ignores case and surrounding spaces, so " Mbps " picks the megabits
            // renderer. Null or blank means no unit. An unknown unit is passed, untrimmed, to the
            // default renderer.
            switch ((unit ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "%": return new PercentDisplayTypeRenderer();
                case "ms": return new ResponseTimeDisplayTypeRenderer();
                case "bps": return new BitsPerSecondDisplayTypeRenderer();
                case "mbps": return new MBitsPerSecondDisplayTypeRenderer();
                case "bytes": return new ByteDisplayTypeRenderer();
                case "pps": return new PacketsPerSecondDisplayTypeRenderer();
                case "packets": return new PacketsDisplayTypeRenderer();
                case "watts": return new WattsDisplayTypeRenderer();
                case "": return new DimensionlessDisplayTypeRenderer();
                default: return new DefaultDisplayTypeRenderer(unit);
            }
        }

        public static ChartArea CreateChartArea()
        {
            return new ChartArea();
        }

        /// <summary>Adds the series again as points (dots) on the time axis.</summary>
        protected virtual void AddScatterChartLayer(AxisItem xAxis, AxisItem yAxis, ChartArea chartArea, NumericTimeSeries series)
        {
            // The layer goes straight into the composite chart, but the series is not added to
            // _chart.Series, unlike the bar layer.
            ChartLayerAppearance layer = new ChartLayerAppearance();
            layer.ChartType = ChartType.ScatterChart;
            layer.Series.Add(series);
            layer.AxisX = xAxis;
            layer.AxisY = yAxis;
            layer.ChartArea = chartArea;
            _chart.CompositeChart.ChartLayers.Add(layer);
        }

        /// <summary>A dashed line layer for a trend series.</summary>
        protected ChartLayerAppearance GetTrendLayerAppearance(AxisItem xAxis, AxisItem yAxis, ChartArea chartArea, NumericTimeSeries series, string label)
        {
            // The layer is returned, not added: the caller must add it to the composite chart's
            // ChartLayers. DontPlot leaves gaps at null points instead of joining across them.
            // Setting the label changes the series passed in.
            ChartLayerAppearance layer = new ChartLayerAppearance();
            layer.ChartType = ChartType.LineChart;
            layer.Series.Add(series);
            layer.AxisX = xAxis;
            layer.AxisY = yAxis;
            layer.ChartArea = chartArea;
            LineChartAppearance line = (LineChartAppearance)layer.ChartTypeAppearance;
            line.Thickness = 2;
            line.DrawStyle = LineDrawStyle.Dash;
            line.NullHandling = NullHandling.DontPlot;
            series.Label = label;
            return layer;
        }

        /// <summary>
        /// Adds a column layer for the bar series of the derived chart (its _dataBarSeries, or its
        /// _dataSeries of NumericSeries): one series per subset, or per table of a custom poller
        /// chart, all on the first subset's field. A chart with rate series (_rateSeries) draws
        /// bars for its even subsets only, the odd ones being the rates, in the palette colour.
        /// </summary>
        protected void CreateBarChartLayer(AxisItem yAxis, ChartArea chartArea)
        {
            // Reflection reads fields of the concrete chart class. A private field declared on a
            // base class of that class is not found this way.
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            Type type = GetType();
            var field = type.GetField("_dataBarSeries", flags) ?? type.GetField("_dataSeries", flags);
            List<NumericSeries> bars = field == null ? null : field.GetValue(this) as List<NumericSeries>;
            if (bars == null)
                return;
            // Precondition: the concrete chart must expose public ChartSubsets and IsCPChart
            // properties; otherwise GetProperty returns null and the call throws.
            IList<Subset> subsets = (IList<Subset>)type.GetProperty("ChartSubsets").GetValue(this, null);
            bool isCP = (bool)type.GetProperty("IsCPChart").GetValue(this, null);
            // Only whether the _rateSeries field exists matters; its value is not read.
            bool totals = type.GetField("_rateSeries", flags) != null;

            AxisItem xAxis = new AxisItem();
            xAxis.axisNumber = AxisNumber.X_Axis;
            xAxis.DataType = AxisDataType.String;
            xAxis.MajorGridLines.Visible = false;
            xAxis.Labels.Visible = false;
            xAxis.Labels.SeriesLabels.Visible = false;
            xAxis.SetLabelAxisType = SetLabelAxisType.ContinuousData;
            xAxis.TickmarkStyle = AxisTickStyle.DataInterval;
            xAxis.TickmarkPercentage = 100;
            // The axis extent reserves room below the plot for the axis labels and both footnote
            // lines.
            xAxis.Extent = BottomExtent;
            xAxis.LineThickness = 1;
            chartArea.Axes.Add(xAxis);

            ChartLayerAppearance layer = new ChartLayerAppearance();
            layer.ChartType = ChartType.ColumnChart;
            layer.AxisX = xAxis;
            layer.AxisY = yAxis;
            layer.ChartArea = chartArea;
            // Example: six series with rate series on a chart that is not a custom poller chart
            // give i = 0, 2, 4, using subsets 0, 2 and 4. A custom poller chart steps by one, and
            // every bar uses subset 0.
            for (int i = 0; i < bars.Count; i += totals && !isCP ? 2 : 1)
            {
                Subset subset = subsets[isCP ? 0 : i];
                // Colours are set only when there are no rate series. A custom poller chart with a
                // single bar gets no explicit colour; with several, bar i cycles the palette, e.g.
                // i = 12 takes LayerColors[2]. Other charts use the subset's colour.
                if (!totals && (!isCP || bars.Count > 1))
                    bars[i].PEs.Add(new PaintElement(isCP ? LayerColors[i % LayerColors.Length] : subset.Color));
                // Each bar reads its label from the DateTime column and its value from its
                // subset's field.
                bars[i].Data.LabelColumn = "DateTime";
                bars[i].Data.ValueColumn = subset.Field;
                bars[i].Label = subset.Name;
                // The series is registered with the chart as well as the layer.
                _chart.Series.Add(bars[i]);
                layer.Series.Add(bars[i]);
            }
            _chart.CompositeChart.ChartLayers.Add(layer);
        }

        /// <summary>
        /// The legend text of a custom poller row: the label its table carries (the Label column
        /// of its first row), the same for every assignment.
        /// </summary>
        protected string GetLabelStringForRowId(CustomPollerAssignment assignment, string rowLabel)
        {
            return rowLabel;
        }

        /// <summary>False for NaN, infinities and the MinValue/MaxValue seeds of min/max searches.</summary>
        protected static bool IsValid(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value) && value != double.MaxValue && value != double.MinValue;
        }

        /// <summary>Draws the title lines at the top of the image and the footnotes at its bottom.</summary>
        protected virtual void _chart_FillSceneGraph(object sender, FillSceneGraphEventArgs e)
        {
            // The image size comes from the control's Width and Height units, truncated to whole
            // pixels.
            int width = (int)_chart.Width.Value;
            int height = (int)_chart.Height.Value;
            // Each AddText returns the next free y, and an empty text returns its own top, so a
            // missing title lets the subtitle move up. Example: with no title, the subtitle is
            // drawn at y = 2.
            int y = Margin / 2;
            y = AddText(e, ChartTitle.Text, TitleFont, new Rectangle(0, y, width, TitleFont.Height), StringAlignment.Center);
            y = AddText(e, ChartSubTitle.Text, LabelsFont, new Rectangle(0, y, width, LabelsFont.Height), StringAlignment.Center);
            AddText(e, ChartTimeSpan.Text, LabelsFont, new Rectangle(0, y, width, LabelsFont.Height), StringAlignment.Center);

            int line = LabelsFont.Height;
            // Example: a 300 px image with a 13 px font puts the first footnote row at y = 270 and
            // the second at 283. Unit and time zone share the first row, left and right;
            // percentile and trend share the second.
            Rectangle first = new Rectangle(Margin, height - 2 * line - Margin, width - 2 * Margin, line);
            Rectangle second = new Rectangle(Margin, height - line - Margin, width - 2 * Margin, line);
            AddText(e, UnitText.Text, LabelsFont, first, StringAlignment.Near);
            AddText(e, TimeZoneText.Text, LabelsFont, first, StringAlignment.Far);
            AddText(e, PercentileText.Text, LabelsFont, second, StringAlignment.Near);
            AddText(e, TrendText.Text, LabelsFont, second, StringAlignment.Far);
        }

        private static int AddText(FillSceneGraphEventArgs e, string text, Font font, Rectangle bounds, StringAlignment alignment)
        {
            // Nothing is drawn for an empty text, and the returned top lets the caller reuse that
            // line.
            if (string.IsNullOrEmpty(text))
                return bounds.Top;
            // Black text, aligned horizontally as requested and centred vertically in the bounds.
            Text primitive = new Text(bounds, text, new LabelStyle(font, Color.Black, false, true, false,
                alignment, StringAlignment.Center, TextOrientation.Horizontal));
            e.SceneGraph.Add(primitive);
            return bounds.Bottom;
        }
    }
}
