/*
 * Builds a composite chart that draws min/max bars as box layers, average lines, and an optional
 * comparison line on a second Y axis. It also draws horizontal percentile and custom-annotation
 * lines and optional trend lines. Callers set properties such as ChartSubsets, IsCPChart,
 * PercentileValue and TrendValues, then call DataBind(DataSet). DataBind sorts subsets into
 * parallel field, color, label and series lists, builds axes and layers, assigns data sources and
 * calls the base binding. That binding runs OnDataBinding, which pads the hidden time axis and
 * fills the two-point line series. In IsCPChart mode each table is one object and is first padded
 * to a shared set of timestamps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Web.UI.WebControls;
using Infragistics.UltraChart.Core.Layers;
using Infragistics.UltraChart.Data.Series;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;
using ValteMex.NPM.Common.Models;
using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Web.Charting
{
    /// <summary>
    /// Two modes run through every step. When IsCPChart is true, each DataTable in the bound
    /// DataSet gets its own box and average series. Otherwise one series is created per subset
    /// entry, and all series share the first table.
    /// </summary>
    public class MinMaxAvgChart : ChartBase
    {
        /// <summary>
        /// Raised once per PercentileValue entry each time SetPercentileLine runs. The arguments
        /// carry the value and its default string form.
        /// </summary>
        public event EventHandler<PercentileRenderedEventArgs> PercentileRendered;

        /// <summary>
        /// Caps the legend. In IsCPChart mode, average layers from index 15 on get an empty label,
        /// and the legend height is sized for at most this many rows.
        /// </summary>
        private const int MAXLEGENDITEMSCOUNT = 15;

        #region Chart Data Members
        /// <summary>
        /// Holds one two-point horizontal series per PercentileValue entry. The series are created
        /// in SetupChartLayers and refilled in SetPercentileLine.
        /// </summary>
        protected IList<NumericTimeSeries> _percentileSeries;
        /// <summary>
        /// Holds one two-point horizontal series per CustomAnnotationValues entry. The indexes
        /// match that list and CustomAnnotationTexts.
        /// </summary>
        protected IList<NumericTimeSeries> _customAnnotationsSeries;        
        /// <summary>
        /// Plots ChartSubsets[3].Field against the Y2 axis. It only gets a layer when
        /// SetupChartLayers finds more than three subsets.
        /// </summary>
        protected NumericTimeSeries _comparisonSeries;
        /// <summary>
        /// Indexes follow _avgFields in the default mode. In IsCPChart mode there is one entry per
        /// table for each average subset.
        /// </summary>
        protected IList<NumericTimeSeries> _averageSeries;
        /// <summary>
        /// Indexes follow _minFields and _maxFields in the default mode. In IsCPChart mode there is
        /// one entry per table for each min/max subset.
        /// </summary>
        protected IList<BoxSetSeries> _minMaxSeries;
        /// <summary>
        /// This hidden time axis carries the average, comparison, percentile, annotation and trend
        /// layers. OnDataBinding sets its range, and SetPercentileLine reads that range back.
        /// </summary>
        protected AxisItem _averageLineXAxis;
        /// <summary>
        /// This string axis carries the box layers. Its categories come from the DateTime column
        /// set as each box series' label column.
        /// </summary>
        protected AxisItem _boxXAxis;
        protected AxisItem _commonYAxis;
        protected AxisItem _commonY2Axis;
        /// <summary>
        /// Collects each box layer in the order CreateMinMaxLayer created it.
        /// </summary>
        protected IList<ChartLayerAppearance> _boxLayer;
        /// <summary>
        /// Holds the first table of the bound DataSet. It supplies StartDate and EndDate, the
        /// comparison data, and the data for every series in the default mode.
        /// </summary>
        private DataTable _historyTable;

        //Percentile Chart Members
        private CustomPollerAssignment _customPollerAssignment;
        /// <summary>
        /// One horizontal line is drawn at each value. In the default mode the values also widen
        /// the Y axis range.
        /// </summary>
        private IList<double> _percentileValue;
        private IList<double> _customAnnotationValues;
        private IList<string> _customAnnotationTexts;
        private IList<Subset> _chartSubsets;

        /// <summary>
        /// Both names feed ParseDataSet and the series column bindings. The label column is read
        /// and written only in IsCPChart mode.
        /// </summary>
        private string _dateTimeColumnName;
        private string _labelColumnName;
        private string _percentileLineLabel = String.Empty;
        
        private string _yUnit = String.Empty;
        private string _y2Unit = String.Empty;

        private Color _averageLineColor = Color.Blue;
        private Color _percentileLineColor = Color.DarkGray;
        private Color _minMaxBarColor = Color.FromArgb(255, 198, 252, 86);
        private Color _yAxisLabelsColor = Color.DimGray;
        private Color _y2AxisLabelsColor = Color.DimGray;

        private ChartAxisType _yAxisType = ChartAxisType.Default;
        private ChartAxisType _y2AxisType = ChartAxisType.Default;

        private EPlotStyleII _comparisonPlotStyle;
        /// <summary>
        /// Running extremes of every subset value that ParseDataSet could parse as a double. While
        /// they still hold their starting sentinels, no value has been seen.
        /// </summary>
        private double _rangeMin = double.MaxValue;
        private double _rangeMax = double.MinValue;
        /// <summary>
        /// Caller-supplied axis bounds. The sentinel defaults can never win the widening
        /// comparisons in GetMinMaxDataValue, so an unset bound has no effect.
        /// </summary>
        private double _yRangeMax = double.MinValue;
        private double _y2RangeMax = double.MinValue;
        private double _yRangeMin = double.MaxValue;
        private double _y2RangeMin = double.MaxValue;
        private bool _isCPChart;
        /// <summary>
        /// Used by NumberOfTicksToSkip. For example, 20 rows / 6 = 3.33, which is rounded up to 4.
        /// </summary>
        private readonly double _approximateTicksToShow = 6;

        // Trend Chart Members
        protected List<NumericTimeSeries> _trendSeries;
        /// <summary>
        /// Each key gets one series in _trendSeries, matched by the dictionary's enumeration order.
        /// </summary>
        private Dictionary<string, IList<DatePoint>> _trendValues;
        private Color _trendLineColor = Color.DarkViolet;
        private string _trendLineLabel;

        /// <summary>
        /// Holds one label per table in IsCPChart mode, taken from each table's first row. It is
        /// left empty in the default mode but still sizes the legend.
        /// </summary>
        IList<string> _labels;
        private int _barWidth;
        private int _delta;
        /// <summary>
        /// _minFields through _avgColors are filled by DataBind from subset types. An index i in
        /// the min lists refers to the same bar across fields, colors, labels and series.
        /// </summary>
        private IList<string> _minFields = new List<string>();
        private IList<string> _maxFields = new List<string>();
        private IList<string> _minMaxLabels = new List<string>();
        private IList<string> _avgLabels = new List<string>();
        private IList<Color> _minMaxColors = new List<Color>();
        private IList<string> _avgFields = new List<string>();
        private IList<Color> _avgColors = new List<Color>();
        #endregion


        /// <summary>
        /// The lists are created before UpdateFromChartInfo and SetupChart run, so later steps
        /// never meet a null collection. Property setters may replace them afterwards.
        /// </summary>
        public MinMaxAvgChart(ChartInfo chartInfo)
        {
           
            _percentileSeries = new List<NumericTimeSeries>();
            _trendSeries = new List<NumericTimeSeries>();
            _customAnnotationsSeries = new List<NumericTimeSeries>();
            _customAnnotationValues = new List<double>();
            _customAnnotationTexts = new List<string>();
            _averageSeries = new List<NumericTimeSeries>();
            _minMaxSeries = new List<BoxSetSeries>();
           
            _comparisonSeries = new NumericTimeSeries();
            _boxLayer = new List<ChartLayerAppearance>();
            _percentileValue = new List<double>();
            _dateTimeColumnName = "DateTime";
            _percentileLineLabel = String.Empty;
            _labelColumnName = "Label";

            UpdateFromChartInfo(chartInfo);
            TimeZoneText.Text = VersionDisplayString;
            SetupChart();
        }

        /// <summary>
        /// Adds nothing to the base initialization.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        /// <summary>
        /// Runs inside base.DataBind, after the data sources are assigned. At least two rows are
        /// needed because the half-span reads rows 0 and 1.
        /// </summary>
        protected override void OnDataBinding(EventArgs e)
        {
            base.OnDataBinding(e);
            if (_historyTable != null && _historyTable.Rows.Count > 1)
            {
                // Example: rows one day apart give 12 hours. The time axis then runs from 12 hours
                // before the first row to 12 hours after the last.
                TimeSpan timeDifference = CalculateHalfSpanBetweenDataPoints();

                if (_averageLineXAxis != null)
                {
                    _averageLineXAxis.RangeType = AxisRangeType.Custom;
                    _averageLineXAxis.RangeMin = StartDate.Subtract(timeDifference).Ticks;
                    _averageLineXAxis.RangeMax = EndDate.Add(timeDifference).Ticks;
                }

                // These run after the axis range is set because both read RangeMin and RangeMax
                // back from the axis.
                SetPercentileLine();
                SetUpTrendLine();
            }
        }

        /// <summary>
        /// Setup trend line for added to chart
        /// </summary>
        private void SetUpTrendLine()
        {
            // Starts from the first and last row dates and switches to the padded axis range when
            // that axis exists.
            DateTime rangeMinTime = StartDate;
            DateTime rangeMaxTime = EndDate;

            if (_averageLineXAxis != null)
            {
                rangeMinTime = new DateTime((long)_averageLineXAxis.RangeMin);
                rangeMaxTime = new DateTime((long)_averageLineXAxis.RangeMax);
            }

            if (_trendValues != null)
            {
                int index = 0;
                // Series are matched to keys by enumeration position. _trendSeries must therefore
                // hold at least as many entries as there are keys, which SetupChartLayers ensures
                // when TrendValues is set before DataBind.
                foreach (string key in _trendValues.Keys)
                {
                        //Clear points set as new data points available
                    _trendSeries[index].Points.Clear();

                    foreach (DatePoint item in _trendValues[key])
                    {
                        // Points are appended with an empty label, so each key's line follows its
                        // DatePoint list in order.
                        _trendSeries[index].Points.Add(new NumericTimeDataPoint(item.Date, item.Value, String.Empty, false));
                    }
                    // Assigns the same label on every pass, so the legend text equals
                    // TrendLineLabel.
                    TrendText.Text = _trendLineLabel;
                    index++;
                }
            }
        }

        /// <summary>
        /// Setup percentile line for added to chart
        /// </summary>
        private void SetPercentileLine()
        {

            // Each value becomes two points at the ends of the axis range, which draws a flat line
            // across the whole plot.
            DateTime rangeMinTime = StartDate;
            DateTime rangeMaxTime = EndDate;

            if (_averageLineXAxis != null)
            {
                rangeMinTime = new DateTime((long)_averageLineXAxis.RangeMin);
                rangeMaxTime = new DateTime((long)_averageLineXAxis.RangeMax);
            }

            // The series count was fixed in SetupChartLayers. PercentileValue must not grow after
            // that, or the index here would run past the series list.
            for (int i = 0; i < PercentileValue.Count; i++)
            {
                //Clear points set as new data points available
                _percentileSeries[i].Points.Clear();

                _percentileSeries[i].Points.Add(new NumericTimeDataPoint(rangeMinTime, _percentileValue[i], String.Empty, false));

                _percentileSeries[i].Points.Add(new NumericTimeDataPoint(rangeMaxTime, _percentileValue[i], String.Empty, false));

                // Raised after the points are set. The legend text is the value's default ToString
                // form, so it uses the current culture.
                var args = new PercentileRenderedEventArgs();
                args.PercentileValue = (double)_percentileValue[i];
                args.PercentileLegendText = _percentileValue[i].ToString();
                if (PercentileRendered != null)
                    PercentileRendered(this, args);

                // Assigned on each pass with the same label. It stays unchanged when
                // PercentileValue is empty.
                PercentileText.Text = _percentileLineLabel;
            }

            // Works the same way as the percentile lines: two points per value, spanning the
            // padded time range.
            for (int i = 0; i < CustomAnnotationValues.Count; i++)
            {
                //Clear points set as new data points available
                _customAnnotationsSeries[i].Points.Clear();

                _customAnnotationsSeries[i].Points.Add(new NumericTimeDataPoint(rangeMinTime, CustomAnnotationValues[i], String.Empty, false));

                _customAnnotationsSeries[i].Points.Add(new NumericTimeDataPoint(rangeMaxTime, CustomAnnotationValues[i], String.Empty, false));
            }
        }

        /// <summary>
        /// For monthly / weekly data we need to space the line by at least the span between two data points.
        /// Otherwise the data will be shifted
        /// </summary>
        /// <returns></returns>
        private TimeSpan CalculateHalfSpanBetweenDataPoints()
        {
            // Example: rows on 1 Jan and 8 Jan give 7 days, so the result is 3.5 days. Duration
            // keeps the result positive if row 1 is older than row 0.
            DateTime startDate = GetDateAtIndex(0);
            DateTime nextDate = GetDateAtIndex(1);
            TimeSpan timeSpan = nextDate - startDate;
            return TimeSpan.FromTicks((long)(timeSpan.Duration().Ticks / 2.0));
        }

        #region Setup functions

        /// <summary>
        /// Returns DateTime.MinValue when there is no history table or it has no rows. Otherwise it
        /// returns the date in the first row.
        /// </summary>
        private DateTime StartDate
        {
            get
            {
                if (_historyTable == null || _historyTable.Rows.Count == 0)
                {
                    return DateTime.MinValue;
                }
                return GetDateAtIndex(0);
            }
        }

        /// <summary>
        /// Returns DateTime.MaxValue when there are no rows. Otherwise it returns the date in the
        /// last row.
        /// </summary>
        private DateTime EndDate
        {
            get
            {
                if (_historyTable == null || _historyTable.Rows.Count == 0)
                {
                    return DateTime.MaxValue;
                }
                return GetDateAtIndex(_historyTable.Rows.Count - 1);
            }
        }

        /// <summary>
        /// Requires a non-null _historyTable. The cast needs the date column to hold DateTime
        /// values, which ParseDataSet guarantees in IsCPChart mode by typing that column as
        /// DateTime.
        /// </summary>
        private DateTime GetDateAtIndex(int index)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", "Index can not be negative.");
            }
            if (index >= _historyTable.Rows.Count)
            {
                throw new ArgumentOutOfRangeException("index", "Index is larger than the number of rows.");
            }
            return (DateTime)_historyTable.Rows[index][_dateTimeColumnName];
        }

        /// <summary>
        /// Returns 0 without a table. Otherwise it divides the row count by six and rounds up, so
        /// 40 rows give 7.
        /// </summary>
        private int NumberOfTicksToSkip
        {
            get
            {
                if (_historyTable == null)
                {
                    return 0;
                }

                var numberOfTicksToSkip = (int)Math.Ceiling(_historyTable.Rows.Count / _approximateTicksToShow);
                return numberOfTicksToSkip;
            }
        }

        /// <summary>
        /// Centers box layers around zero by key. With 3 box layers, keys 0, 1 and 2 give -1, 0 and
        /// 1. With a single layer, key 0 gives 0, and with no box layers it returns 0.
        /// </summary>
        private double GetDeltaValue(int key)
        {
            var numberOfChartLayers = 0;
            foreach (ChartLayerAppearance d in _chart.CompositeChart.ChartLayers)
            {
                if (d.ChartType == ChartType.BoxChart)
                {
                    numberOfChartLayers++;
                }
            }

            if (numberOfChartLayers == 0)
                return 0;
            else 
                return -0.5 * (numberOfChartLayers - 1) + key;
        }

        /// <summary>
        /// Applies default settings like colors and transparency to the chart
        /// </summary>
        private void SetupChart()
        {
            // Sets the chart to Composite so that SetupChartLayers can later add separate areas,
            // axes and layers. The size comes from ChartHeight and ChartWidth, which the IsCPChart
            // legend sizing may enlarge.
            _chart.Height = ChartHeight;
            _chart.Width = ChartWidth;
            _chart.ChartType = ChartType.Composite;
            _chart.Border.Thickness = 0;
            _chart.BackColor = Color.White;
            _chart.EmptyChartText = String.Empty;
            // Makes the value axes start at zero.
            _chart.Data.ZeroAligned = true;

            //Disable Tooltips, true => chart draws anchors under the cursor
            _chart.Tooltips.Display = TooltipDisplay.Never;

            // The label hash is created only when missing, so an existing one is kept.
            if (_chart.LabelHash == null)
            {
                _chart.LabelHash = new Hashtable();
            }

            // A lighter backward-diagonal gradient is applied to the chart's fills.
            GradientEffect gradient = new GradientEffect();
            gradient.Coloring = GradientColoringStyle.Lighter;
            gradient.Style = GradientStyle.BackwardDiagonal;

            _chart.Effects.Effects.Add(gradient);

            // The rendered image is stored in the session as PNG and served through the page named
            // below.
            _chart.DeploymentScenario.Scenario = ImageDeploymentScenario.Session;
            _chart.DeploymentScenario.ImageType = ImageFormat.Png;
            _chart.ImagePipePageName = "/Orion/Controls/ChartImagePipe.aspx";
        }

        /// <summary>
        /// Order matters here. The Y range is computed first, then the area and the two X axes,
        /// then box and average layers, the optional Y2 comparison, the legend axis and trend
        /// layers. The legend collects only layers present at that point, so the percentile and
        /// annotation layers added last do not appear in it.
        /// </summary>
        private void SetupChartLayers()
        {
            double minVal = 0;
            double maxVal = 0;
            // The starting zeros are always replaced by the out parameters.
            GetMinMaxDataValue(AxisNumber.Y_Axis, out minVal, out maxVal);
            _commonYAxis = CreateYAxis(AxisNumber.Y_Axis, YUnit, minVal, maxVal, _yAxisLabelsColor);

            ChartArea chartArea = ChartBase.CreateChartArea();
            chartArea.Axes.Add(_commonYAxis);

            _chart.CompositeChart.ChartAreas.Add(chartArea);

            _boxXAxis = CreateStandardXAxis(AxisDataType.String);
            
            chartArea.Axes.Add(_boxXAxis);

            _averageLineXAxis = CreateStandardXAxis(AxisDataType.Time);
            _averageLineXAxis.Visible = false;

            chartArea.Axes.Add(_averageLineXAxis);

            // When there are fewer max fields than average fields, the last average field is
            // dropped. For example, subsets MINMAX, AVG, AVG give one max and two averages, so
            // only the first average gets a line layer.
            if (_maxFields.Count < _avgFields.Count)
                _avgFields.RemoveAt(_avgFields.Count - 1);

            // In IsCPChart mode every table has the same columns, so the first min, max and
            // average fields are used for every object.
            if (IsCPChart)
            {
                // A single object uses MinMaxBarColor and AverageLineColor. Several objects take
                // colors from LayerColors, cycling by index modulo its length.
                if (_minMaxSeries.Count == 1)
                {
                    // Create min/max layer for avg min max chart
                    _boxLayer.Add(CreateMinMaxLayer(_commonYAxis, chartArea, _minMaxSeries[0], "0", _minFields[0], _maxFields[0], _minMaxBarColor, string.Format(Resources.CFGDATA_TM0_91, GetLabelStringForRowId(CustomPollerAssignment, _labels[0]))));
                    // Create average line layer for Average and trend chart
                    CreateAverageLineLayer(_commonYAxis, chartArea, _averageSeries[0], "0", _avgFields[0], string.Format(Resources.CFGDATA_TM0_92, GetLabelStringForRowId(CustomPollerAssignment, _labels[0])), _averageLineColor);
                }
                else
                {
                    // create layer for each distinct object in avg min max chart
                    for (int index = 0; index < _minMaxSeries.Count; index++)
                    {
                        // Each object's bar label is a formatted resource string built from its
                        // label through GetLabelStringForRowId.
                        _boxLayer.Add(CreateMinMaxLayer(_commonYAxis, chartArea, _minMaxSeries[index], index.ToString(), _minFields[0], _maxFields[0], ChartBase.LayerColors[index % ChartBase.LayerColors.Length], string.Format(Resources.CFGDATA_TM0_91, GetLabelStringForRowId(CustomPollerAssignment, _labels[index]))));
                    }
                    // create layer for each distinct object in avg min max chart
                    for (int index = 0; index < _averageSeries.Count; index++)
                    {
                        // Objects from index 15 onward get an empty label, so they add no named
                        // legend entry.
                        var label = (index<MAXLEGENDITEMSCOUNT)?string.Format(Resources.CFGDATA_TM0_92, GetLabelStringForRowId(CustomPollerAssignment, _labels[index])):string.Empty;
                        CreateAverageLineLayer(_commonYAxis, chartArea, _averageSeries[index], index.ToString(), _avgFields[0], label, ChartBase.LayerColors[index % ChartBase.LayerColors.Length]);
             
                    }
                }
            }
            else
            {
                // In the default mode, index i must exist in _minMaxSeries, _maxFields,
                // _minMaxColors and _minMaxLabels. A MIN subset followed by a MAX subset fills
                // these lists in step, just as one MINMAX subset does.
                for (int index = 0; index < _minFields.Count; index++)
                {
                    // Create MinMax Bar Layer
                    _boxLayer.Add(CreateMinMaxLayer(_commonYAxis, chartArea, _minMaxSeries[index], index.ToString(), _minFields[index], _maxFields[index], _minMaxColors[index], _minMaxLabels[index]));
                }
                // Each remaining average field gets its own line with its own color and label.
                for (int index = 0; index < _avgFields.Count; index++)
                {
                    // Create Line Layer
                    CreateAverageLineLayer(_commonYAxis, chartArea, _averageSeries[index], index.ToString(), _avgFields[index], _avgLabels[index], _avgColors[index]);
                }
            }

            // The comparison runs only when there are at least four subsets and the first two have
            // no Field2, meaning separate MIN and MAX entries. Subset 3 supplies the data, and the
            // last subset supplies the Y2 range.
            if (ChartSubsets.Count > 3 && (String.IsNullOrEmpty(ChartSubsets[0].Field2) && String.IsNullOrEmpty(ChartSubsets[1].Field2)))
            {
                GetMinMaxDataValue(AxisNumber.Y2_Axis, out minVal, out maxVal);
                _commonY2Axis = CreateYAxis(AxisNumber.Y2_Axis, Y2Unit, minVal, maxVal, _y2AxisLabelsColor);
                chartArea.Axes.Add(_commonY2Axis);
                // SPLINE and STEP choose those styles. POINTSPLUSLINE and any other value fall
                // back to a straight line.
                switch (ChartComparisonPlotStyle)
                {
                    case EPlotStyleII.SPLINE:
                        CreateSplineChartLayer(_commonY2Axis, chartArea);
                        break;
                    case EPlotStyleII.STEP:
                        CreateStepChartLayer(_commonY2Axis, chartArea);
                        break;
                    case EPlotStyleII.POINTSPLUSLINE:
                    default:
                        CreateLineChartLayer(_commonY2Axis, chartArea);
                        break;
                }

                // The comparison series is also passed to AddScatterChartLayer on the hidden time
                // axis and Y2.
                AddScatterChartLayer(_averageLineXAxis, _commonY2Axis, chartArea, _comparisonSeries);
            }

            //Add axis for labelling
            AxisItem labelAxis = new AxisItem();
            // This X2 axis draws no data. Its extent reserves space for the legend and titles.
            labelAxis.axisNumber = AxisNumber.X2_Axis;
            labelAxis.Visible = true;
            labelAxis.LineThickness = 1;
            labelAxis.LineColor = ColorTranslator.FromHtml("#EAEAEA");
          

            CompositeLegend compositeLegend = new CompositeLegend();
            compositeLegend.Border.Thickness = 0;

           
             // The legend is sized for at most 15 labels.
             int legendItemsCount;
             if (_labels.Count > MAXLEGENDITEMSCOUNT)
                 legendItemsCount = MAXLEGENDITEMSCOUNT;
             else
                 legendItemsCount = _labels.Count;
            // IsCPChart with several objects adds 28 pixels per legend row. Five objects add 140
            // pixels to the chart height and make both the label axis extent and the legend 140
            // pixels tall. Other charts use a single 14-pixel row.
            if (IsCPChart && legendItemsCount>1)
            {
                _chart.Height = new Unit(ChartHeight + (legendItemsCount * 28));
                labelAxis.Extent = (legendItemsCount * 28);
                compositeLegend.Bounds = new Rectangle(new Point(10, TitlesExtent), new Size(ChartWidth, (legendItemsCount * 28)));
            }
            else
            {
               labelAxis.Extent = 14;
               compositeLegend.Bounds = new Rectangle(new Point(10, TitlesExtent), new Size(ChartWidth, 14));
             
            }

            // TitlesExtent is added, but the total is capped at 500. For example, 15 rows give
            // 420; with a TitlesExtent of 100 that would be 520, so 500 is used.
            if (labelAxis.Extent + TitlesExtent <= 500)
                labelAxis.Extent += TitlesExtent;
            else
                labelAxis.Extent = 500;

            chartArea.Axes.Add(labelAxis);

           
            // One empty series is made per trend key before the layers are built, so
            // SetUpTrendLine can later fill them by index.
            if (_trendValues != null)
            {
                for (int i = 0; i < _trendValues.Count; i++)
                {
                    _trendSeries.Add(new NumericTimeSeries());
                }
                CreateTrendLineLayer(_commonYAxis, chartArea);
            }

            // Trend layers all share TrendLineLabel, so only the first matching layer, compared
            // case-insensitively, goes into the legend. Every other layer present at this point is
            // listed.
            bool trendLayerOnLegend = false;
            foreach (ChartLayerAppearance item in _chart.CompositeChart.ChartLayers)
            {
                if (item.Series[0].Label.Equals(TrendLineLabel, StringComparison.OrdinalIgnoreCase))
                {
                    if (!trendLayerOnLegend)
                    {
                        compositeLegend.ChartLayers.Add(item);
                    }
                    trendLayerOnLegend = true;
                }
                else
                {
                    compositeLegend.ChartLayers.Add(item);
                }
            }

            _chart.CompositeChart.Legends.Add(compositeLegend);
            // The series count follows PercentileValue as it stands now. The layers are added
            // after the legend is built, so they stay out of it.
            for (int i = 0; i < PercentileValue.Count; i++)
            {
                _percentileSeries.Add(new NumericTimeSeries());
            }
            Create95thPercentileLineLayer(_commonYAxis, chartArea);

            // The series count follows CustomAnnotationValues as it stands now.
            // CreateCustomAnnotationLineLayer then reads CustomAnnotationTexts at the same
            // indexes.
            for (int i = 0; i < CustomAnnotationValues.Count; i++)
            {
                _customAnnotationsSeries.Add(new NumericTimeSeries());
            }
            CreateCustomAnnotationLineLayer(_commonYAxis, chartArea);
        }

        /// <summary>
        /// Calculates Mim/Max value for chart axis'
        /// </summary>
        /// <param name="axisNumber"></param>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        private void GetMinMaxDataValue(AxisNumber axisNumber, out double minValue, out double maxValue)
        {
            #region Set values from table data.

            // Starts from inverted sentinels so that any real range replaces them.
            minValue = double.MaxValue;
            maxValue = double.MinValue;

            // IsCPChart mode uses the extremes ParseDataSet gathered from every table, not the
            // subset ranges.
            if (IsCPChart)
            {
                // Both extremes are used when they were set and differ.
                if (_rangeMin != _rangeMax && _rangeMax != double.MinValue && _rangeMin != double.MaxValue)
                {
                    //NOTE: If we do not separate _rangeMin  max from values it will be added to y ~ 1.7976931348623157E+308 
                    maxValue = _rangeMax;
                    minValue = _rangeMin;
                }
                else
                {
                    // If all values are equal and negative, for example -3, the range becomes -3
                    // to 0. If no value was parsed, min stays at its sentinel and max is replaced
                    // by a default below.
                    if (_rangeMin != _rangeMax && _rangeMin != double.MaxValue)
                        minValue = _rangeMin;
                    else if (_rangeMin == _rangeMax && _rangeMin < 0)
                    {
                        minValue = _rangeMin;
                        maxValue = 0;
                    }
                    else
                    {
                        maxValue = _rangeMax;
                        minValue = _rangeMin;
                    }

                  

                    // When nothing was parsed, or all values are zero, the max defaults to 100 for
                    // units MS or % (compared case-insensitively) and to 1,000,000 for other
                    // units.
                    if (YUnit.ToUpper() == "MS" || YUnit.ToUpper() == "%")
                    {
                        maxValue = (_rangeMax == double.MinValue || (_rangeMax == 0 && _rangeMin == 0)) ? 100 : maxValue;
                    }
                    else
                    {
                        maxValue = (_rangeMax == double.MinValue || (_rangeMax == 0 && _rangeMin == 0)) ? 1000000 : maxValue;
                    }
                }

                //Solves problem with first and last box hidden starts.
                if (axisNumber == AxisNumber.Y_Axis)
                {
                    if (maxValue < _yRangeMax)
                        maxValue = _yRangeMax;
                    if (minValue > _yRangeMin)
                        minValue = _yRangeMin;
                } else {
                    if (maxValue < _y2RangeMax)
                        maxValue = _y2RangeMax;
                    if (minValue > _y2RangeMin)
                        minValue = _y2RangeMin;
                }
            } else if (axisNumber == AxisNumber.Y_Axis)
            {
                // In the default mode the Y range is the union of every subset's RangeMin and
                // RangeMax. The last subset is skipped when the max and average counts differ,
                // since that subset feeds Y2.
                for (int j = 0; j < ChartSubsets.Count; j++)
                {
                    if (_maxFields.Count == _avgFields.Count || j != ChartSubsets.Count - 1)
                    {
                        if (minValue > ChartSubsets[j].RangeMin)
                        {
                            minValue = ChartSubsets[j].RangeMin;
                        }
                        if (maxValue < ChartSubsets[j].RangeMax)
                        {
                            maxValue = ChartSubsets[j].RangeMax;
                        }
                    }
                }

                // Percentile levels are folded in so every horizontal line falls within the axis.
                foreach (double item in PercentileValue)
                {
                    double percentile = (double)item;
                    if (maxValue < percentile)
                    {
                        maxValue = percentile;
                    }

                    if (minValue > percentile)
                    {
                        minValue = percentile;
                    }
                }
                // Annotation levels widen the range the same way.
                foreach (double item in CustomAnnotationValues)
                {
                    double customLevel = (double)item;
                    if (maxValue < customLevel)
                    {
                        maxValue = customLevel;
                    }

                    if (minValue > customLevel)
                    {
                        minValue = customLevel;
                    }
                }

                if (maxValue < _yRangeMax)
                    maxValue = _yRangeMax;
                if (minValue > _yRangeMin)
                   minValue = _yRangeMin;
            }
            else
            {
                // The Y2 range comes from the last subset only, then is widened by the caller's Y2
                // bounds.
                if (maxValue < ChartSubsets[ChartSubsets.Count - 1].RangeMax)
                {
                    maxValue = ChartSubsets[ChartSubsets.Count - 1].RangeMax;
                }

                if (minValue > ChartSubsets[ChartSubsets.Count - 1].RangeMin)
                {
                    minValue = ChartSubsets[ChartSubsets.Count - 1].RangeMin;
                }

                if (maxValue < _y2RangeMax)
                    maxValue = _y2RangeMax;
                if (minValue > _y2RangeMin)
                    minValue = _y2RangeMin;
            }

            // in some cases the range of a float value was {0; 0}
            // a tiny positive maximum keeps the axis range valid
            if (maxValue <= 0)
                maxValue = 5.562684646268003E-309;

            #endregion
        }

        /// <summary>
        /// Find if data points is constant
        /// </summary>
        /// <out name="value"></out>
        /// <returns></returns>
        private bool IsDataConstant(out double value) 
        {
            // Returns true when, in every row whose first-subset field is not DBNull, the first
            // two subsets' values match each other and match every other such row. Text "NULL" or
            // empty text counts as 0. If every row is skipped, it returns true with value
            // double.MinValue.
            value = 0;
            if (_historyTable == null)
            {
                return false;
            }
            double checkVal = double.MinValue;
            foreach (DataRow row in _historyTable.Rows) 
            {
                double tempMax,tempMin;
                // Rows with DBNull in the first subset field are ignored entirely.
                if (!Convert.IsDBNull(row[ChartSubsets[0].Field])) 
                {
                    if (!(row[ChartSubsets[0].Field].ToString() == "NULL") && !String.IsNullOrEmpty(row[ChartSubsets[0].Field].ToString()))
                    {
                        tempMax = Convert.ToDouble(row[ChartSubsets[0].Field]);
                    }
                    else 
                    {
                        tempMax = 0;
                    }
                    if (!(row[ChartSubsets[1].Field].ToString() == "NULL") && !String.IsNullOrEmpty(row[ChartSubsets[0].Field].ToString()))
                    {
                        tempMin = Convert.ToDouble(row[ChartSubsets[1].Field]);
                    }
                    else 
                    {
                        tempMin = 0;
                    }
                    // A row where the two values differ ends the check at once.
                    if (tempMax != tempMin) 
                    {
                        return false;
                    }

                    if (checkVal == double.MinValue)
                        checkVal = tempMax;
                    else if (checkVal != tempMax)
                        return false;
                }
            }
            value = checkVal;
            return true;
        }


        #region Axis creation functions

        /// <summary>
        /// Create a simple AxisItem for X or X2 Axis
        /// </summary>
        /// <returns></returns>
        private AxisItem CreateStandardXAxis(AxisDataType dataType)
        {
            // Always builds an X_Axis with hidden labels. The date type carries the line layers
            // and the string type carries the box categories.
            AxisItem axis = new AxisItem();

            axis.axisNumber = AxisNumber.X_Axis;
            axis.DataType = dataType;
            axis.SetLabelAxisType = SetLabelAxisType.GroupBySeries;
            axis.Labels.Visible = false;
            axis.TickmarkStyle = AxisTickStyle.Percentage;
            axis.TickmarkInterval = 1;
            axis.TickmarkIntervalType = AxisIntervalType.Weeks;
            axis.TickmarkPercentage = 20;
            axis.LineThickness = 1;
            axis.Labels.Font = LabelsFont;
            axis.Labels.FontColor = Color.DimGray;
            axis.Labels.HorizontalAlign = StringAlignment.Near;
            axis.Extent = BottomExtent;
            axis.MajorGridLines.Visible = false;

            return axis;
        }


        #endregion

        #region Layer creation functions

        /// <summary>
        /// Draws a box from the min column to the max column. Q1 and Q2 both point at min and Q3 at
        /// max, so each box spans min to max. The series is added to both _chart.Series and the new
        /// layer, and the layer is returned so the caller can keep it.
        /// </summary>
        private ChartLayerAppearance CreateMinMaxLayer(AxisItem yAxis, ChartArea chartArea, BoxSetSeries boxSetSeries, string key, string fieldMin, string fieldMax, Color color, string label) 
        {
            boxSetSeries.Data.MaxColumn = fieldMax;
            boxSetSeries.Data.MinColumn = fieldMin;
            boxSetSeries.Data.LabelColumn = DateTimeColumnName;

            PaintElement pe = new PaintElement();
            pe.Fill = color;
            // The fill is drawn more transparent than the outline.
            pe.FillOpacity = 130;
            pe.StrokeOpacity = 170;

            boxSetSeries.PEs.Add(pe);

            boxSetSeries.Key = key;
            boxSetSeries.Label = label;
            boxSetSeries.Data.Q1Column = fieldMin;
            boxSetSeries.Data.Q2Column = fieldMin;
            boxSetSeries.Data.Q3Column = fieldMax;

            _chart.Series.Add(boxSetSeries);
            ChartLayerAppearance boxLayer = new ChartLayerAppearance();
            boxLayer.Series.Add(boxSetSeries);

            boxLayer.ChartType = ChartType.BoxChart;
            boxLayer.AxisX = _boxXAxis;
            boxLayer.AxisY = yAxis;
            boxLayer.ChartArea = chartArea;
            boxLayer.LegendItem = LegendItemType.Series;
            ((BoxChartAppearance)boxLayer.ChartTypeAppearance).BoxWidthFactor = 1;
            _chart.CompositeChart.ChartLayers.Add(boxLayer);
            return boxLayer;
        }

        /// <summary>
        /// Draws a spline with zero tension and no anchors, 4 pixels thick, skipping null values.
        /// The same series also goes to AddScatterChartLayer on the hidden time axis.
        /// </summary>
        private void CreateAverageLineLayer(AxisItem yAxis, ChartArea chartArea, NumericTimeSeries averageSeries, string key, string field, string label, Color color)
        {
            averageSeries.PEs.Add(new PaintElement(color));

            averageSeries.Data.TimeValueColumn = DateTimeColumnName;
            averageSeries.Data.ValueColumn = field;
            averageSeries.Label = label;
            averageSeries.Key = key;

            _chart.Series.Add(averageSeries);
            ChartLayerAppearance averageLineLayer = new ChartLayerAppearance();
            averageLineLayer.Series.Add(averageSeries);

            averageLineLayer.ChartType = ChartType.SplineChart;
            averageLineLayer.AxisX = _averageLineXAxis;
            averageLineLayer.AxisY = yAxis;
            averageLineLayer.ChartArea = chartArea;

            ((SplineChartAppearance)averageLineLayer.ChartTypeAppearance).MidPointAnchors = false;
            ((SplineChartAppearance)averageLineLayer.ChartTypeAppearance).StartStyle = LineCapStyle.NoAnchor;
            ((SplineChartAppearance)averageLineLayer.ChartTypeAppearance).EndStyle = LineCapStyle.NoAnchor;
            ((SplineChartAppearance)averageLineLayer.ChartTypeAppearance).Thickness = 4;
            ((SplineChartAppearance)averageLineLayer.ChartTypeAppearance).SplineTension = 0;
            ((SplineChartAppearance)averageLineLayer.ChartTypeAppearance).NullHandling = NullHandling.DontPlot;

            _chart.CompositeChart.ChartLayers.Add(averageLineLayer);

            AddScatterChartLayer(_averageLineXAxis, yAxis, chartArea, averageSeries);
        }

        /// <summary>
        /// All three comparison builders read ChartSubsets[3]. The caller only invokes them when
        /// more than three subsets exist.
        /// </summary>
        private void CreateLineChartLayer(AxisItem yAxis, ChartArea chartArea)
        {
            _comparisonSeries.PEs.Add(new PaintElement(ChartSubsets[3].Color));

            _comparisonSeries.Data.LabelColumn = DateTimeColumnName;
            _comparisonSeries.Data.TimeValueColumn = DateTimeColumnName;
            _comparisonSeries.Data.ValueColumn = ChartSubsets[3].Field;
            _comparisonSeries.Label = ChartSubsets[3].Name;

            _chart.Series.Add(_comparisonSeries);

            ChartLayerAppearance comparisonLineLayer = new ChartLayerAppearance();
            comparisonLineLayer.Series.Add(_comparisonSeries);
            comparisonLineLayer.ChartType = ChartType.LineChart;
            comparisonLineLayer.AxisX = _averageLineXAxis;
            comparisonLineLayer.AxisY = yAxis;
            comparisonLineLayer.ChartArea = chartArea;


            ((LineChartAppearance)comparisonLineLayer.ChartTypeAppearance).MidPointAnchors = false;
            ((LineChartAppearance)comparisonLineLayer.ChartTypeAppearance).StartStyle = LineCapStyle.NoAnchor;
            ((LineChartAppearance)comparisonLineLayer.ChartTypeAppearance).EndStyle = LineCapStyle.NoAnchor;
            ((LineChartAppearance)comparisonLineLayer.ChartTypeAppearance).Thickness = 4;
            ((LineChartAppearance)comparisonLineLayer.ChartTypeAppearance).NullHandling = NullHandling.DontPlot;

            _chart.CompositeChart.ChartLayers.Add(comparisonLineLayer);
        }

        /// <summary>
        /// Same bindings as the line variant, but drawn as a spline without null handling set.
        /// </summary>
        private void CreateSplineChartLayer(AxisItem yAxis, ChartArea chartArea)
        {
            _comparisonSeries.PEs.Add(new PaintElement(ChartSubsets[3].Color));

            _comparisonSeries.Data.LabelColumn = DateTimeColumnName;
            _comparisonSeries.Data.TimeValueColumn = DateTimeColumnName;
            _comparisonSeries.Data.ValueColumn = ChartSubsets[3].Field;
            _comparisonSeries.Label = ChartSubsets[3].Name;

            _chart.Series.Add(_comparisonSeries);
            ChartLayerAppearance comparisonLineLayer = new ChartLayerAppearance();
            comparisonLineLayer.Series.Add(_comparisonSeries);
            comparisonLineLayer.ChartType = ChartType.SplineChart;
            comparisonLineLayer.AxisX = _averageLineXAxis;
            comparisonLineLayer.AxisY = yAxis;
            comparisonLineLayer.ChartArea = chartArea;

            ((SplineChartAppearance)comparisonLineLayer.ChartTypeAppearance).MidPointAnchors = false;
            ((SplineChartAppearance)comparisonLineLayer.ChartTypeAppearance).StartStyle = LineCapStyle.NoAnchor;
            ((SplineChartAppearance)comparisonLineLayer.ChartTypeAppearance).EndStyle = LineCapStyle.NoAnchor;
            ((SplineChartAppearance)comparisonLineLayer.ChartTypeAppearance).Thickness = 4;

            _chart.CompositeChart.ChartLayers.Add(comparisonLineLayer);
        }

        /// <summary>
        /// Same bindings as the line variant, but drawn as a step chart with default appearance.
        /// </summary>
        private void CreateStepChartLayer(AxisItem yAxis, ChartArea chartArea)
        {
            _comparisonSeries.PEs.Add(new PaintElement(ChartSubsets[3].Color));

            _comparisonSeries.Data.LabelColumn = DateTimeColumnName;
            _comparisonSeries.Data.TimeValueColumn = DateTimeColumnName;
            _comparisonSeries.Data.ValueColumn = ChartSubsets[3].Field;
            _comparisonSeries.Label = ChartSubsets[3].Name;

            _chart.Series.Add(_comparisonSeries);
            ChartLayerAppearance comparisonLineLayer = new ChartLayerAppearance();
            comparisonLineLayer.Series.Add(_comparisonSeries);
            comparisonLineLayer.ChartType = ChartType.StepChart;
            comparisonLineLayer.AxisX = _averageLineXAxis;
            comparisonLineLayer.AxisY = yAxis;
            comparisonLineLayer.ChartArea = chartArea;

            _chart.CompositeChart.ChartLayers.Add(comparisonLineLayer);
        }

        /// <summary>
        /// Adds one dashed, 1-pixel line layer per percentile series on the hidden time axis.
        /// </summary>
        private void Create95thPercentileLineLayer(AxisItem yAxis, ChartArea chartArea)
        {
          

            for (int index = 0; index < _percentileSeries.Count; index++)
            {
                _percentileSeries[index].PEs.Add(new PaintElement(PercentileLineColor));

                _chart.Series.Add(_percentileSeries[index]);

                ChartLayerAppearance percentileLineLayer = new ChartLayerAppearance();
                percentileLineLayer.Series.Add(_percentileSeries[index]);

                percentileLineLayer.ChartType = ChartType.LineChart;
                percentileLineLayer.AxisX = _averageLineXAxis;
                percentileLineLayer.AxisY = yAxis;
                percentileLineLayer.ChartArea = chartArea;
                ChartTextAppearance text = new ChartTextAppearance();
                text.Row = 0;
                text.Column = 0;
                text.Visible = true;
                text.HorizontalAlign = StringAlignment.Near;
                text.VerticalAlign = StringAlignment.Far;
                // Fix for the Percentile and the '%' format
                // Splitting the text by a 'space' character and using the first element 
                // of the resulting array will give us a string similar to the example below:
                // 23 %
                string[] lineStringArray = PercentileLineLabel.Split(new char[] { ' ' });
                text.ItemFormatString = lineStringArray[0];

                ((LineChartAppearance)percentileLineLayer.ChartTypeAppearance).MidPointAnchors = false;
                ((LineChartAppearance)percentileLineLayer.ChartTypeAppearance).DrawStyle = LineDrawStyle.Dash;
                ((LineChartAppearance)percentileLineLayer.ChartTypeAppearance).StartStyle = LineCapStyle.NoAnchor;
                ((LineChartAppearance)percentileLineLayer.ChartTypeAppearance).EndStyle = LineCapStyle.NoAnchor;
                ((LineChartAppearance)percentileLineLayer.ChartTypeAppearance).Thickness = 1;
                ((LineChartAppearance)percentileLineLayer.ChartTypeAppearance).ChartText.Add(text);

                _chart.CompositeChart.ChartLayers.Add(percentileLineLayer);
            }
        }

        /// <summary>
        /// Every trend series shares the same label and color. The layer itself comes from
        /// GetTrendLayerAppearance on the hidden time axis.
        /// </summary>
        private void CreateTrendLineLayer(AxisItem yAxis, ChartArea chartArea)
        {
            foreach (NumericTimeSeries series in _trendSeries)
            {
                series.Label = TrendLineLabel;
                series.PEs.Add(new PaintElement(_trendLineColor));

                _chart.Series.Add(series);
                _chart.CompositeChart.ChartLayers.Add(GetTrendLayerAppearance(_averageLineXAxis, yAxis, chartArea, series, _trendLineLabel));
            }
        }

        /// <summary>
        /// Draws solid dark-blue 2-pixel lines. CustomAnnotationTexts must have an entry for every
        /// annotation series index.
        /// </summary>
        private void CreateCustomAnnotationLineLayer(AxisItem yAxis, ChartArea chartArea)
        {
            for (int index = 0; index < _customAnnotationsSeries.Count; index++)
            {
                _customAnnotationsSeries[index].PEs.Add(new PaintElement(Color.DarkBlue));

                 _chart.Series.Add(_customAnnotationsSeries[index]);

                ChartLayerAppearance percentileLineLayer = new ChartLayerAppearance();
                percentileLineLayer.Series.Add(_customAnnotationsSeries[index]);

                percentileLineLayer.ChartType = ChartType.LineChart;
                percentileLineLayer.AxisX = _averageLineXAxis;
                percentileLineLayer.AxisY = yAxis;
                percentileLineLayer.ChartArea = chartArea;
                ChartTextAppearance text = new ChartTextAppearance();
                text.Row = 0;
                text.Column = 1;
                text.Visible = true;
                text.HorizontalAlign = StringAlignment.Far;
                text.VerticalAlign = StringAlignment.Far;
                text.FontColor = Color.DarkBlue;
                text.ItemFormatString = _customAnnotationTexts[index];

                ((LineChartAppearance)percentileLineLayer.ChartTypeAppearance).MidPointAnchors = false;
                ((LineChartAppearance)percentileLineLayer.ChartTypeAppearance).DrawStyle = LineDrawStyle.Solid;
                ((LineChartAppearance)percentileLineLayer.ChartTypeAppearance).StartStyle = LineCapStyle.NoAnchor;
                ((LineChartAppearance)percentileLineLayer.ChartTypeAppearance).EndStyle = LineCapStyle.NoAnchor;
                ((LineChartAppearance)percentileLineLayer.ChartTypeAppearance).Thickness = 2;
                ((LineChartAppearance)percentileLineLayer.ChartTypeAppearance).ChartText.Add(text);

                _chart.CompositeChart.ChartLayers.Add(percentileLineLayer);
            }
        }

        #endregion
        #endregion

        #region DataBind functions
        /// <summary>
        /// Collects the distinct timestamps across all tables and sorts them ascending. Each table
        /// is rebuilt with one row per timestamp and every subset field stored as a string. For
        /// example, table A with 10:00 and 11:00 and table B with 11:00 and 12:00 both become
        /// 10:00, 11:00 and 12:00. A's 12:00 row gets empty values and A's first label.
        /// </summary>
        private DataSet ParseDataSet(DataSet dataSet)
        {
            DataSet parcedDataSet= new DataSet();
           
            List<DateTime> dates= new List<DateTime>();
            foreach (DataTable dataTable in dataSet.Tables)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    // Uses a linear Contains, so the cost grows with the number of rows times the
                    // number of distinct dates.
                    if (!(dates.Contains(Convert.ToDateTime(row[_dateTimeColumnName]))))
                    {
                        dates.Add(Convert.ToDateTime(row[_dateTimeColumnName]));
                    }
                }
            }
            dates.Sort();

            foreach (DataTable initDataTable in dataSet.Tables)
            {
                DataTable parcedTable = new DataTable();
                // The date column is typed DateTime, which lets GetDateAtIndex cast it directly.
                parcedTable.Columns.Add(_dateTimeColumnName, typeof(DateTime));
                foreach (Subset subset in _chartSubsets)
                {
                    parcedTable.Columns.Add(subset.Field, typeof(string));
                }
                if (IsCPChart)
                    parcedTable.Columns.Add(_labelColumnName, typeof(string));
                //if having holes, fill them
                foreach (DateTime time in dates)
                {
                    DataRow newRow = null;
                    newRow = parcedTable.NewRow();
                    parcedTable.Rows.Add(newRow);
                    Boolean flag = false;
                    foreach (DataRow row in initDataTable.Rows)
                    {
                        // Every source row with this timestamp writes into the same new row, so a
                        // duplicate timestamp overwrites earlier values.
                        if (Convert.ToDateTime(row[_dateTimeColumnName]) == time)
                        {
                            newRow[_dateTimeColumnName] = Convert.ToDateTime(row[_dateTimeColumnName]);
                            foreach (Subset subset in _chartSubsets)
                            {
                                if (!string.IsNullOrEmpty(Convert.ToString(row[subset.Field])))
                                    newRow[subset.Field] = Convert.ToString(row[subset.Field]);
                                else
                                    newRow[subset.Field] = null;
                                double parseResult;

                                if (!string.IsNullOrEmpty(Convert.ToString(row[subset.Field])))
                                {
                                    // Only values that parse as doubles, under the current
                                    // culture, widen _rangeMin and _rangeMax. These fields are
                                    // never reset, so later calls keep the earlier extremes.
                                    if (double.TryParse(Convert.ToString(newRow[subset.Field]), out parseResult))
                                    {
                                        if (parseResult > _rangeMax)
                                            _rangeMax = parseResult;
                                        if (parseResult < _rangeMin)
                                            _rangeMin = parseResult;
                                    }
                                }
                            }
                            if (IsCPChart)
                                newRow[_labelColumnName] = Convert.ToString(row[_labelColumnName]);
                            flag = true;
                        }

                    }
                    // A timestamp missing from this table gets empty strings for every subset
                    // field.
                    if (!flag)
                    {
                        newRow[_dateTimeColumnName] = time;
                        foreach (Subset subset in _chartSubsets)
                        {
                            newRow[subset.Field] = string.Empty;
                        }
                        // The hole row takes the label from the table's first row, so an object
                        // keeps one label on every row.
                        if (initDataTable.Rows.Count > 0 && IsCPChart)
                            newRow[_labelColumnName] = Convert.ToString(initDataTable.Rows[0][_labelColumnName]);
                        else
                            if (IsCPChart) newRow[_labelColumnName] = string.Empty;
                    }
                }
                parcedDataSet.Tables.Add(parcedTable);
            }
           
           
            return parcedDataSet;
        }

        /// <summary>
        /// The entry point for binding. In IsCPChart mode it normalizes the tables first,
        /// classifies subsets into the parallel lists, keeps the first table, reads per-table
        /// labels, builds the layers, then binds. Each call appends to the lists and adds layers
        /// again.
        /// </summary>
        public override void DataBind(DataSet dataset)
        {
            if (IsCPChart)
            {
                dataset = ParseDataSet(dataset);
            }
            foreach (var subset in ChartSubsets)
            {
                // Subset types are matched case-insensitively, and unknown types are ignored. MIN
                // adds only a field, while MAX adds the color, series and an empty label, so a MIN
                // and MAX pair lines up like one MINMAX entry.
                switch (subset.SubsetType.ToUpper())
                {
                    case "MINMAX%UTIL":
                    case "MINMAX":
                        _minFields.Add(subset.Field);
                        _maxFields.Add(subset.Field2);
                        _minMaxColors.Add(subset.Color);
                        if (IsCPChart)
                        {
                            for (int i = 0; i < dataset.Tables.Count; i++)
                                _minMaxSeries.Add(new BoxSetSeries());
                        }
                        else
                            _minMaxSeries.Add(new BoxSetSeries());
                        _minMaxLabels.Add(subset.Name);
                        break;
                    case "MIN":
                        _minFields.Add(subset.Field);
                        break;
                    case "MAX":
                        _maxFields.Add(subset.Field);
                        _minMaxColors.Add(subset.Color);
                        if (IsCPChart)
                        {
                            for (int i = 0; i < dataset.Tables.Count; i++)
                                _minMaxSeries.Add(new BoxSetSeries());
                        }
                        else
                            _minMaxSeries.Add(new BoxSetSeries());
                        _minMaxLabels.Add(string.Empty);
                        break;
                    case "AVG%UTIL":
                    case "AVG":
                        _avgFields.Add(subset.Field);
                        _avgColors.Add(subset.Color);
                        if (IsCPChart)
                        {
                            for (int i = 0; i < dataset.Tables.Count; i++)
                                _averageSeries.Add(new NumericTimeSeries());
                        }
                        else
                            _averageSeries.Add(new NumericTimeSeries());
                        _avgLabels.Add(subset.Name);
                        break;
                }
            }

            // Index 0 is read unconditionally, so the DataSet must hold at least one table.
            _historyTable = dataset.Tables[0];
            _labels = new List<String>();
            if (IsCPChart)
            {
                for (int i = 0; i < dataset.Tables.Count; i++)
                {

                    // Reads the first row, so every table must have at least one row. After
                    // ParseDataSet every table has one row per distinct date.
                    _labels.Add(Convert.ToString(dataset.Tables[i].Rows[0][_labelColumnName]));
                }
            }
            // The layers must exist before binding, because the overload below assigns data
            // sources to the series they use.
            SetupChartLayers();
            DataBind(dataset, "Percentile" ,"History");
        }

        /// <summary>
        /// Bind a data set and a data table to the chart.
        /// The data set contains the Percentile Data.
        /// The data table contains the History Data.
        /// </summary>
        /// <param name="dataset"></param>
        /// <param name="percentileTableName"></param>
        /// <param name="historyTableName"></param>
        public void DataBind(DataSet dataset, String percentileTableName, String historyTableName)
        {
            DataTable percentileTable = dataset.Tables[percentileTableName];

            if (IsCPChart)
            {
                // Series i is bound to table i, which requires at least as many entries in both
                // series lists as there are tables.
                for (int i = 0; i < dataset.Tables.Count; i++)
                {
                    _minMaxSeries[i].Data.DataSource = dataset.Tables[i];
                    _averageSeries[i].Data.DataSource = dataset.Tables[i];
                }
            }
            else
            {
                // In the default mode every series reads the first table, each from its own
                // columns.
                for (var i = 0; i < _averageSeries.Count; i++)
                {
                    _averageSeries[i].Data.DataSource = _historyTable;
                }
                for (var i = 0; i < _minMaxSeries.Count; i++)
                {
                    _minMaxSeries[i].Data.DataSource = _historyTable;
                }
            }

            // The comparison series is always bound to the first table, even when it has no layer.
            _comparisonSeries.Data.DataSource = _historyTable;

            // The base binding raises OnDataBinding, which pads the time axis and fills the
            // percentile, annotation and trend points.
            base.DataBind();
        }

        #endregion
        #region public Properties
        /// <summary>
        /// It is max value of Y axis, if the value of this parameter are larger then max value of chart data then this value will be used.
        /// </summary>
        public double YRangeMax
        {
            // Write-only. The value can only raise the Y maximum found in the data.
            set { _yRangeMax = value; }
        }


        /// <summary>
        ///It is max value of Y2 axis, if the value of this parameter are larger then max value of chart data then this value will be used.
        /// </summary>
        public double Y2RangeMax
        {
            // Write-only. The value can only raise the Y2 maximum.
            set { _y2RangeMax = value; }
        }

        /// <summary>
        /// It is min value of Y axis, if the value of this parameter are bigger then min value of chart data then this value will be used.
        /// </summary>
        public double YRangeMin
        {
            // Write-only. The value can only lower the Y minimum.
            set { _yRangeMin = value; }
        }


        /// <summary>
        /// It is min value of Y2 axis, if the value of this parameter are bigger then min value of chart data then this value will be used.
        /// </summary>
        public double Y2RangeMin
        {
            // Write-only. The value can only lower the Y2 minimum.
            set { _y2RangeMin = value; }
        }

        /// <summary>
        /// Must be set before DataBind. Subset order matters: entries 0 and 1 decide whether the
        /// comparison is drawn, entry 3 supplies it, and the last entry sets the Y2 range.
        /// </summary>
        public IList<Subset> ChartSubsets
        {
            get { return _chartSubsets; }
            set { _chartSubsets = value; }
        }

        /// <summary>
        /// Must be set before DataBind, since it changes table parsing, series counts, layer
        /// building, axis ranges and legend sizing.
        /// </summary>
        public bool IsCPChart
        {
            get { return _isCPChart; }
            set { _isCPChart = value; }
        }

        public CustomPollerAssignment CustomPollerAssignment
        {
            get { return _customPollerAssignment; }
            set { _customPollerAssignment = value; }
        }

        /// <summary>
        /// Write-only. Sets the text shown in the unit label.
        /// </summary>
        public string ChartUnitText
        {
            set
            {
                UnitText.Text = value;
            }
        }

        /// <summary>
        /// The same field is used in ParseDataSet, GetDateAtIndex and every series binding, so a
        /// change must happen before DataBind.
        /// </summary>
        public string DateTimeColumnName
        {
            get { return _dateTimeColumnName; }
            set { _dateTimeColumnName = value; }
        }

        /// <summary>
        /// Used only for a single-object IsCPChart chart.
        /// </summary>
        public Color AverageLineColor
        {
            get { return _averageLineColor; }
            set { _averageLineColor = value; }
        }

        /// <summary>
        /// Applied to every percentile line.
        /// </summary>
        public Color PercentileLineColor
        {
            get { return _percentileLineColor; }
            set { _percentileLineColor = value; }
        }

        /// <summary>
        /// Used only for a single-object IsCPChart chart. Other charts use LayerColors or the
        /// subset colors.
        /// </summary>
        public Color MinMaxBarColor
        {
            get { return _minMaxBarColor; }
            set { _minMaxBarColor = value; }
        }

        /// <summary>
        /// Float collection of custom annotation levels
        /// </summary>
        public IList<double> CustomAnnotationValues
        {
            // Each value also widens the Y range in the default mode.
            get { return _customAnnotationValues; }
            set { _customAnnotationValues = value; }
        }

        /// <summary>
        /// string collection of custom annotation levels
        /// </summary>
        public IList<string> CustomAnnotationTexts
        {
            // Needs an entry at each index of CustomAnnotationValues.
            get { return _customAnnotationTexts; }
            set
            {
                _customAnnotationTexts = value;
            }
        }

        /// <summary>
        /// Float collection of percentiles for all ip-addresses
        /// </summary>
        public IList<double> PercentileValue
        {
            // Each value produces a line and a PercentileRendered event.
            get { return _percentileValue; }
            set { _percentileValue = value; }
        }


        /// <summary>
        /// Dictionary for TrendValues.
        /// Key : Column name
        /// Value : Trend data points
        /// </summary>
        public Dictionary<string, IList<DatePoint>> TrendValues
        {
            // Must be set before DataBind so that one series is created per key.
            get { return _trendValues; }
            set { _trendValues = value; }
        }

        /// <summary>
        /// Trend line Label
        /// </summary>
        public string TrendLineLabel
        {
            // Used both as each trend series' label and as the key for the single trend legend
            // entry.
            get { return _trendLineLabel; }
            set { _trendLineLabel = value; }
        }
        /// <summary>
        /// Percentile line Label
        /// </summary>
        public string PercentileLineLabel
        {
            // Shown in PercentileText. Only its first space-separated word goes on the line
            // itself.
            get { return _percentileLineLabel; }
            set { _percentileLineLabel = value; }
        }

        public string Title
        {
            set
            {
                ChartTitle.Text = value;
            }
        }

        public string Subtitle
        {
            set
            {
                ChartSubTitle.Text = value;
            }
        }

        public string TimePeriodText
        {
            set
            {
                ChartTimeSpan.Text = value;
            }
        }

        public string YAxisLabel
        {
            set
            {
                // Write-only. Passes the label to the base class's left title.
                ChartTitleLeft = value;
            }
        }

        public string Y2AxisLabel
        {
            set
            {
                // Write-only. Passes the label to the base class's right title.
                ChartTitleRight = value;
            }
        }

        public ChartAxisType YAxisType
        {
            get { return _yAxisType; }
            set { _yAxisType = value; }
        }

        public ChartAxisType Y2AxisType
        {
            get { return _y2AxisType; }
            set { _y2AxisType = value; }
        }



        public Color YAxisLabelsColor
        {
            set
            {
                // Colors the Y axis labels and also sets the base class's left title color.
                _yAxisLabelsColor = value;
                LeftTitleColor = value;
            }
        }

        public Color Y2AxisLabelsColor
        {
            set
            {
                // Colors the Y2 axis labels and also sets the base class's right title color.
                _y2AxisLabelsColor = value;
                RightTitleColor = value;
            }
        }

        /// <summary>
        /// Read only when the Y2 comparison is built, and it selects the comparison layer type.
        /// </summary>
        public EPlotStyleII ChartComparisonPlotStyle
        {
            get { return _comparisonPlotStyle; }
            set { _comparisonPlotStyle = value; }
        }

        public string YUnit
        {
            // Compared case-insensitively with "MS" and "%" to choose the default IsCPChart
            // maximum of 100 or 1,000,000.
            get { return _yUnit; }
            set { _yUnit = value; }
        }

        public string Y2Unit
        {
            // Passed to CreateYAxis for the Y2 axis.
            get { return _y2Unit; }
            set { _y2Unit = value; }
        }
        #endregion
    }
}
