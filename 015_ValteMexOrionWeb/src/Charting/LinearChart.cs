/*
 * Builds a composite web chart from a DataSet and serves it as a session-held PNG. The first
 * DataBind overload creates one time series per table (CP mode, after ParseDataSet aligns all
 * tables onto one sorted timestamp list) or one per subset over the first table. It then calls
 * SetupChartLayers, which computes the y range and adds the data layers, the legend, and the
 * trend, percentile and annotation layers. The second DataBind overload attaches the tables as
 * data sources and calls base.DataBind. OnDataBinding then pads the hidden time axis by half a
 * sample interval and fills the reference-line series across it. ChartSubsets, IsCPChart,
 * PlotStyle, PercentileValue and TrendValues must be set before DataBind, because layers and
 * series counts are fixed at that point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Infragistics.UltraChart.Core.Core2D;
using Infragistics.UltraChart.Core.Layers;
using Infragistics.UltraChart.Data.Series;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.UltraChart.Shared.Styles.Orders;
using Infragistics.WebUI.UltraWebChart;
using ValteMex.Logging;
using ValteMex.NPM.Common.Models;

namespace ValteMex.Orion.Web.Charting
{
	/// <summary>
	/// Series, axes and layers are created once per DataBind and kept in fields, so OnDataBinding
	/// can later fill the reference lines by index into the same lists.
	/// </summary>
	public class LinearChart : ChartBase
	{		
		/// <summary>
		/// Caps legend rows and labelling. In CP mode, series at index 30 or above get no label,
		/// and the legend grows by at most 30 * 14 = 420 px.
		/// </summary>
		private const int MAXLEGENDITEMSCOUNT = 30;

		protected DataTable _dataTable;

		/// <summary>
		/// Starts at the extreme opposite value so any real value replaces it. In CP mode
		/// GetMinMaxDataValue treats Double.MinValue here as "no maximum given". The RangeMax
		/// setter and ParseDataSet both write this field.
		/// </summary>
		private double _rangeMax = Double.MinValue;
		private double _rangeMin = Double.MaxValue;
		/// <summary>
		/// Divisor for NumberOfTicksToSkip. For example, 40 rows gives ceil(40 / 6) = 7, so about
		/// six x labels show.
		/// </summary>
		private readonly double approximateTicksToShow = 6;

		/// <summary>
		/// X position of the single-row legend; protected so derived charts can shift it.
		/// </summary>
		protected int _legendOffsetX = 10;
		/// <summary>
		/// One dashed horizontal line is drawn per entry, and each entry also widens the y range in
		/// non-CP mode.
		/// </summary>
		private IList<double> _percentileValue;

		private IList<double> _customAnnotationValues;

		private IList<string> _customAnnotationTexts;

		/// <summary>
		/// Each Subset supplies the data column (Field), legend Name, Color and a RangeMin/RangeMax
		/// that feed the y range.
		/// </summary>
		protected IList<Subset> _chartSubsets;
		/// <summary>
		/// Selects the mode. When true, every table is its own series reading subset 0's column,
		/// labelled from the Label column. When false, every subset is a series over table 0.
		/// </summary>
		private bool _isCPChart;
		/// <summary>
		/// Holds one series per PercentileValue entry, created in SetupChartLayers and filled with
		/// two points in SetPercentileLine.
		/// </summary>
		protected List<NumericTimeSeries> _percentileSeries;
		protected IList<NumericTimeSeries> _customAnnotationsSeries;
		/// <summary>
		/// Holds one series per table (CP) or per subset, rebuilt by every call to
		/// DataBind(DataSet).
		/// </summary>
		protected List<NumericTimeSeries> _dataSeries;
		protected List<NumericSeries> _dataBarSeries;
		protected EPlotStyle _chartType;
		protected List<string> _labels;
		/// <summary>
		/// Holds the latest hidden time axis created by the trend, percentile or annotation
		/// builders. OnDataBinding pads the range of this one, and SetPercentileLine and
		/// SetUpTrendLine read its range back.
		/// </summary>
		protected AxisItem _numericXAxis;
		/// <summary>
		/// The x axis shared by all data layers, created with the first series. OnDataBinding sets
		/// its tick interval.
		/// </summary>
		protected AxisItem _columnChartXAxis;
		protected AxisItem _commonYAxis;
		protected List<NumericTimeSeries> _trendSeries;

		/// <summary>
		/// Raised once per percentile value each time SetPercentileLine runs, carrying the value
		/// and its ToString() as legend text.
		/// </summary>
		public event EventHandler<PercentileRenderedEventArgs> PercentileRendered;

		/// <summary>
		/// "DateTime"
		/// We assume that each series will have the same x axis
		/// </summary>
		private string _dateTimeColumnName;

		private string _percentileLineLabel;

		/// <summary>
		/// The last column of the data for the float ranges chart is Label
		/// </summary>
		private string _labelColumnName;

		/// <summary>
		/// This property may be used for further customizations such as rounding the y-axis values,
		/// but for now "Unit" is used only to determine that the values are in ms or %.
		/// </summary>
		private string _unit;

		private Color _percentileLineColor;

		/// <summary>
		/// Paint for the only series in CP mode. SetupChart also puts it in the custom palette,
		/// using whatever value it has when the constructor runs.
		/// </summary>
		private Color _lineColor;
		/// <summary>
		/// Passed to CreateYAxis when the layers are built, so it must be set before DataBind to
		/// take effect.
		/// </summary>
		private Color _yAxisLabelsColor;

		/// <summary>
		/// How the axis should be customized.
		/// </summary>
		private ChartAxisType _axisType;

		/// <summary>
		/// The values of the trend line by series are almost certainly going to 
		/// have different values.
		/// </summary>
		private Dictionary<string, IList<DatePoint>> _trendValues;

		/// <summary>
		/// Paint applied to every trend series.
		/// </summary>
		private Color _trendLineColor;
		private string _trendLineLabel;

		/// <summary>
		/// When set, CP series labels come from GetLabelStringForRowId with the table's Label value
		/// instead of the raw label.
		/// </summary>
		private CustomPollerAssignment _customPollerAssignment;

		public string AncPerc { get; set; }

		/// <summary>
		/// Defaults are assigned before UpdateFromChartInfo so values from chartInfo can override
		/// them. SetupChart runs last so it reads the final sizes and LineColor.
		/// </summary>
		public LinearChart(ChartInfo chartInfo) {
			_percentileSeries = new List<NumericTimeSeries>();
			this._customAnnotationsSeries = new List<NumericTimeSeries>();
			_customAnnotationValues = new List<double>();
			_customAnnotationTexts = new List<string>();
			_percentileLineColor = Color.DarkGray;
			PercentileValue = new List<double>();
			_unit = string.Empty;
			_dateTimeColumnName = "DateTime";
			_labelColumnName = "Label";
			_percentileLineLabel = string.Empty;
			_lineColor = Color.Blue;
			_yAxisLabelsColor = Color.DimGray;
			AxisType = ChartAxisType.Percent;
			_trendLineColor = Color.DarkViolet;
            _trendSeries = new List<NumericTimeSeries>();
			UpdateFromChartInfo(chartInfo);
            

            TimeZoneText.Text = VersionDisplayString;
			SetupChart();
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
		}

		
		/// <summary>
		/// Everything here needs at least two rows, because the half-span is measured between rows
		/// 0 and 1. With one row, the axis is not padded and no percentile, annotation or trend
		/// points are added. Example: rows at 10:00, 10:05 … 11:00 give a half-span of 2:30, so the
		/// time axis runs 09:57:30 to 11:02:30.
		/// </summary>
		protected override void OnDataBinding(EventArgs e)
        {
			base.OnDataBinding(e);
            if (_dataTable != null && _dataTable.Rows.Count > 1)
            {
                TimeSpan halfSpan = CalculateHalfSpanBetweenDataPoints();
				
				// pad the '_numericXAxis'
                if (_numericXAxis != null)
                {
                    _numericXAxis.RangeType = AxisRangeType.Custom;
                    _numericXAxis.RangeMin = StartDate.Subtract(halfSpan).Ticks;
                    _numericXAxis.RangeMax = EndDate.Add(halfSpan).Ticks;
                }

                // Runs after the padding so the reference lines reach the padded ends of the axis
                // rather than stopping at the first and last samples.
                SetPercentileLine();

                SetUpTrendLine();
                
		        if (_columnChartXAxis != null)
		        {
		            // Shows a label only every Nth category so roughly approximateTicksToShow
		            // labels appear.
		            _columnChartXAxis.TickmarkInterval = NumberOfTicksToSkip;
		        }
            }
		}

        /// <summary>
        /// Walks the trend dictionary in key order and refills the series at the same position.
        /// This relies on SetupChartLayers having created exactly one series per entry; more
        /// entries added after that would index past the list.
        /// </summary>
        private void SetUpTrendLine()
        {
	        var startDt = StartDate;
	        var endDt = EndDate;
			
            if (_numericXAxis != null)
            {
                startDt = new DateTime((long)_numericXAxis.RangeMin);
                endDt = new DateTime((long)_numericXAxis.RangeMax);
            }

            if (_trendValues != null)
            {
                int index = 0;
                // for now any trend must be of type NumericTimeSeries
                foreach (string trendLegend in _trendValues.Keys)
                {
                    // Clearing first keeps repeated data binding from appending a second copy of
                    // the points.
                    _trendSeries[index].Points.Clear();
                    IList<DatePoint> trendLine = _trendValues[trendLegend];
					
                    foreach (DatePoint point in trendLine)
                    {
                        // Each DatePoint becomes an unlabelled time point; the series is drawn on
                        // the hidden time axis, not the category axis.
                        _trendSeries[index].Points.Add(new NumericTimeDataPoint(point.Date, point.Value, "", false));
                    }

                    TrendText.Text = _trendLineLabel;
                    index++;
                }
            }
        }

		/// <summary>
		/// Draws each percentile and annotation value as a two-point horizontal line across the
		/// visible time range. The series lists must already hold at least as many entries as the
		/// value lists, which SetupChartLayers ensures.
		/// </summary>
		private void SetPercentileLine()
		{
			// should limit the trend line rendering to just the room in the graph
			//	that is visible for the data. This way there is no following line
			//	that goes past the y-axis
			DateTime startDt = StartDate;
			DateTime endDt = EndDate;
			
			// The axis range is stored in ticks, so it is turned back into DateTime to use the
			// padded span.
			if (_numericXAxis != null)
			{
				startDt = new DateTime((long)_numericXAxis.RangeMin);
				endDt = new DateTime((long)_numericXAxis.RangeMax);
			}

			// For example, a value of 80 yields points (start, 80) and (end, 80), a flat line
			// across the plot.
			for (int i = 0; i < PercentileValue.Count; i++)
			{
				_percentileSeries[i].Points.Clear();
				_percentileSeries[i].Points.Add(new NumericTimeDataPoint(startDt, PercentileValue[i], "", false));
				_percentileSeries[i].Points.Add(new NumericTimeDataPoint(endDt, PercentileValue[i], "", false));

				var args = new PercentileRenderedEventArgs();
				args.PercentileValue = PercentileValue[i];
				args.PercentileLegendText = PercentileValue[i].ToString();

				if (PercentileRendered != null)
					PercentileRendered(this, args);

				// Every percentile line shares one label, so the text is simply reassigned each
				// pass.
				PercentileText.Text = _percentileLineLabel;
			}

			// Annotation lines use the same two-point construction; their captions come from the
			// layer text set in CreateCustomAnnotationLineLayer.
			for (int i = 0; i < CustomAnnotationValues.Count; i++)
			{
				_customAnnotationsSeries[i].Points.Clear();
				_customAnnotationsSeries[i].Points.Add(new NumericTimeDataPoint(startDt, CustomAnnotationValues[i], "", false));
				_customAnnotationsSeries[i].Points.Add(new NumericTimeDataPoint(endDt, CustomAnnotationValues[i], "", false));
			}

		}


		/// <summary>
		/// Assumes that the interval is regular.
		/// </summary>
		/// <returns>Half of the distance between the first and second data points.</returns>
		private TimeSpan CalculateHalfSpanBetweenDataPoints()
		{
			// Only the first two rows are used, so uneven spacing later in the table does not
			// change the padding.
			DateTime firstPoint = GetDateAtIndex(0);
			DateTime secondPoint = GetDateAtIndex(1);

			TimeSpan span = secondPoint - firstPoint;
			// Duration() makes the gap absolute, so descending rows still pad outward. Example: a
			// 5-minute gap is 3,000,000,000 ticks, halved to 1,500,000,000 (2.5 minutes).
			TimeSpan halfSpan = TimeSpan.FromTicks((long)(span.Duration().Ticks / 2.0));

			return halfSpan;
		}

		private DateTime StartDate
		{
			get
			{
				// On an empty or missing table the extreme DateTime values act as "no range".
				if (_dataTable == null || _dataTable.Rows.Count == 0)
					return DateTime.MinValue;

				return GetDateAtIndex(0);
			}
		}

		private DateTime EndDate
		{
			get
			{
				if (_dataTable == null || _dataTable.Rows.Count == 0)
					return DateTime.MaxValue;

				// Assumes rows are in ascending time order; ParseDataSet guarantees this in CP
				// mode by sorting the timestamps.
				return GetDateAtIndex(_dataTable.Rows.Count - 1);
			}
		}

		/// <summary>
		/// Casts the cell straight to DateTime, so a DBNull or string value throws
		/// InvalidCastException rather than being converted.
		/// </summary>
		private DateTime GetDateAtIndex(int index)
		{
			if (index < 0)
				throw new ArgumentOutOfRangeException("index", "Index can not be negative.");

			if (index >= _dataTable.Rows.Count)
				throw new ArgumentOutOfRangeException("index", "Index is larger than the number of rows.");

			return (DateTime)_dataTable.Rows[index][_dateTimeColumnName];
		}

		private int NumberOfTicksToSkip
		{
			get
			{
				if (_dataTable == null)
					return 0;

				// Example: 13 rows gives ceil(13 / 6) = 3, so every third category is labelled.
				return (int)Math.Ceiling(((double)_dataTable.Rows.Count / approximateTicksToShow));
			}
		}

		/// <summary>
		/// Sets fixed appearance only. The composite chart starts empty and gets its areas, axes
		/// and layers in SetupChartLayers.
		/// </summary>
		private void SetupChart()
		{
			_chart.Height = ChartHeight;
			_chart.Width = ChartWidth;
			
			_chart.ChartType = ChartType.Composite;
			_chart.Border.Thickness = 0;
			
			_chart.BackColor = Color.White;

			_chart.EmptyChartText = string.Empty;
			_chart.ColorModel.CustomPalette = new Color[] { LineColor };
			_chart.ColorModel.ModelStyle = ColorModels.CustomLinear;
			_chart.Tooltips.Display = TooltipDisplay.Never;
			_chart.Data.ZeroAligned = true;
			_chart.Legend.Visible = true;
			
			// Ensures later label lookups have a table to use.
			if (_chart.LabelHash == null)
				_chart.LabelHash = new Hashtable();

			GradientEffect overallGradient = new GradientEffect();
			_chart.Effects.Effects.Add(overallGradient);

			// The image is kept in session and served through the pipe page as PNG instead of
			// being written to disk.
			_chart.DeploymentScenario.Scenario = ImageDeploymentScenario.Session;
			_chart.DeploymentScenario.ImageType = ImageFormat.Png;
			_chart.ImagePipePageName = "/Orion/Controls/ChartImagePipe.aspx";
		}


		/// <summary>
		/// Order matters here. The y range must be known before the data layers use the axis. The
		/// legend copies only the layers present when it is built, so the percentile and annotation
		/// layers added afterwards stay out of it. POINT and unknown styles fall back to the line
		/// builder.
		/// </summary>
		public void SetupChartLayers(EPlotStyle chartType)
		{
			double minValue;
			double maxValue;
			GetMinMaxDataValue(out minValue, out maxValue);

			_commonYAxis = CreateYAxis(AxisNumber.Y_Axis, Unit, minValue, maxValue, _yAxisLabelsColor);

			ChartArea chartArea = CreateChartArea();
			chartArea.Axes.Add(_commonYAxis);
			_chart.CompositeChart.ChartAreas.Add(chartArea);

			switch (chartType)
			{
				case EPlotStyle.LINE:
					CreateLineChartLayer(_commonYAxis, chartArea);
					break;
				case EPlotStyle.SPLINE:
					CreateSplineChartLayer(_commonYAxis, chartArea);
					break;
				case EPlotStyle.AREA:
					CreateAreaChartLayer(_commonYAxis, chartArea);
					break;
				case EPlotStyle.BAR:
					CreateBarChartLayer(_commonYAxis, chartArea);
					break;
                case EPlotStyle.POINT:
					CreateLineChartLayer(_commonYAxis, chartArea);
					break;
                case EPlotStyle.STEP:
					CreateStepChartLayer(_commonYAxis, chartArea);
					break;
				default :
					CreateLineChartLayer(_commonYAxis, chartArea);
					break;
			}

			// Put in a "Legend" layer that has the legend for all of the charts
			AxisItem axisNone = new AxisItem();
			// This secondary axis draws no data; its Extent reserves vertical space at the top for
			// the legend and titles.
			axisNone.axisNumber = AxisNumber.X2_Axis;
			axisNone.Visible = true;

			axisNone.LineThickness = 1;
			axisNone.LineColor = System.Drawing.ColorTranslator.FromHtml("#EAEAEA");

			CompositeLegend legend = new CompositeLegend();
			legend.Border.Thickness = 0;
            int legendItemsCount;
            if (_labels.Count > MAXLEGENDITEMSCOUNT)
            {
                legendItemsCount = MAXLEGENDITEMSCOUNT;
            }
            else
            {
                legendItemsCount = _labels.Count;
            }

            // A multi-row CP legend takes 14 px per label and the chart grows by the same amount.
            // For example, 5 labels add 70 px of height and a 70 px extent.
            if (IsCPChart && legendItemsCount > 1)
            {
                _chart.Height = new System.Web.UI.WebControls.Unit(ChartHeight + (legendItemsCount) * 14);
                axisNone.Extent = (legendItemsCount) * 14;
                legend.Bounds = new Rectangle(new Point(10, TitlesExtent), new Size(ChartWidth, legendItemsCount * 14));
            }
            else
            {
                legend.Bounds = new Rectangle(new Point(_legendOffsetX, TitlesExtent), new Size(ChartWidth, 14));
                axisNone.Extent = 14;
            }

            

            

            // Titles are added to the reserved space, capped at 500. Example: 420 + 100 = 520
            // exceeds the limit, so the extent becomes 500.
            if ((axisNone.Extent + TitlesExtent) <= 500)
            {
                axisNone.Extent += TitlesExtent;
            }
            else
            {
                axisNone.Extent = 500;
            }

			chartArea.Axes.Add(axisNone);

			// Creates one empty series per trend entry here; SetUpTrendLine fills them by position
			// during data binding.
			if (_trendValues != null)
			{
				for (int i = 0; i < _trendValues.Count; i++)
				{
					_trendSeries.Add(new NumericTimeSeries());
				}
				CreateTrendLineLayer(_commonYAxis, chartArea);
			}

			
			// Put in the legend layers
			var trendLegendAdded = false;
			for (var i = 0; i < _chart.CompositeChart.ChartLayers.Count; i++)
			{
				
				// Scatter layers overlay markers on the data lines and are kept out of the legend.
				if (_chart.CompositeChart.ChartLayers[i].ChartType == ChartType.ScatterChart)
					continue;

				// Every trend layer carries TrendLineLabel, so only the first is listed to avoid
				// repeated legend entries. Other layers are listed only if ShowDefaultLayersLegend
				// allows it.
				if (_chart.CompositeChart.ChartLayers[i].Series.Count > 0 &&
					!string.IsNullOrEmpty(_chart.CompositeChart.ChartLayers[i].Series[0].Label) && _chart.CompositeChart.ChartLayers[i].Series[0].Label.Equals(TrendLineLabel, System.StringComparison.OrdinalIgnoreCase))
				{
					if (!trendLegendAdded)
					{
						legend.ChartLayers.Add(_chart.CompositeChart.ChartLayers[i]);
						trendLegendAdded = true;
					}
				}
				else if (ShowDefaultLayersLegend)
				{
					legend.ChartLayers.Add(_chart.CompositeChart.ChartLayers[i]);
				}
			}

			
			_chart.CompositeChart.Legends.Add(legend);

			// These series are created after the legend loop, so percentile and annotation layers
			// never appear in the legend.
			for (int i = 0; i < PercentileValue.Count; i++)
			{
				_percentileSeries.Add(new NumericTimeSeries());
			}
			Create95thPercentileLineLayer(_commonYAxis, chartArea);

			for (int i = 0; i < CustomAnnotationValues.Count; i++)
			{
				this._customAnnotationsSeries.Add(new NumericTimeSeries());
			}
			CreateCustomAnnotationLineLayer(_commonYAxis, chartArea);
		}

        /// <summary>
        /// Gives the trend layers their own hidden time axis and stores it in _numericXAxis, so
        /// OnDataBinding pads this one when no later builder replaces it.
        /// </summary>
        private void CreateTrendLineLayer(AxisItem yAxis, ChartArea chartArea)
        {
			// totime is x axis
            _numericXAxis = CreateStandardXAxis(AxisDataType.Time);
			_numericXAxis.Visible = false;
			chartArea.Axes.Add(_numericXAxis);
			
			foreach (var trendSeries in _trendSeries) {
				trendSeries.Label = TrendLineLabel;
				trendSeries.PEs.Add(new PaintElement(_trendLineColor));
				_chart.Series.Add(trendSeries);
				_chart.CompositeChart.ChartLayers.Add(GetTrendLayerAppearance(_numericXAxis, yAxis, chartArea, trendSeries, _trendLineLabel));
			}
        }

		/// <summary>
		/// In non-CP mode, the range covers every subset's range, every percentile and annotation
		/// value, and the RangeMin/RangeMax overrides. A maximum left unset or at zero becomes 100
		/// for units "MS" or "%" and 1,000,000 otherwise. In CP mode, the maximum is the explicit
		/// _rangeMax or that default, and the minimum comes only from _rangeMin.
		/// </summary>
		private void GetMinMaxDataValue(out double minValue, out double maxValue)
		{
			minValue = Double.MaxValue;
			maxValue = Double.MinValue;

            if (!IsCPChart)
            {
                for (int i = 0; i < ChartSubsets.Count; i++)
                {
                    if (maxValue < ChartSubsets[i].RangeMax)
                        maxValue = ChartSubsets[i].RangeMax;

                    if (minValue > ChartSubsets[i].RangeMin)
                        minValue = ChartSubsets[i].RangeMin;
                }

                foreach (double vLine in PercentileValue)
                {
                    double tmpValue = vLine;

                    if (maxValue < tmpValue)
                        maxValue = tmpValue;

                    if (minValue > tmpValue)
                        minValue = tmpValue;
                }

                foreach (double annValue in CustomAnnotationValues)
                {
                    double tmpValue = annValue;

                    if (maxValue < tmpValue)
                        maxValue = tmpValue;

                    if (minValue > tmpValue)
                        minValue = tmpValue;
                }

                if (maxValue < _rangeMax)
                    maxValue = _rangeMax;

                if (minValue > _rangeMin)
                    minValue = _rangeMin;

                if (maxValue == Double.MinValue || maxValue == 0)
                {
                    if (Unit.ToUpper() == "MS" || Unit.ToUpper() == "%")
                    {
                        maxValue = 100;
                    }
                    else
                    {
                        maxValue = 1000000;
                    }
                }
            }
            else
            {
                if (_rangeMax != Double.MinValue)
                    maxValue = _rangeMax;
                else
                {
                    if (Unit.ToUpper() == "MS" || Unit.ToUpper() == "%")
                    {
                        maxValue = 100;
                    }
                    else
                    {
                        maxValue = 1000000;
                    }
                }

                if (_rangeMin < minValue)
                    minValue = _rangeMin;

                if (maxValue < _rangeMax)
                    maxValue = _rangeMax;
            }


			// Percent charts always show at least 0–100. For example, a peak of 42% still gets a
			// top of 100.
			if (maxValue < 100 && Unit.ToUpper() == "%")
				maxValue = 100;

			// Equal bounds are spread apart. 50..50 becomes 0..50, 0..0 gets the unit default
			// maximum, and -5..-5 becomes -5..0.
			if (minValue == maxValue)
				if (maxValue > 0)
					minValue = 0;
				else if (maxValue == 0)
				{
                    if (Unit.ToUpper() == "MS" || Unit.ToUpper() == "%")
                    {
                        maxValue = 100;
                    }
                    else
                    {
                        maxValue = 1000000;
                    }
				}
				else
					maxValue = 0;

			// A non-positive maximum is replaced by a tiny positive constant so the top bound
			// stays above zero.
			if (maxValue <= 0)
			{
				maxValue = 5.562684646268003E-309;
			}

		}

		/// <summary>
		/// Compares the first subset's column across all rows. DBNull cells are skipped, while
		/// "NULL" text or empty strings count as 0. It returns false on the first differing value.
		/// If every cell is DBNull, it returns true with Double.MinValue as the value.
		/// </summary>
		private bool IsDataConstant(out double value)
		{
			value = 0;

			if (_dataTable == null)
				return false;

			double tempValue = Double.MinValue;
		    double val;
			bool isConstant;
            foreach (DataRow row in _dataTable.Rows)
            {
                if (!Convert.IsDBNull(row[_chartSubsets[0].Field]))
                {
                    if (row[_chartSubsets[0].Field].ToString() == "NULL" || string.IsNullOrEmpty(row[ChartSubsets[0].Field].ToString()))
                        val = 0;
                    else
                        val = Convert.ToDouble(row[_chartSubsets[0].Field]);
                    

                    if (tempValue == Double.MinValue)
                    {
                        tempValue = val;
                    }
                    else if (tempValue != val)
                    {
                        isConstant = false;
                        return isConstant;
                    }
                }
            }
		    value = tempValue;
			return true;
		}

		/// <summary>
		/// All x axes come from here with their labels hidden. BAR plots get continuous data with
		/// full-width ticks (100%). Other styles group by series with 20% ticks.
		/// </summary>
		protected AxisItem CreateStandardXAxis(AxisDataType dataType)
		{
			AxisItem xAxis = new AxisItem();
			xAxis.axisNumber = AxisNumber.X_Axis;
			xAxis.DataType = dataType;
			xAxis.MajorGridLines.Visible = false;
			xAxis.Labels.SeriesLabels.Visible = false;
			xAxis.Labels.Visible = false;
			if (PlotStyle == EPlotStyle.BAR)
			{
				xAxis.SetLabelAxisType = SetLabelAxisType.ContinuousData;
				xAxis.TickmarkStyle = AxisTickStyle.DataInterval;
				xAxis.TickmarkPercentage = 100;
			}
			else
			{
				xAxis.SetLabelAxisType = SetLabelAxisType.GroupBySeries;
				xAxis.TickmarkStyle = AxisTickStyle.DataInterval;
				xAxis.TickmarkPercentage = 20;
			}
			xAxis.Extent = BottomExtent;
			xAxis.LineThickness = 1;

			return xAxis;
		}

		/// <summary>
		/// Adds one line layer per series on the shared category axis, plus a scatter layer per
		/// series on a hidden time axis. In CP mode a lone series uses LineColor, and several
		/// series cycle LayerColors by index modulo its length. Non-CP mode needs one subset per
		/// series, which DataBind guarantees.
		/// </summary>
		protected virtual void CreateLineChartLayer(AxisItem yAxis, ChartArea chartArea)
		{
		    AxisItem numericXAxis = new AxisItem();
		    numericXAxis = CreateStandardXAxis(AxisDataType.Time);
		    numericXAxis.Visible = false;
		    chartArea.Axes.Add(numericXAxis);
		    for (var i = 0; i < _dataSeries.Count; i++)
		    {
		        if (IsCPChart)
		        {
		            if (_dataSeries.Count == 1)
		            {
		                _dataSeries[i].PEs.Add(new PaintElement(LineColor));
		            }
		            else
		            {
		                _dataSeries[i].PEs.Add(new PaintElement(ChartBase.LayerColors[i % ChartBase.LayerColors.Length]));
		            }

		            _dataSeries[i].Data.LabelColumn = DateTimeColumnName;
		            _dataSeries[i].Data.TimeValueColumn = DateTimeColumnName;
		            // In CP mode every table stores its values under subset 0's field, since
		            // ParseDataSet gives all tables the same columns.
		            _dataSeries[i].Data.ValueColumn = _chartSubsets[0].Field;
		            // Series at or beyond the legend cap keep no label and so do not crowd the
		            // legend.
		            if (CustomPollerAssignment != null && i < MAXLEGENDITEMSCOUNT)
		            {
		                _dataSeries[i].Label = GetLabelStringForRowId(CustomPollerAssignment, _labels[i]);
		            }
		            else if (i < MAXLEGENDITEMSCOUNT)
		            {
		                _dataSeries[i].Label = _labels[i];
		            }
		        }
		        else
		        {
		            _dataSeries[i].PEs.Add(new PaintElement(_chartSubsets[i].Color));

		            _dataSeries[i].Data.LabelColumn = DateTimeColumnName;
		            _dataSeries[i].Data.TimeValueColumn = DateTimeColumnName;
		            _dataSeries[i].Data.ValueColumn = _chartSubsets[i].Field;
		            _dataSeries[i].Label = _chartSubsets[i].Name;
		        }

		        _chart.Series.Add(_dataSeries[i]);

		        // The category axis is created once, with the first series, and every later layer
		        // shares it.
		        if (i == 0)
		        {
		            _columnChartXAxis = CreateStandardXAxis(AxisDataType.String);
		            chartArea.Axes.Add(_columnChartXAxis);
		        }

		        ChartLayerAppearance lineLayer = new ChartLayerAppearance();

		        lineLayer.Series.Add(_dataSeries[i]);
		        lineLayer.ChartType = ChartType.LineChart;
		        lineLayer.AxisX = _columnChartXAxis;
		        lineLayer.AxisY = yAxis;
		        lineLayer.ChartArea = chartArea;

		        ((LineChartAppearance)lineLayer.ChartTypeAppearance).MidPointAnchors = false;
		        ((LineChartAppearance)lineLayer.ChartTypeAppearance).StartStyle = LineCapStyle.Flat;
		        ((LineChartAppearance)lineLayer.ChartTypeAppearance).EndStyle = LineCapStyle.Flat;
		        ((LineChartAppearance)lineLayer.ChartTypeAppearance).Thickness = 2;
		        ((LineChartAppearance)lineLayer.ChartTypeAppearance).NullHandling = NullHandling.DontPlot;

		        _chart.CompositeChart.ChartLayers.Add(lineLayer);
		        AddScatterChartLayer(numericXAxis, yAxis, chartArea, _dataSeries[i]);

		    }

		}

		/// <summary>
		/// Mirrors CreateLineChartLayer but draws splines 4 px thick. Zero tension keeps the curves
		/// close to straight segments.
		/// </summary>
		private void CreateSplineChartLayer(AxisItem yAxis, ChartArea chartArea)
		{
		    AxisItem numericXAxis = new AxisItem();
		    numericXAxis = CreateStandardXAxis(AxisDataType.Time);
		    numericXAxis.Visible = false;
		    chartArea.Axes.Add(numericXAxis);
		    for (var i = 0; i < _dataSeries.Count; i++)
		    {
		        if (IsCPChart)
		        {
		            if (_dataSeries.Count == 1)
		            {
		                _dataSeries[i].PEs.Add(new PaintElement(LineColor));
		            }
		            else
		            {
		                _dataSeries[i].PEs.Add(new PaintElement(ChartBase.LayerColors[i % ChartBase.LayerColors.Length]));
		            }

		            _dataSeries[i].Data.LabelColumn = DateTimeColumnName;
		            _dataSeries[i].Data.TimeValueColumn = DateTimeColumnName;
		            _dataSeries[i].Data.ValueColumn = _chartSubsets[0].Field;
		            if (CustomPollerAssignment != null && i < MAXLEGENDITEMSCOUNT)
		            {
		                _dataSeries[i].Label = GetLabelStringForRowId(CustomPollerAssignment, _labels[i]);
		            }
		            else if (i < MAXLEGENDITEMSCOUNT)
		            {
		                _dataSeries[i].Label = _labels[i];
		            }
		        }
		        else
		        {
		            _dataSeries[i].PEs.Add(new PaintElement(_chartSubsets[i].Color));

		            _dataSeries[i].Data.LabelColumn = DateTimeColumnName;
		            _dataSeries[i].Data.TimeValueColumn = DateTimeColumnName;
		            _dataSeries[i].Data.ValueColumn = _chartSubsets[i].Field;
		            _dataSeries[i].Label = _chartSubsets[i].Name;
		        }
		        _chart.Series.Add(_dataSeries[i]);

		        if (i == 0)
		        {
		            _columnChartXAxis = CreateStandardXAxis(AxisDataType.String);
		            chartArea.Axes.Add(_columnChartXAxis);
		        }

		        ChartLayerAppearance lineLayer = new ChartLayerAppearance();

		        lineLayer.Series.Add(_dataSeries[i]);
		        lineLayer.ChartType = ChartType.SplineChart;
		        lineLayer.AxisX = _columnChartXAxis;
		        lineLayer.AxisY = yAxis;
		        lineLayer.ChartArea = chartArea;

		        ((SplineChartAppearance)lineLayer.ChartTypeAppearance).MidPointAnchors = false;
		        ((SplineChartAppearance)lineLayer.ChartTypeAppearance).StartStyle = LineCapStyle.Flat;
		        ((SplineChartAppearance)lineLayer.ChartTypeAppearance).EndStyle = LineCapStyle.Flat;
		        ((SplineChartAppearance)lineLayer.ChartTypeAppearance).Thickness = 4;
		        ((SplineChartAppearance)lineLayer.ChartTypeAppearance).SplineTension = 0.0f;
		        ((SplineChartAppearance)lineLayer.ChartTypeAppearance).NullHandling = NullHandling.DontPlot;

		        _chart.CompositeChart.ChartLayers.Add(lineLayer);
		        AddScatterChartLayer(numericXAxis, yAxis, chartArea, _dataSeries[i]);

		    }

		}

		/// <summary>
		/// Unlike the line and spline builders, this adds no scatter overlay, and its shared x axis
		/// is time-typed rather than string-typed.
		/// </summary>
		private void CreateStepChartLayer(AxisItem yAxis, ChartArea chartArea)
		{
			for (var i = 0; i < _dataSeries.Count; i++)
			{
				if (IsCPChart)
				{
					if (_dataSeries.Count == 1)
					{
						_dataSeries[i].PEs.Add(new PaintElement(LineColor));
					}
					else
					{
						_dataSeries[i].PEs.Add(new PaintElement(ChartBase.LayerColors[i % ChartBase.LayerColors.Length]));
					}

					_dataSeries[i].Data.LabelColumn = DateTimeColumnName;
					_dataSeries[i].Data.TimeValueColumn = DateTimeColumnName;
					_dataSeries[i].Data.ValueColumn = _chartSubsets[0].Field;
					if (CustomPollerAssignment != null && i < MAXLEGENDITEMSCOUNT)
					{
						_dataSeries[i].Label = GetLabelStringForRowId(CustomPollerAssignment, _labels[i]);
					}
					else if (i < MAXLEGENDITEMSCOUNT)
					{
						_dataSeries[i].Label = _labels[i];
					}
				}
				else
				{
					_dataSeries[i].PEs.Add(new PaintElement(_chartSubsets[i].Color));

					_dataSeries[i].Data.LabelColumn = DateTimeColumnName;
					_dataSeries[i].Data.TimeValueColumn = DateTimeColumnName;
					_dataSeries[i].Data.ValueColumn = _chartSubsets[i].Field;
					_dataSeries[i].Label = _chartSubsets[i].Name;
				}
				_chart.Series.Add(_dataSeries[i]);

				if (i == 0)
				{
					_columnChartXAxis = CreateStandardXAxis(AxisDataType.Time);
					chartArea.Axes.Add(_columnChartXAxis);
				}

				ChartLayerAppearance lineLayer = new ChartLayerAppearance();

				lineLayer.Series.Add(_dataSeries[i]);
                lineLayer.ChartType = ChartType.StepChart;
				lineLayer.AxisX = _columnChartXAxis;
				lineLayer.AxisY = yAxis;
				lineLayer.ChartArea = chartArea;

				((LineChartAppearance)lineLayer.ChartTypeAppearance).NullHandling = NullHandling.DontPlot;

				_chart.CompositeChart.ChartLayers.Add(lineLayer);
			}
		}

		/// <summary>
		/// Area layers use the string category axis, add no scatter overlay and set no null
		/// handling.
		/// </summary>
		private void CreateAreaChartLayer(AxisItem yAxis, ChartArea chartArea)
		{
			for (var i = 0; i < _dataSeries.Count; i++)
			{
				if (IsCPChart)
				{
					if (_dataSeries.Count == 1)
					{
						_dataSeries[i].PEs.Add(new PaintElement(LineColor));
					}
					else
					{
						_dataSeries[i].PEs.Add(new PaintElement(ChartBase.LayerColors[i % ChartBase.LayerColors.Length]));
					}

					_dataSeries[i].Data.LabelColumn = DateTimeColumnName;
					_dataSeries[i].Data.TimeValueColumn = DateTimeColumnName;
					_dataSeries[i].Data.ValueColumn = _chartSubsets[0].Field;
					if (CustomPollerAssignment != null && i < MAXLEGENDITEMSCOUNT)
					{
						_dataSeries[i].Label = GetLabelStringForRowId(CustomPollerAssignment, _labels[i]);
					}
					else if (i < MAXLEGENDITEMSCOUNT)
					{
						_dataSeries[i].Label = _labels[i];
					}
				}
				else
				{
					_dataSeries[i].PEs.Add(new PaintElement(_chartSubsets[i].Color));

					_dataSeries[i].Data.LabelColumn = DateTimeColumnName;
					_dataSeries[i].Data.TimeValueColumn = DateTimeColumnName;
					_dataSeries[i].Data.ValueColumn = _chartSubsets[i].Field;
					_dataSeries[i].Label = _chartSubsets[i].Name;
				}
				_chart.Series.Add(_dataSeries[i]);

				if (i == 0)
				{
					_columnChartXAxis = CreateStandardXAxis(AxisDataType.String);
					chartArea.Axes.Add(_columnChartXAxis);
				}

				ChartLayerAppearance areaLayer = new ChartLayerAppearance();

				areaLayer.Series.Add(_dataSeries[i]);
				areaLayer.ChartType = ChartType.AreaChart;
				areaLayer.AxisX = _columnChartXAxis;
				areaLayer.AxisY = yAxis;
				areaLayer.ChartArea = chartArea;

				_chart.CompositeChart.ChartLayers.Add(areaLayer);

			}
		}

		/// <summary>
		/// Each percentile series gets a new hidden time axis that replaces _numericXAxis, so only
		/// the last one created is padded in OnDataBinding. Lines are dashed at 1 px. The caption
		/// format comes from ChartInfo.AnnPercValue and sits near the first point.
		/// </summary>
		private void Create95thPercentileLineLayer(AxisItem yAxis, ChartArea chartArea)
		{
			for (int i = 0; i < _percentileSeries.Count; i++)
			{
				_percentileSeries[i].PEs.Add(new PaintElement(PercentileLineColor));
				_chart.Series.Add(_percentileSeries[i]);
				this._numericXAxis = CreateStandardXAxis(AxisDataType.Time);
				_numericXAxis.Visible = false;
				chartArea.Axes.Add(_numericXAxis);

				ChartLayerAppearance percentileLayer = new ChartLayerAppearance();
				percentileLayer.Series.Add(_percentileSeries[i]);
				percentileLayer.ChartType = ChartType.LineChart;
				percentileLayer.AxisX = _numericXAxis;
				percentileLayer.AxisY = yAxis;
				percentileLayer.ChartArea = chartArea;

				ChartTextAppearance text = new ChartTextAppearance();
				text.Row = 0;
				text.Column = 0;
				text.Visible = true;
				text.HorizontalAlign = StringAlignment.Near;
				text.VerticalAlign = StringAlignment.Far;
                text.ItemFormatString = ChartInfo.AnnPercValue;

				((LineChartAppearance)percentileLayer.ChartTypeAppearance).MidPointAnchors = false;
				((LineChartAppearance)percentileLayer.ChartTypeAppearance).DrawStyle = LineDrawStyle.Dash;
				((LineChartAppearance)percentileLayer.ChartTypeAppearance).StartStyle = LineCapStyle.Flat;
				((LineChartAppearance)percentileLayer.ChartTypeAppearance).EndStyle = LineCapStyle.Flat;
				((LineChartAppearance)percentileLayer.ChartTypeAppearance).Thickness = 1;
				((LineChartAppearance)percentileLayer.ChartTypeAppearance).ChartText.Add(text);

				_chart.CompositeChart.ChartLayers.Add(percentileLayer);
			}
		}

		/// <summary>
		/// Reuses the hidden time axis when one exists. Each line is solid dark blue at 2 px,
		/// captioned at its second (end) point with the text at the same index.
		/// CustomAnnotationTexts must therefore be at least as long as the values.
		/// </summary>
		private void CreateCustomAnnotationLineLayer(AxisItem yAxis, ChartArea chartArea)
		{
			for (int i = 0; i < _customAnnotationsSeries.Count; i++)
			{
				_customAnnotationsSeries[i].PEs.Add(new PaintElement(Color.DarkBlue));
				_chart.Series.Add(_customAnnotationsSeries[i]);

				if (_numericXAxis == null)
				{
					_numericXAxis = CreateStandardXAxis(AxisDataType.Time);
					_numericXAxis.Visible = false;
					chartArea.Axes.Add(_numericXAxis);
				}

				ChartLayerAppearance percentileLayer = new ChartLayerAppearance();
				percentileLayer.Series.Add(_customAnnotationsSeries[i]);
				percentileLayer.ChartType = ChartType.LineChart;
				percentileLayer.AxisX = _numericXAxis;
				percentileLayer.AxisY = yAxis;
				percentileLayer.ChartArea = chartArea;

				ChartTextAppearance text = new ChartTextAppearance();
				text.Row = 0;
				text.Column = 1;
				text.Visible = true;
				text.HorizontalAlign = StringAlignment.Far;
				text.VerticalAlign = StringAlignment.Far;
				text.FontColor = Color.DarkBlue;

				text.ItemFormatString = _customAnnotationTexts[i];

				((LineChartAppearance)percentileLayer.ChartTypeAppearance).MidPointAnchors = false;
				((LineChartAppearance)percentileLayer.ChartTypeAppearance).DrawStyle = LineDrawStyle.Solid;
				((LineChartAppearance)percentileLayer.ChartTypeAppearance).StartStyle = LineCapStyle.Flat;
				((LineChartAppearance)percentileLayer.ChartTypeAppearance).EndStyle = LineCapStyle.Flat;
				((LineChartAppearance)percentileLayer.ChartTypeAppearance).Thickness = 2;
				((LineChartAppearance)percentileLayer.ChartTypeAppearance).ChartText.Add(text);

				_chart.CompositeChart.ChartLayers.Add(percentileLayer);
			}
		}
		/// <summary>
		/// Aligns CP tables onto one timeline. Every distinct timestamp across all tables is
		/// collected and sorted, and each table is rebuilt with one row per timestamp. Example:
		/// table A at t1,t2 and table B at t2,t3 both become t1,t2,t3, with A's t3 row left empty.
		/// Values are copied as strings, and every parsable number extends _rangeMin/_rangeMax.
		/// </summary>
		private DataSet ParseDataSet(DataSet dataSet)
		{
			double minY = Double.MaxValue;
			double maxY = Double.MinValue;

			DataSet ds = new DataSet();
			List<DateTime> dtList = new List<DateTime>();
			double val;
			
			foreach (DataTable tableItem in dataSet.Tables)
			{
				foreach (DataRow rowItem in tableItem.Rows)
				{
					// Contains keeps each timestamp once, so a time shared by several tables
					// yields a single row in each rebuilt table.
					if (!dtList.Contains(Convert.ToDateTime(rowItem[_dateTimeColumnName])))
						dtList.Add(Convert.ToDateTime(rowItem[_dateTimeColumnName]));
				}
			}
			dtList.Sort();
			foreach (DataTable tableItem in dataSet.Tables)
			{
				DataTable dt = new DataTable();
				dt.Columns.Add(_dateTimeColumnName, typeof(DateTime));
				foreach (var item in ChartSubsets)
					dt.Columns.Add(item.Field, typeof (string));
				if (IsCPChart)
					dt.Columns.Add(_labelColumnName, typeof (string));
				foreach (var dtListItem in dtList)
				{
					DataRow newRow = null;
					newRow = dt.NewRow();
					dt.Rows.Add(newRow);
					Boolean foundInDs = false;
					foreach (DataRow rowItem in tableItem.Rows)
					{
						if (Convert.ToDateTime(rowItem[_dateTimeColumnName]) == dtListItem)
						{
							newRow[_dateTimeColumnName] = Convert.ToDateTime(rowItem[_dateTimeColumnName]);
							foreach (var item in _chartSubsets)
							{
								if (!string.IsNullOrEmpty(Convert.ToString(rowItem[item.Field])))
									newRow[item.Field] = Convert.ToString(rowItem[item.Field]);
								else
									newRow[item.Field] = null;
								
								
                                // The net effect is that _rangeMax grows to the largest parsed
                                // value and _rangeMin shrinks to the smallest. Example: values 3,
                                // 9, 5 leave _rangeMax at 9.
                                if (Double.TryParse(Convert.ToString(newRow[item.Field]), out val))
								{
                                    if (val > _rangeMax)
										maxY = val;

                                    if (val < _rangeMin)
										minY = val;

									if (minY < _rangeMin)
										_rangeMin = minY;

									if (maxY > _rangeMax)
										_rangeMax = maxY;
							   }
							}
							if (IsCPChart)
							    newRow[_labelColumnName] = Convert.ToString(rowItem[_labelColumnName]);
							foundInDs = true;
						}
					}
					// Timestamps missing from this table get empty values, which are not plotted,
					// and keep the table's label so the series name stays the same.
					if (!foundInDs)
					{
						newRow[_dateTimeColumnName] = dtListItem;
						foreach (var item in _chartSubsets)
							newRow[item.Field] = string.Empty;
						if (tableItem.Rows.Count > 0 && IsCPChart)
							newRow[_labelColumnName] = Convert.ToString(tableItem.Rows[0][_labelColumnName]);
						else if (IsCPChart)
							newRow[_labelColumnName] = string.Empty;
					}
				}
				ds.Tables.Add(dt);
			}
			return ds;
		}
		/// <summary>
		/// Resets labels and series on each call, then builds the layers before binding sources.
		/// Table 0 becomes _dataTable, so the DataSet must hold at least one table. In CP mode each
		/// table's first-row Label names its series, or an empty string if the table has no rows.
		/// </summary>
		public override void DataBind(DataSet dataset)
		{
			_labels = new List<string>();
		    if (IsCPChart)
		    {
		        dataset = ParseDataSet(dataset);
		    }
			_dataBarSeries = new List<NumericSeries>();
			_dataSeries = new List<NumericTimeSeries>();

			if (IsCPChart)
			{
				for (var i = 0; i < dataset.Tables.Count; i++)
				{
					_dataBarSeries.Add(new NumericSeries());
					_dataSeries.Add(new NumericTimeSeries());
				    if (dataset.Tables[i].Rows.Count > 0)
				        _labels.Add(Convert.ToString(dataset.Tables[i].Rows[0][_labelColumnName]));
				    else
                        _labels.Add(string.Empty);
				}
			}
			else
			{
				for (var i = 0; i < ChartSubsets.Count; i++)
				{
					_dataBarSeries.Add(new NumericSeries());
					_dataSeries.Add(new NumericTimeSeries());
				}
			}
			_dataTable = dataset.Tables[0];
			SetupChartLayers(PlotStyle);
			DataBind(dataset, "Percentile", "History");
		}

		/// <summary>
		/// In CP mode series i reads table i. Otherwise every series reads table 0, each picking
		/// its own subset column. base.DataBind leads to OnDataBinding, which completes the axis
		/// padding and reference lines.
		/// </summary>
		public void DataBind(DataSet dataset, string percentileTableName, string dataTableName)
		{
			DataTable percentileTable = dataset.Tables[percentileTableName];
			if (IsCPChart)
			{
				for (var i = 0; i < _dataSeries.Count; i++)
				{
					_dataSeries[i].Data.DataSource = dataset.Tables[i];
				}
				for (var i = 0; i < _dataBarSeries.Count; i++)
				{
					_dataBarSeries[i].Data.DataSource = dataset.Tables[i];
				}
			}
			else
			{
				for (var i = 0; i < ChartSubsets.Count; i++)
				{
					if(dataset.Tables.Count != 0)
					{
						_dataSeries[i].Data.DataSource = dataset.Tables[0];
						_dataBarSeries[i].Data.DataSource = dataset.Tables[0];
					}
				}
			}
            
		    base.DataBind();
		}

		/// <summary>
		/// Write-only overrides that widen the y range; in CP mode ParseDataSet can widen them
		/// further.
		/// </summary>
		public double RangeMax
		{
			set { _rangeMax = value; }
		}

		public double RangeMin
		{
			set { _rangeMin = value; }
		}

		/// <summary>
		/// Must be set before DataBind: ParseDataSet, the series count, the value columns and the y
		/// range all read it.
		/// </summary>
		public IList<Subset> ChartSubsets
		{
			get { return _chartSubsets; }
			set { _chartSubsets = value; }
		}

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

		public string ChartUnitText
		{
			set { UnitText.Text = value; }
		}

	

		#region Public properties

		public string DateTimeColumnName
		{
			get { return _dateTimeColumnName; }
			set { _dateTimeColumnName = value; }
		}

		
		public Color LineColor
		{
			get { return _lineColor; }
			set { _lineColor = value; }
		}

		public IList<double> CustomAnnotationValues
		{
			get { return _customAnnotationValues; }
			set
			{
				_customAnnotationValues = value;
			}
		}

		public IList<string> CustomAnnotationTexts
		{
			get { return _customAnnotationTexts; }
			set { _customAnnotationTexts = value; }
		}

		public Color PercentileLineColor
		{
			get { return _percentileLineColor; }
			set { _percentileLineColor = value; }
		}

		public IList<double> PercentileValue
		{
			get { return _percentileValue; }
			set
			{
				_percentileValue = value;
			}
		}

		/// <summary>
		/// An example would be the Avg Time data. Each series may have its own avg.
		/// The legend text could be the server name, and the key could be the server id.
		/// We are going to use the labels that we use for the chart for example: AvgTime
		/// </summary>
		public Dictionary<string, IList<DatePoint>> TrendValues
		{
			get { return _trendValues; }
			set
			{
				_trendValues = value;
			}
		}

		public string TrendLineLabel
		{
			get { return _trendLineLabel; }
			set { _trendLineLabel = value; }
		}

		public string PercentileLineLabel
		{
			get { return _percentileLineLabel; }
			set { _percentileLineLabel = value; }
		}

		public string Title
		{
			set { this.ChartTitle.Text = value; }
		}

		public string Subtitle
		{
			set { this.ChartSubTitle.Text = value; }
		}

		public string TimePeriodText
		{
			set { ChartTimeSpan.Text = value; }
		}

		public string YAxisLabel
		{
			set { ChartTitleLeft = value; }
		}

		public ChartAxisType AxisType
		{
			get { return _axisType; }
			set { _axisType = value; }
		}

		public EPlotStyle PlotStyle
		{
			get { return _chartType; }
			set { _chartType = value; }
		}

		/// <summary>
		/// Updates both the colour used for the axis labels and the left title colour; it must be
		/// set before DataBind to reach the axis.
		/// </summary>
		public Color YAxisLabelsColor
		{
			set
			{
				_yAxisLabelsColor = value;
				this.LeftTitleColor = value;
			}
		}

		/// <summary>
		/// The unit that is associated with the chart.
		/// </summary>
		public string Unit
		{
			get { return _unit; }
			set { _unit = value; }
		}

		/// <summary>
		/// Derived charts can return false to keep only the trend layer in the legend.
		/// </summary>
		protected virtual bool ShowDefaultLayersLegend
		{
			get { return true; }
		}
		#endregion

	}


}
