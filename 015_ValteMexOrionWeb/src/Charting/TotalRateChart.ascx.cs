/*
 * Builds a composite chart as a web control: bars on the Y axis, rate lines on the Y2 axis drawn
 * as line, spline or step layers, and flat percentile and annotation lines drawn across the full
 * time range. The public properties must be set first. DataBind(DataSet) then rebuilds the series
 * lists; in CP mode it first reshapes every table onto one shared, sorted timestamp list. It then
 * calls SetupChartLayers, which works out both axis ranges and adds the layers, and finally binds
 * the data sources. When binding raises OnDataBinding, the hidden time axis is padded by half a
 * sample and the percentile and annotation series get their two end points. The range fields are
 * shared state: the setters preset them, ParseDataSet widens them and GetMinMaxDataValue reads
 * them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Infragistics.UltraChart.Core.Layers;
using Infragistics.UltraChart.Data.Series;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;
using ValteMex.Logging;
using ValteMex.NPM.Common.Models;
using ValteMex.Orion.Common;
using ValteMex.Orion.Web;
using System.Drawing;

namespace ValteMex.Orion.Web.Charting
{
	public partial class TotalRateChart : ChartBase
	{
		/// <summary>
		/// Caps both the number of legend rows used to size the legend in CP mode and the number of
		/// CP rate series that get a legend label.
		/// </summary>
		private const int MAXLEGENDITEMSCOUNT = 15;
		/// <summary>
		/// The first table of the bound data set; its first and last rows give the time span, and
		/// its row count sets the tick interval.
		/// </summary>
		private DataTable _dataTable;
		/// <summary>
		/// One flat line is drawn per value, so this count must not grow after SetupChartLayers has
		/// created the matching series.
		/// </summary>
		private IList<double> _percentileValue;

		/// <summary>
		/// Parallel to the texts list: annotation line i uses value i and text i, so the texts list
		/// needs at least as many entries as this one.
		/// </summary>
		private IList<double> _customAnnotationValues;
		private IList<string> _customAnnotationTexts;

		/// <summary>
		/// Picks the layout: true gives one table and one rate series per CP; false gives one
		/// shared table, read through pairs of subsets.
		/// </summary>
		private bool _isCPChart;
		/// <summary>
		/// Outside CP mode, even indexes (0, 2, …) feed the Y axis and odd indexes (1, 3, …) feed
		/// the Y2 rate lines; CP mode reads fields 0 and 1.
		/// </summary>
		private IList<Subset> _chartSubsets;

		// Graphing EPlotStyleII options
		private EPlotStyleII _rateLayerStyle = EPlotStyleII.LINE;

		/// <summary>
		/// SetupChartLayers adds one series per PercentileValue entry; SetPercentileLine fills each
		/// with exactly two points.
		/// </summary>
		protected IList<NumericTimeSeries> _percentileSeries = new List<NumericTimeSeries>();
		protected IList<NumericTimeSeries> _customAnnotationsSeries = new List<NumericTimeSeries>();
		/// <summary>
		/// In CP mode there is one series per table; otherwise there is one per subset, but only
		/// the odd indexes get a layer.
		/// </summary>
		protected List<NumericTimeSeries> _rateSeries;
		protected List<NumericSeries> _dataSeries;
		/// <summary>
		/// Filled only in CP mode, from the label of each table's first row; its index matches the
		/// table and series index.
		/// </summary>
		protected List<string> _labels;
		/// <summary>
		/// After SetupChartLayers this points at the last hidden rate time axis, which
		/// OnDataBinding pads.
		/// </summary>
		protected AxisItem _numericXAxis;
		/// <summary>
		/// Reassigned for every rate series built, so it ends as the last axis created; the
		/// percentile and annotation layers reuse that final axis.
		/// </summary>
		protected AxisItem _rateLineXAxis;
		protected AxisItem _columnChartXAxis;
		protected AxisItem _commonYAxis;
		protected AxisItem _commonY2Axis;
		protected ChartLayerAppearance _candlestickLayer;
		/// <summary>
		/// These start at the opposite extremes so that the first compared value replaces them; a
		/// max still at double.MinValue means no value was seen.
		/// </summary>
		private double _yRangeMax = double.MinValue;
		private double _y2RangeMax = double.MinValue;
		private double _yRangeMin = double.MaxValue;
		private double _y2RangeMin = double.MaxValue;

		private string _labelColumnName;
		private string _dataColumnName;
		private string _rateColumnName;
		private string _dateTimeColumnName;
		private string _percentileLineLabel;
		private string _yUnit;
		private string _y2Unit;

		private Color _rateLineColor;
		private Color _percentileLineColor;
		private Color _dataBarColor;
		private Color _yAxisLabelsColor;
		private Color _y2AxisLabelsColor;
		private ChartAxisType _yAxisType;
		private ChartAxisType _y2AxisType;
		private CustomPollerAssignment _customPollerAssignment;
		/// <summary>
		/// Divisor for the tick interval: with 20 rows, Math.Ceiling(20 / 6.0) gives a tickmark
		/// interval of 4.
		/// </summary>
		private readonly double _approximateTicksToShow = 6;

		/// <summary>
		/// Raised once per percentile value each time SetPercentileLine runs.
		/// </summary>
		public event EventHandler<PercentileRenderedEventArgs> PercentileRendered;

		/// <summary>
		/// Defaults are set before SetupChart, which reads DataBarColor for the palette.
		/// PercentileValue starts as an empty list, so the loops over it do nothing until a caller
		/// supplies values.
		/// </summary>
		public TotalRateChart(ChartInfo chartInfo)
		{
			// Initializes data structures
			PercentileValue = new List<double>();
			_labelColumnName = "Label";
			_dateTimeColumnName = "DateTime";
			_percentileLineLabel = string.Empty;
			_customAnnotationValues = new List<double>();
			_customAnnotationTexts = new List<string>();
			_rateLineColor = Color.Blue;
			_percentileLineColor = Color.DarkGray;
			_dataBarColor = Color.FromArgb(255, 198, 252, 86);
			_yAxisLabelsColor = Color.DimGray;
			_y2AxisLabelsColor = Color.DimGray;
			_yUnit = string.Empty;
			_y2Unit = string.Empty;
            YAxisType = ChartAxisType.Default;
            Y2AxisType = ChartAxisType.Default;
			// Draw the chart with the data
			UpdateFromChartInfo(chartInfo);
			TimeZoneText.Text = VersionDisplayString;
			SetupChart();
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
		}

		protected override void OnDataBinding(EventArgs e)
		{
			base.OnDataBinding(e);
			// At least two rows are needed because the half span reads rows 0 and 1; with one row
			// GetDateAtIndex(1) would throw.
			if (_dataTable != null && _dataTable.Rows.Count > 1)
			{
				// Find the time differential between two data points that are next to each other;
				// we need to use half of this value to adjust the axis range so that the edge
				// data points are inset by half a time unit
				TimeSpan halfSpanBetweenDataPoints = CalculateHalfSpanBetweenDataPoints();

				if (_numericXAxis != null)
				{
					// adjust chart axis min and max
					_numericXAxis.RangeType = AxisRangeType.Custom;
					// RangeMin and RangeMax hold DateTime ticks. For example, with samples five
					// minutes apart the axis runs from 2.5 minutes before the first row to 2.5
					// minutes after the last.
					_numericXAxis.RangeMin = StartDate.Subtract(halfSpanBetweenDataPoints).Ticks;
					_numericXAxis.RangeMax = EndDate.Add(halfSpanBetweenDataPoints).Ticks;
				}

				// This must follow the padding because SetPercentileLine reads the padded axis
				// range, so the flat lines reach both padded edges.
				SetPercentileLine();

				// Both intervals come from the row count (rows / 6, rounded up), whatever the
				// width of the chart.
				if (_columnChartXAxis != null)
					_columnChartXAxis.TickmarkInterval = NumberOfTicksToSkip;
				if (_rateLineXAxis != null)
					_rateLineXAxis.TickmarkInterval = NumberOfTicksToSkip;
			}
		}

		/// <summary>
		/// Turns each percentile and annotation value into a flat line of two points at the same
		/// value, one at each end of the time range. It relies on SetupChartLayers having created
		/// at least as many series as there are values, or the indexing throws.
		/// </summary>
		private void SetPercentileLine()
		{
			// Set the start and end dates to the minimum and maximum possible dates
			// then get the min/max from the axis or data table, if avaialble
			DateTime startDate = StartDate;
			DateTime endDate = EndDate;
			if (_numericXAxis != null)
			{
				// If we have an axis, see what dates it already occupies the space with
				// (The axis puts more padding on the side, in order to include the polling status below it
				startDate = new DateTime((long)_numericXAxis.RangeMin);
				endDate = new DateTime((long)_numericXAxis.RangeMax);
			}

			for (int i = 0; i < PercentileValue.Count; ++i)
			{
				// Points are cleared first so that repeated binding does not pile up extra points
				// on the same series.
				_percentileSeries[i].Points.Clear();
				_percentileSeries[i].Points.Add(new NumericTimeDataPoint(startDate, PercentileValue[i], "", false));
				_percentileSeries[i].Points.Add(new NumericTimeDataPoint(endDate, PercentileValue[i], "", false));

				PercentileRenderedEventArgs percentileRenderedEventArgs = new PercentileRenderedEventArgs();
				percentileRenderedEventArgs.PercentileValue = PercentileValue[i];
				// The legend text is the plain double.ToString() of the value, with no unit or
				// rounding.
				percentileRenderedEventArgs.PercentileLegendText = PercentileValue[i].ToString();

				// A null check because the event has no handler list until someone subscribes.
				if (PercentileRendered != null)
				{
					PercentileRendered(this, percentileRenderedEventArgs);
				}

				// Assigned inside the loop, so the label text is only written when there is at
				// least one percentile value; it keeps the full label, unlike the chart text,
				// which keeps only the first word.
				PercentileText.Text = _percentileLineLabel;
			}

			// Annotation series reuse the same start and end dates as the percentile lines.
			for (int i = 0; i < CustomAnnotationValues.Count; ++i)
			{
				_customAnnotationsSeries[i].Points.Clear();
				_customAnnotationsSeries[i].Points.Add(new NumericTimeDataPoint(startDate, CustomAnnotationValues[i], "", false));
				_customAnnotationsSeries[i].Points.Add(new NumericTimeDataPoint(endDate, CustomAnnotationValues[i], "", false));
			}
		}

		/// <summary>
		/// Assumes the rows are evenly spaced, because only the first two timestamps are measured.
		/// Example: 10:00 and 10:10 give 10 minutes, so 5 minutes is returned. Duration() keeps the
		/// result positive even if rows run newest first.
		/// </summary>
		private TimeSpan CalculateHalfSpanBetweenDataPoints()
		{
			DateTime first = GetDateAtIndex(0);
			DateTime second = GetDateAtIndex(1);
			TimeSpan fullSpan = second - first;

			// The halving is done in double and then truncated to whole ticks.
			return TimeSpan.FromTicks((long)(fullSpan.Duration().Ticks / 2.0));
		}

		#region Chart setup

		private DateTime StartDate
		{
			get
			{
				// With no table or no rows this returns the extreme date; OnDataBinding never
				// reaches this case because it requires more than one row.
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
				return GetDateAtIndex(_dataTable.Rows.Count - 1);
			}
		}

		/// <summary>
		/// Requires a bound table. The cell is cast directly to DateTime, so a DBNull or string
		/// value in the date column throws InvalidCastException.
		/// </summary>
		private DateTime GetDateAtIndex(int index)
		{
			if (index < 0)
				throw new ArgumentOutOfRangeException("index", "Index can not be negative.");
			if (index >= _dataTable.Rows.Count)
				throw new ArgumentOutOfRangeException("index", "Index is larger than the number of rows.");
			return (DateTime)_dataTable.Rows[index][_dateTimeColumnName];
		}

		/// <summary>
		/// Zero when nothing is bound. One row gives 1, and 13 rows give Math.Ceiling(13 / 6.0) =
		/// 3.
		/// </summary>
		private int NumberOfTicksToSkip
		{
			get
			{
				if (_dataTable == null)
					return 0;

				return (int)Math.Ceiling(_dataTable.Rows.Count / _approximateTicksToShow);
			}
		}

		/// <summary>
		/// Static look of the chart, applied once from the constructor before any data exists; the
		/// data-driven layers are added later in SetupChartLayers.
		/// </summary>
		private void SetupChart()
		{
			_chart.Height = ChartHeight;
			_chart.Width = ChartWidth;

			// The chart type that has to be bound at page load is set here.
			_chart.ChartType = ChartType.Composite;

			// Chart specific properties
			_chart.Border.Thickness = 0;
			_chart.BackColor = Color.White;

			_chart.EmptyChartText = string.Empty;

			// A single-colour custom palette, so any layer that takes its colour from the palette
			// gets DataBarColor.
			_chart.ColorModel.CustomPalette = new Color[] { DataBarColor };
			_chart.ColorModel.ModelStyle = ColorModels.CustomSkin;

			// Axis inherits data extremes
			_chart.Data.ZeroAligned = true;

			// Enable tooltips
			_chart.Tooltips.Display = TooltipDisplay.Default;

			// Enable the legends
			_chart.Legend.Visible = true;
			// The hashtable is only created when absent, so an existing one is kept.
			if (_chart.LabelHash == null)
				_chart.LabelHash = new System.Collections.Hashtable();

			GradientEffect ge = new GradientEffect();
			_chart.Effects.Effects.Add(ge);

			// Rendered images are kept in session state as PNG and served through the image pipe
			// page set below.
			_chart.DeploymentScenario.Scenario = ImageDeploymentScenario.Session;
			_chart.DeploymentScenario.ImageType = System.Drawing.Imaging.ImageFormat.Png;

			_chart.ImagePipePageName = "/Orion/Controls/ChartImagePipe.aspx";
		}

		/// <summary>
		/// Order matters here. Both ranges are computed before the axes exist. The rate layers must
		/// run before the percentile and annotation layers, which attach to the final
		/// _rateLineXAxis. The legend is filled before those line layers are added, so they stay
		/// out of it.
		/// </summary>
		private void SetupChartLayers()
		{
			double minValue = 0.0;
			double maxValue = 0.0;

			// The same out variables are reused; the Y range is consumed by CreateYAxis before the
			// Y2 call overwrites it.
			GetMinMaxDataValue(AxisNumber.Y_Axis, out minValue, out maxValue);

			_commonYAxis = CreateYAxis(AxisNumber.Y_Axis, YUnit, minValue, maxValue, _yAxisLabelsColor);

			GetMinMaxDataValue(AxisNumber.Y2_Axis, out minValue, out maxValue);

			_commonY2Axis = CreateYAxis(AxisNumber.Y2_Axis, Y2Unit, minValue, maxValue, _y2AxisLabelsColor);

			ChartArea chartArea = CreateChartArea();
			chartArea.Axes.Add(_commonYAxis);
			chartArea.Axes.Add(_commonY2Axis);
		
			_chart.CompositeChart.ChartAreas.Add(chartArea);

			CreateBarChartLayer(_commonYAxis, chartArea);
			// Any style other than SPLINE or STEP, including POINTSPLUSLINE, gets the plain line
			// layer.
			switch (RateLayerStyle)
			{
				case EPlotStyleII.SPLINE:
					CreateRateSplineChartLayer(_commonY2Axis, chartArea);
					break;
				case EPlotStyleII.STEP:
					CreateRateStepChartLayer(_commonY2Axis, chartArea);
					break;
				case EPlotStyleII.POINTSPLUSLINE:
				default:
					CreateRateLineLayer(_commonY2Axis, chartArea);
					break;
			}
			// The rate lines' time axis is the one OnDataBinding pads by half a sample.
			_numericXAxis = _rateLineXAxis;

			// An X2 axis whose extent is sized from the legend height plus TitlesExtent, matching
			// the legend box placed at TitlesExtent below.
			AxisItem invisibleAxisItem = new AxisItem();
			invisibleAxisItem.axisNumber = AxisNumber.X2_Axis;
			invisibleAxisItem.Visible = true;
			invisibleAxisItem.LineThickness = 1;
			invisibleAxisItem.LineColor = ColorTranslator.FromHtml("#EAEAEA");

			//Create the legends
			CompositeLegend legend = new CompositeLegend();
			legend.Border.Thickness = 0;

			// Outside CP mode _labels is empty, so count is 0 and the single-row 14-pixel legend
			// is used.
			int count;
			if (_labels.Count > MAXLEGENDITEMSCOUNT)
			{
				count = MAXLEGENDITEMSCOUNT;
			}
			else
			{
				count = _labels.Count;
			}
			// Each legend row takes 28 pixels. For example, 4 CP labels add 112 pixels to the
			// chart height and give a 112-pixel legend; more than 15 labels still add only 420.
			if(IsCPChart && count > 1)
			{
				_chart.Height = new Unit(ChartHeight + count * 28);
				invisibleAxisItem.Extent = count*28;
				legend.Bounds = new Rectangle(new Point(10, TitlesExtent), new Size(ChartWidth, (count*28)));
			}
			else
			{
				legend.Bounds = new Rectangle(new Point(10, TitlesExtent), new Size(ChartWidth, 14));
				invisibleAxisItem.Extent = 14;
			}
			// The reserved extent is capped at 500. For example, 420 for the legend plus a
			// TitlesExtent of 100 gives 520, so 500 is used.
			if ((invisibleAxisItem.Extent + TitlesExtent) <= 500)
			{
				invisibleAxisItem.Extent += TitlesExtent;
			}
			else
			{
				invisibleAxisItem.Extent = 500;
			}

			chartArea.Axes.Add(invisibleAxisItem);

			// Scatter (point) layers are left out of the legend, so the scatter markers do not
			// duplicate the rate entries.
			foreach (ChartLayerAppearance layer in _chart.CompositeChart.ChartLayers)
				if (layer.ChartType != ChartType.ScatterChart)
					legend.ChartLayers.Add(layer);

			// Add the legend to the CompositeChart
			_chart.CompositeChart.Legends.Add(legend);
			
			// One empty series per percentile value; their points are only added in OnDataBinding,
			// after the axis range is known.
			for (int i = 0; i < PercentileValue.Count; ++i)
				_percentileSeries.Add(new NumericTimeSeries());

			// Percentile lines are measured against the bar (Y) axis, not the rate axis.
			Create95thPercentileLineLayer(_commonYAxis, chartArea);

			for (int i = 0; i < CustomAnnotationValues.Count; ++i)
				_customAnnotationsSeries.Add(new NumericTimeSeries());

			CreateCustomAnnotationLineLayer(_commonYAxis, chartArea);
		}

		/// <summary>
		/// Finds the value range for one axis. Outside CP mode it merges the subset ranges for that
		/// axis (plus, for Y, the percentile and annotation values) with the accumulated range
		/// fields; CP mode uses only the accumulated fields. Afterwards it forces a usable,
		/// non-degenerate maximum.
		/// </summary>
		private void GetMinMaxDataValue(AxisNumber axisNumber, out double minValue, out double maxValue)
		{
			// Starts inverted so that any real value replaces the bounds.
			minValue = double.MaxValue;
			maxValue = double.MinValue;

			if (!IsCPChart)
			{
				if (axisNumber == AxisNumber.Y_Axis)
				{
					// Even subset indexes belong to the bar (Y) axis; the odd ones are read in the
					// Y2 branch below.
					for (int i = 0; i < ChartSubsets.Count; i = i + 2)
					{
						if (maxValue < ChartSubsets[i].RangeMax)
							maxValue = ChartSubsets[i].RangeMax;

						if (minValue > ChartSubsets[i].RangeMin)
							minValue = ChartSubsets[i].RangeMin;
					}

					// Percentile and annotation lines are drawn on the Y axis, so they widen its
					// range to stay visible.
					foreach (double perc in PercentileValue)
					{
						double maxVal = perc;

						if (maxValue < maxVal)
							maxValue = maxVal;

						double minVal = perc;

						if (minValue > minVal)
							minValue = minVal;
					}

					foreach (double custAnnotation in CustomAnnotationValues)
					{
						double maxVal = custAnnotation;

						if (maxValue < maxVal)
							maxValue = maxVal;

						double minVal = custAnnotation;

						if (minValue > minVal)
							minValue = minVal;
					}

					// The range fields come from ParseDataSet or the public setters and can only
					// widen the range found so far.
					if (maxValue < _yRangeMax)
						maxValue = _yRangeMax;

					if (minValue > _yRangeMin)
						minValue = _yRangeMin;
				}
				else
				{
					for (int i = 1; i < ChartSubsets.Count; i = i + 2)
					{
						if (maxValue < ChartSubsets[i].RangeMax)
							maxValue = ChartSubsets[i].RangeMax;

						if (minValue > ChartSubsets[i].RangeMin)
							minValue = ChartSubsets[i].RangeMin;
					}

					if (maxValue < _y2RangeMax)
						maxValue = _y2RangeMax;

					if (minValue > _y2RangeMin)
						minValue = _y2RangeMin;
				}

				// No data, or a maximum of exactly zero, resets the range to start at 0. The unit
				// test is case-insensitive: "ms" or "%" gives 100, anything else gives 1,000,000.
				if ((maxValue == double.MinValue) || (maxValue == 0))
				{
					minValue = 0.0;
					if (axisNumber == AxisNumber.Y_Axis)
					{
						if ((YUnit.ToUpper() == "MS") || (YUnit.ToUpper() == "%"))
						{
							maxValue = 100.0;
						}
						else
						{
							maxValue = 1000000;
						}
					}
					else
					{
						if ((Y2Unit.ToUpper() == "MS") || (Y2Unit.ToUpper() == "%"))
						{
							maxValue = 100.0;
						}
						else
						{
							maxValue = 1000000;
						}
					}
				}
			}
			else
			{
				// CP mode ignores the subset ranges and relies on the range fields that
				// ParseDataSet filled while reshaping the tables.
				if (axisNumber == AxisNumber.Y_Axis)
				{
					if (maxValue < _yRangeMax)
						maxValue = _yRangeMax;

					if (minValue > _yRangeMin)
						minValue = _yRangeMin;

					if ((YUnit.ToUpper() == "MS") || (YUnit.ToUpper() == "%"))
					{
						maxValue = ((maxValue == double.MinValue) || (maxValue == 0)) ? 100.0 : maxValue;
					}
					else
					{
						maxValue = ((maxValue == double.MinValue) || (maxValue == 0)) ? 1000000 : maxValue;
					}
				}
				else
				{
					if (maxValue < _y2RangeMax)
						maxValue = _y2RangeMax;

					if (minValue > _y2RangeMin)
						minValue = _y2RangeMin;

					if ((Y2Unit.ToUpper() == "MS") || (Y2Unit.ToUpper() == "%"))
					{
						maxValue = ((maxValue == double.MinValue) || (maxValue == 0)) ? 100.0 : maxValue;
					}
					else
					{
						maxValue = ((maxValue == double.MinValue) || (maxValue == 0)) ? 1000000 : maxValue;
					}
				}
			}

			// A "%" unit always caps the axis at 100, whatever the data holds.
			if ((axisNumber == AxisNumber.Y_Axis) && (YUnit.ToUpper() == "%"))
			{
				maxValue = 100.0;
			}
			else if ((axisNumber == AxisNumber.Y2_Axis) && (Y2Unit.ToUpper() == "%"))
			{
				maxValue = 100.0;
			}

			// A zero-height range gets widened. A positive value doubles, so 5 and 5 become 5 and
			// 10. A negative value is negated, so -3 gives a maximum of 3. Zero stays zero and is
			// handled by the check below.
			if (minValue == maxValue)
			{
				if (maxValue > 0.0)
				{
					maxValue = maxValue * 2;
				}
				else
				{
					maxValue = maxValue * (-1);
				}
			}
			
			// A maximum of zero or below is replaced by a tiny positive constant, so the axis
			// maximum is always above zero.
			if (maxValue <= 0.0)
			{
				maxValue = 5.562684646268003e-309;
			}
		}

		/// <summary>
		/// Sets a custom axis range. Valid distinct bounds are used as given. Otherwise the axis
		/// runs from 0 to twice the constant value (a constant 40 gives 0 to 80), or to 1,000,000
		/// when minValue is not valid.
		/// </summary>
		private void UpdateRangeForConstantDataValues(AxisItem yAxis, double minValue, double maxValue)
		{
			// We need to check if the data has only one value
			if (IsValid(minValue) && minValue != maxValue)
			{
				yAxis.RangeType = AxisRangeType.Custom;
				yAxis.RangeMin = minValue;
				yAxis.RangeMax = maxValue;
			}
			else
			{
				yAxis.RangeType = AxisRangeType.Custom;
				yAxis.RangeMin = 0.0;
				yAxis.RangeMax = IsValid(minValue) ? minValue * 2 : 1000000;
			}
		}

		/// <summary>
		/// Checks whether every non-null value in the first subset's column is the same. A null
		/// table returns false with 0. Text "NULL" or empty counts as 0. If every cell is DBNull,
		/// it returns true with double.MinValue.
		/// </summary>
		private bool IsDataConstant(out double value)
		{
			value = 0.0;
			if (_dataTable == null)
				return false;

			// double.MinValue marks "no value read yet", so a real double.MinValue in the data
			// would also be treated as unset.
			double prevValue = double.MinValue;
			foreach (DataRow dr in _dataTable.Rows)
			{
				if (!Convert.IsDBNull(dr[_chartSubsets[0].Field]))
				{
					double currValue;
					if ((dr[ChartSubsets[0].Field].ToString() != "NULL") && !string.IsNullOrEmpty(dr[ChartSubsets[0].Field].ToString()))
					{
						currValue = Convert.ToDouble(dr[_chartSubsets[0].Field]);
					}
					else
					{
						currValue = 0;
					}

					if (prevValue == double.MinValue)
					{
						prevValue = currValue;
					}
					else if (prevValue != currValue)
						return false;
				}
			}

			// Reached only when no two read values differed.
			value = prevValue;
			return true;
		}
		#endregion

		/// <summary>
		/// Builds a hidden-label time or numeric X axis with no grid lines, smart tickmarks at 10
		/// percent and a height of BottomExtent; each rate layer gets its own one.
		/// </summary>
		private AxisItem CreateStandardXAxis(AxisDataType dataType)
		{
			AxisItem xAxis;

			xAxis = new AxisItem();
			xAxis.axisNumber = AxisNumber.X_Axis;

			// Chart values are Date values
			xAxis.DataType = dataType;

			// No data padding.
			xAxis.SetLabelAxisType = SetLabelAxisType.ContinuousData;

			// Draw line
			xAxis.MajorGridLines.Visible = false;

			// No labels for XAxis
			xAxis.Labels.Visible = false;
			xAxis.Labels.SeriesLabels.Visible = false;
			xAxis.TickmarkStyle = AxisTickStyle.Smart;
			xAxis.TickmarkPercentage = 10;

			xAxis.LineThickness = 1;
			xAxis.Extent = BottomExtent;

			return xAxis;
		}
		
		/// <summary>
		/// In CP mode every table's series reads the same value column (subset 1) from its own
		/// table. One series uses RateLineColor; several cycle through LayerColors, so with 3
		/// colours series 4 gets colour 1. Each series gets its own layer, its own hidden time axis
		/// and a scatter layer for point markers.
		/// </summary>
		private void CreateRateLineLayer(AxisItem yAxis, ChartArea chartArea)
		{
			if (IsCPChart)
			{
				// Create the rate line series and add one for each sample interval
				for (int i = 0; i < _rateSeries.Count; i++)
				{
                    // If there's only one CP (and therefore one rate line) then use the NPM default rate color.
                    if(_rateSeries.Count == 1)
                     {
                        _rateSeries[i].PEs.Add(new PaintElement(_rateLineColor));
                    }
                    else
                    {
                        _rateSeries[i].PEs.Add(new PaintElement(LayerColors[i % LayerColors.Length]));
                    }
					

					_rateSeries[i].Data.LabelColumn = DateTimeColumnName;
					_rateSeries[i].Data.TimeValueColumn = DateTimeColumnName;
					// Subset 1 holds the rate value in CP mode; subset 0 is read only for the Y
					// range in ParseDataSet.
					_rateSeries[i].Data.ValueColumn = ChartSubsets[1].Field;
					// The labels contain the same data for each row Id, but there are multiple rate series for each row id, (one for each data point), 
					// so we need some logic to determine one - the first - so that we don't have duplicates/triplicates/nplicates, in the legend:
					if (CustomPollerAssignment != null && i < MAXLEGENDITEMSCOUNT)
					{
						_rateSeries[i].Label = "Rate " + GetLabelStringForRowId(CustomPollerAssignment, _labels[i]);
					}
					else if (i < MAXLEGENDITEMSCOUNT)
					{
						_rateSeries[i].Label = "Rate";
					}
					// Series at index 15 or above keep no label set here.
					_chart.Series.Add(_rateSeries[i]);

					// Create the x axis for rate lines
					// X axis for the rate line chart


					_rateLineXAxis = CreateStandardXAxis(AxisDataType.Time);
					_rateLineXAxis.Visible = false;

					chartArea.Axes.Add(_rateLineXAxis);

					ChartLayerAppearance lineLayer = new ChartLayerAppearance();
					lineLayer.Series.Add(_rateSeries[i]);
					lineLayer.ChartType = ChartType.LineChart;
					lineLayer.AxisX = _rateLineXAxis;
					lineLayer.AxisY = yAxis;
					lineLayer.ChartArea = chartArea;
					((LineChartAppearance)lineLayer.ChartTypeAppearance).MidPointAnchors = false;
					((LineChartAppearance)lineLayer.ChartTypeAppearance).StartStyle = LineCapStyle.Flat;
					((LineChartAppearance)lineLayer.ChartTypeAppearance).EndStyle = LineCapStyle.Flat;
					((LineChartAppearance)lineLayer.ChartTypeAppearance).Thickness = 2;
					((LineChartAppearance)lineLayer.ChartTypeAppearance).NullHandling = NullHandling.DontPlot;

					_chart.CompositeChart.ChartLayers.Add(lineLayer);

					// The scatter layer is added after the line, on the same axes, and
					// SetupChartLayers later leaves it out of the legend.
					AddScatterChartLayer(_rateLineXAxis, yAxis, chartArea, _rateSeries[i]);
				}
			}
			else
			{
				// Create the rate line series and add one for each subset
				for (int i = 1; i < ChartSubsets.Count; i = i + 2)
				{
					// Outside CP mode _rateSeries has one entry per subset, so the odd index i is
					// always in range.
					if (_rateSeries.Count != 0)
					{
						// Outside CP mode each rate line takes its colour and legend name from its
						// own subset, not from LayerColors.
						_rateSeries[i].PEs.Add(new PaintElement(_chartSubsets[i].Color));

						_rateSeries[i].Data.LabelColumn = DateTimeColumnName;
						_rateSeries[i].Data.TimeValueColumn = DateTimeColumnName;
						_rateSeries[i].Data.ValueColumn = _chartSubsets[i].Field;
						_rateSeries[i].Label = _chartSubsets[i].Name;
						_chart.Series.Add(_rateSeries[i]);

						_rateLineXAxis = CreateStandardXAxis(AxisDataType.Time);
						_rateLineXAxis.Visible = false;

						chartArea.Axes.Add(_rateLineXAxis);

						ChartLayerAppearance lineLayer = new ChartLayerAppearance();
						lineLayer.Series.Add(_rateSeries[i]);
						lineLayer.ChartType = ChartType.LineChart;
						lineLayer.AxisX = _rateLineXAxis;
						lineLayer.AxisY = yAxis;
						lineLayer.ChartArea = chartArea;
						((LineChartAppearance)lineLayer.ChartTypeAppearance).MidPointAnchors = false;
						((LineChartAppearance)lineLayer.ChartTypeAppearance).StartStyle = LineCapStyle.Flat;
						((LineChartAppearance)lineLayer.ChartTypeAppearance).EndStyle = LineCapStyle.Flat;
						((LineChartAppearance)lineLayer.ChartTypeAppearance).Thickness = 2;
						((LineChartAppearance)lineLayer.ChartTypeAppearance).NullHandling = NullHandling.DontPlot;

						_chart.CompositeChart.ChartLayers.Add(lineLayer);

						AddScatterChartLayer(_rateLineXAxis, yAxis, chartArea, _rateSeries[i]);
					}
				}
			}
		}

		/// <summary>
		/// Mirrors CreateRateLineLayer but draws splines 4 pixels thick with tension 0, followed by
		/// the same scatter layer per series.
		/// </summary>
		private void CreateRateSplineChartLayer(AxisItem yAxis, ChartArea chartArea)
		{
			if (IsCPChart)
			{
				// Create the rate line series and add one for each sample interval
				for (int i = 0; i < _rateSeries.Count; i++)
				{
					// If there's only one CP (and therefore one rate line) then use the NPM default rate color.
					if (_rateSeries.Count == 1)
					{
						_rateSeries[i].PEs.Add(new PaintElement(_rateLineColor));
					}
					else
					{
						_rateSeries[i].PEs.Add(new PaintElement(LayerColors[i % LayerColors.Length]));
					}

					_rateSeries[i].Data.LabelColumn = DateTimeColumnName;
					_rateSeries[i].Data.TimeValueColumn = DateTimeColumnName;
					_rateSeries[i].Data.ValueColumn = ChartSubsets[1].Field;
					// The labels contain the same data for each row Id, but there are multiple rate series for each row id, (one for each data point), 
					// so we need some logic to determine one - the first - so that we don't have duplicates/triplicates/nplicates, in the legend:
					if (CustomPollerAssignment != null && i < MAXLEGENDITEMSCOUNT)
					{
						_rateSeries[i].Label = "Rate " + GetLabelStringForRowId(CustomPollerAssignment, _labels[i]);
					}
					else if (i < MAXLEGENDITEMSCOUNT)
					{
						_rateSeries[i].Label = "Rate";
					}
					_chart.Series.Add(_rateSeries[i]);

					// Create the x axis for rate lines
					// X axis for the rate line chart
					_rateLineXAxis = CreateStandardXAxis(AxisDataType.Time);
					_rateLineXAxis.Visible = false;

					chartArea.Axes.Add(_rateLineXAxis);

					ChartLayerAppearance lineLayer = new ChartLayerAppearance();
					lineLayer.Series.Add(_rateSeries[i]);
					lineLayer.ChartType = ChartType.SplineChart;
					lineLayer.AxisX = _rateLineXAxis;
					lineLayer.AxisY = yAxis;
					lineLayer.ChartArea = chartArea;
					((LineChartAppearance)((SplineChartAppearance)lineLayer.ChartTypeAppearance)).MidPointAnchors = false;
					((LineChartAppearance)((SplineChartAppearance)lineLayer.ChartTypeAppearance)).StartStyle = LineCapStyle.Flat;
					((LineChartAppearance)((SplineChartAppearance)lineLayer.ChartTypeAppearance)).EndStyle = LineCapStyle.Flat;
					((LineChartAppearance)((SplineChartAppearance)lineLayer.ChartTypeAppearance)).Thickness = 4;
					((SplineChartAppearance)lineLayer.ChartTypeAppearance).SplineTension = 0;
					((LineChartAppearance)((SplineChartAppearance)lineLayer.ChartTypeAppearance)).NullHandling = NullHandling.DontPlot;

					_chart.CompositeChart.ChartLayers.Add(lineLayer);

					AddScatterChartLayer(_rateLineXAxis, yAxis, chartArea, _rateSeries[i]);
				}
			}
			else
			{
				// Create the rate line series and add one for each subset
				for (int i = 1; i < ChartSubsets.Count; i = i + 2)
				{
					if (_rateSeries.Count != 0)
					{
						_rateSeries[i].PEs.Add(new PaintElement(_chartSubsets[i].Color));

						_rateSeries[i].Data.LabelColumn = DateTimeColumnName;
						_rateSeries[i].Data.TimeValueColumn = DateTimeColumnName;
						_rateSeries[i].Data.ValueColumn = _chartSubsets[i].Field;
						_rateSeries[i].Label = _chartSubsets[i].Name;
						_chart.Series.Add(_rateSeries[i]);

						_rateLineXAxis = CreateStandardXAxis(AxisDataType.Time);
						_rateLineXAxis.Visible = false;

						chartArea.Axes.Add(_rateLineXAxis);

						ChartLayerAppearance lineLayer = new ChartLayerAppearance();
						lineLayer.Series.Add(_rateSeries[i]);
						lineLayer.ChartType = ChartType.SplineChart;
						lineLayer.AxisX = _rateLineXAxis;
						lineLayer.AxisY = yAxis;
						lineLayer.ChartArea = chartArea;
						((LineChartAppearance)((SplineChartAppearance)lineLayer.ChartTypeAppearance)).MidPointAnchors = false;
						((LineChartAppearance)((SplineChartAppearance)lineLayer.ChartTypeAppearance)).StartStyle = LineCapStyle.Flat;
						((LineChartAppearance)((SplineChartAppearance)lineLayer.ChartTypeAppearance)).EndStyle = LineCapStyle.Flat;
						((LineChartAppearance)((SplineChartAppearance)lineLayer.ChartTypeAppearance)).Thickness = 4;
						((SplineChartAppearance)lineLayer.ChartTypeAppearance).SplineTension = 0;
						((LineChartAppearance)((SplineChartAppearance)lineLayer.ChartTypeAppearance)).NullHandling = NullHandling.DontPlot;
						_chart.CompositeChart.ChartLayers.Add(lineLayer);

						AddScatterChartLayer(_rateLineXAxis, yAxis, chartArea, _rateSeries[i]);
					}
				}
			}
		}

		/// <summary>
		/// Mirrors CreateRateLineLayer with step layers. No scatter layer is added here, and only
		/// null handling is changed from the defaults.
		/// </summary>
		private void CreateRateStepChartLayer(AxisItem yAxis, ChartArea chartArea)
		{
			if (IsCPChart)
			{
				// Create the rate line series and add one for each sample interval
				for (int i = 0; i < _rateSeries.Count; i++)
				{
					// If there's only one CP (and therefore one rate line) then use the NPM default rate color.
					if (_rateSeries.Count == 1)
					{
						_rateSeries[i].PEs.Add(new PaintElement(_rateLineColor));
					}
					else
					{
						_rateSeries[i].PEs.Add(new PaintElement(LayerColors[i % LayerColors.Length]));
					}

					_rateSeries[i].Data.LabelColumn = DateTimeColumnName;
					_rateSeries[i].Data.TimeValueColumn = DateTimeColumnName;
					_rateSeries[i].Data.ValueColumn = ChartSubsets[1].Field;
					// The labels contain the same data for each row Id, but there are multiple rate series for each row id, (one for each data point), 
					// so we need some logic to determine one - the first - so that we don't have duplicates/triplicates/nplicates, in the legend:
					if (CustomPollerAssignment != null && i < MAXLEGENDITEMSCOUNT)
					{
						_rateSeries[i].Label = "Rate " + GetLabelStringForRowId(CustomPollerAssignment, _labels[i]);
					}
					else if (i < MAXLEGENDITEMSCOUNT)
					{
						_rateSeries[i].Label = "Rate";
					}
					_chart.Series.Add(_rateSeries[i]);

					// Create the x axis for rate lines
					// X axis for the rate line chart
					_rateLineXAxis = CreateStandardXAxis(AxisDataType.Time);
					_rateLineXAxis.Visible = false;

					chartArea.Axes.Add(_rateLineXAxis);

					ChartLayerAppearance lineLayer = new ChartLayerAppearance();
					lineLayer.Series.Add(_rateSeries[i]);
					lineLayer.ChartType = ChartType.StepChart;
					lineLayer.AxisX = _rateLineXAxis;
					lineLayer.AxisY = yAxis;
					lineLayer.ChartArea = chartArea;
					((LineChartAppearance)lineLayer.ChartTypeAppearance).NullHandling = NullHandling.DontPlot;

					_chart.CompositeChart.ChartLayers.Add(lineLayer);
				}
			}
			else
			{
				// Create the rate line series and add one for each subset
				for (int i = 1; i < ChartSubsets.Count; i = i + 2)
				{
					if (_rateSeries.Count != 0)
					{
						_rateSeries[i].PEs.Add(new PaintElement(_chartSubsets[i].Color));

						_rateSeries[i].Data.LabelColumn = DateTimeColumnName;
						_rateSeries[i].Data.TimeValueColumn = DateTimeColumnName;
						_rateSeries[i].Data.ValueColumn = _chartSubsets[i].Field;
						_rateSeries[i].Label = _chartSubsets[i].Name;
						_chart.Series.Add(_rateSeries[i]);

						_rateLineXAxis = CreateStandardXAxis(AxisDataType.Time);
						_rateLineXAxis.Visible = false;

						chartArea.Axes.Add(_rateLineXAxis);

						ChartLayerAppearance lineLayer = new ChartLayerAppearance();
						lineLayer.Series.Add(_rateSeries[i]);
						lineLayer.ChartType = ChartType.StepChart;
						lineLayer.AxisX = _rateLineXAxis;
						lineLayer.AxisY = yAxis;
						lineLayer.ChartArea = chartArea;
						((LineChartAppearance)lineLayer.ChartTypeAppearance).NullHandling = NullHandling.DontPlot;

						_chart.CompositeChart.ChartLayers.Add(lineLayer);
					}
				}
			}
		}

		#region 95th percentile setup
		/// <summary>
		/// Adds one dashed, 1-pixel layer per percentile series, on the final rate time axis and
		/// the Y axis. The chart text sits at the first point, near-aligned.
		/// </summary>
		private void Create95thPercentileLineLayer(AxisItem yAxis, ChartArea chartArea)
		{
			for (int i = 0; i < _percentileSeries.Count; i++)
			{
				_percentileSeries[i].PEs.Add(new PaintElement(PercentileLineColor));
				_chart.Series.Add(_percentileSeries[i]);

				ChartLayerAppearance threshold = new ChartLayerAppearance();

				threshold.Series.Add(_percentileSeries[i]);
				threshold.ChartType = ChartType.LineChart;
				threshold.AxisX = _rateLineXAxis;
				threshold.AxisY = yAxis;
				threshold.ChartArea = chartArea;

				ChartTextAppearance chartTextAppearance = new ChartTextAppearance();
				chartTextAppearance.Row = 0;
				chartTextAppearance.Column = 0;
				chartTextAppearance.Visible = true;
				chartTextAppearance.HorizontalAlign = StringAlignment.Near;
				chartTextAppearance.VerticalAlign = StringAlignment.Far;
				// Only the text before the first space is drawn. An empty label gives one empty
				// piece, so splits[0] always exists for a non-null label.
				string[] splits = PercentileLineLabel.Split(' ');
				chartTextAppearance.ItemFormatString = splits[0];
				((LineChartAppearance)threshold.ChartTypeAppearance).MidPointAnchors = false;
				((LineChartAppearance)threshold.ChartTypeAppearance).DrawStyle = LineDrawStyle.Dash;
				((LineChartAppearance)threshold.ChartTypeAppearance).StartStyle = LineCapStyle.Flat;
				((LineChartAppearance)threshold.ChartTypeAppearance).EndStyle = LineCapStyle.Flat;
				((LineChartAppearance)threshold.ChartTypeAppearance).Thickness = 1;
				((LineChartAppearance)threshold.ChartTypeAppearance).ChartText.Add(chartTextAppearance);

				_chart.CompositeChart.ChartLayers.Add(threshold);
			}			
		}
		#endregion

        #region Custom Annotation line setup
        /// <summary>
        /// One solid, dark blue, 2-pixel line per annotation value. Its text is taken from the
        /// parallel texts list and placed at the second point (Column 1), far-aligned, so it shows
        /// at the right-hand end.
        /// </summary>
        private void CreateCustomAnnotationLineLayer(AxisItem yAxis, ChartArea chartArea)
		{
			for (int i = 0; i < _customAnnotationsSeries.Count; i++)
			{
				_customAnnotationsSeries[i].PEs.Add(new PaintElement(Color.DarkBlue));
				_chart.Series.Add(_customAnnotationsSeries[i]);

				ChartLayerAppearance lineLayerAppearance = new ChartLayerAppearance();

				lineLayerAppearance.Series.Add(_customAnnotationsSeries[i]);
				lineLayerAppearance.ChartType = ChartType.LineChart;
				lineLayerAppearance.AxisX = _rateLineXAxis;
				lineLayerAppearance.AxisY = yAxis;
				lineLayerAppearance.ChartArea = chartArea;

				ChartTextAppearance chartTextAppearance = new ChartTextAppearance();
				chartTextAppearance.Row = 0;
				chartTextAppearance.Column = 1;
				chartTextAppearance.Visible = true;
				chartTextAppearance.HorizontalAlign = StringAlignment.Far;
				chartTextAppearance.VerticalAlign = StringAlignment.Far;
				chartTextAppearance.FontColor = Color.DarkBlue;
				// Throws if CustomAnnotationTexts has fewer entries than CustomAnnotationValues.
				chartTextAppearance.ItemFormatString = _customAnnotationTexts[i];

				((LineChartAppearance)lineLayerAppearance.ChartTypeAppearance).MidPointAnchors = false;
				((LineChartAppearance)lineLayerAppearance.ChartTypeAppearance).DrawStyle = LineDrawStyle.Solid;
				((LineChartAppearance)lineLayerAppearance.ChartTypeAppearance).StartStyle = LineCapStyle.Flat;
				((LineChartAppearance)lineLayerAppearance.ChartTypeAppearance).EndStyle = LineCapStyle.Flat;
				((LineChartAppearance)lineLayerAppearance.ChartTypeAppearance).Thickness = 2;
				((LineChartAppearance)lineLayerAppearance.ChartTypeAppearance).ChartText.Add(chartTextAppearance);

				_chart.CompositeChart.ChartLayers.Add(lineLayerAppearance);
			}
		}
		#endregion

		#region Data Processing
		/// <summary>
		/// Reshapes every table onto the union of all timestamps, sorted ascending, so each CP
		/// table has the same rows in the same order. Example: table A with 10:00 and 10:05, and
		/// table B with 10:05 and 10:10, both become 10:00, 10:05 and 10:10, with blank values
		/// where a table had no row. Along the way it widens the Y and Y2 range fields.
		/// </summary>
		private DataSet ParseDataSet(DataSet dataSet)
		{
			DataSet formattedDataSet = new DataSet();

			// First, cycle through all data sets that are going to be charted and compile a list of
			// date/time stamps that occur
			List<DateTime> completeListOfTimestamps = new List<DateTime>();
			foreach (DataTable dataTable in dataSet.Tables)
			{
				foreach (DataRow thisRow in dataTable.Rows)
				{
					if (!completeListOfTimestamps.Contains(Convert.ToDateTime(thisRow[_dateTimeColumnName])))
					{
						completeListOfTimestamps.Add(Convert.ToDateTime(thisRow[_dateTimeColumnName]));
					}
				}
			}


			// sort the list
			completeListOfTimestamps.Sort();

			// Reused for every table; each table gets a fresh formattedDataTable below.
			DataTable formattedDataTable;
			DataRow addRow;
			bool addedRow;
			double currentValue;

			foreach (DataTable dataTable in dataSet.Tables)
			{
				// Create a new, empty data table that the regular, non-blank data table is going to be modified into
				formattedDataTable = new DataTable();
				// Subset columns are strings, so blank rows can hold an empty string and the chart
				// sees no number there.
				formattedDataTable.Columns.Add(_dateTimeColumnName, typeof(DateTime));
				foreach (Subset subset in _chartSubsets)
				{
					formattedDataTable.Columns.Add(subset.Field, typeof(string));
				}
				if (IsCPChart)
				{
					formattedDataTable.Columns.Add(_labelColumnName, typeof(string));
				}
				// We need to make added the date/time stamps that are in our aggregated list but not in our current data table
				// so that any dataset in the chart has the same number of rows and makes the queries readable
				foreach (DateTime timestamp in completeListOfTimestamps)
				{
					// Add a new, empty row to the actual data table
					addRow = null;
					// The row is added before it is filled, so every timestamp produces exactly
					// one row whether or not a match is found.
					addRow = formattedDataTable.NewRow();
					formattedDataTable.Rows.Add(addRow);

					addedRow = false;
					// Search this table for the date/time we're looking for, if its there, great.
					// if not, we will keep the blank row we just created and insert the current complete timestamp into the table
					foreach (DataRow dataRow in dataTable.Rows)
					{
						// A linear scan per timestamp. If a source table repeats a timestamp, each
						// match overwrites the same row and the last one wins.
						if (Convert.ToDateTime(dataRow[_dateTimeColumnName]) == timestamp)
						{
							addRow[_dateTimeColumnName] = Convert.ToDateTime(dataRow[_dateTimeColumnName]);
							foreach (Subset subset in _chartSubsets)
							{
								if (!string.IsNullOrEmpty(Convert.ToString(dataRow[subset.Field])))
								{
									addRow[subset.Field] = Convert.ToString(dataRow[subset.Field]);
								}
								else
								{
									// Empty source values are stored as null, so the cell reads
									// back as DBNull.
									addRow[subset.Field] = null;
								}
								// Fields 0 and 1 are parsed again on every pass of the subset
								// loop, so the Y and Y2 range fields take every parseable value of
								// those two fields; a cell not yet filled reads back as DBNull,
								// becomes an empty string and fails TryParse.
								if (Double.TryParse(Convert.ToString(addRow[ChartSubsets[0].Field]), out currentValue))
								{
									if (currentValue > _yRangeMax)
									{
										_yRangeMax = currentValue;
									}
									if (currentValue < _yRangeMin)
									{
										_yRangeMin = currentValue;
									}
								}
								if (Double.TryParse(Convert.ToString(addRow[ChartSubsets[1].Field]), out currentValue))
								{
									if (currentValue > _y2RangeMax)
									{
										_y2RangeMax = currentValue;
									}
									if (currentValue < _y2RangeMin)
									{
										_y2RangeMin = currentValue;
									}
								}
								if (IsCPChart)
								{
									addRow[_labelColumnName] = Convert.ToString(dataRow[_labelColumnName]);
								}
								addedRow = true;
							}
						}
					}
					// A timestamp missing from this table gets empty values and the table's first
					// label, so the blank row still belongs to that CP's series.
					if (!addedRow) // if we didn't add the row to the data table we need to modify the empty row in order for it to be represented in the chart
					{
						addRow[_dateTimeColumnName] = timestamp;
						foreach (Subset subset in _chartSubsets)
						{
							addRow[subset.Field] = string.Empty;
						}
						if (dataTable.Rows.Count > 0 && IsCPChart)
						{
							addRow[_labelColumnName] = Convert.ToString(dataTable.Rows[0][_labelColumnName]);
						}
						else
						{
							if (IsCPChart)
							{
								addRow[_labelColumnName] = string.Empty;
							}
						}
					}
				}
				// Output tables keep the input order, so index k still matches _labels[k] and
				// series k.
				formattedDataSet.Tables.Add(formattedDataTable);
			}
			return formattedDataSet;
		}
		#endregion
		#region DataBinding

		/// <summary>
		/// Preconditions: IsCPChart, ChartSubsets, the range fields, the units and PercentileValue
		/// must already be set, because SetupChartLayers reads them all here. The data set must
		/// hold at least one table, or Tables[0] throws.
		/// </summary>
		public override void DataBind(DataSet dataset)
		{
			// Reset on every bind, so labels from an earlier bind do not pile up.
			_labels = new List<string>();
			if(IsCPChart)
			{
				// Done before the series and _dataTable are set, so everything below sees the
				// reshaped tables.
				dataset = ParseDataSet(dataset);
			}

			_dataSeries = new List<NumericSeries>();
			_rateSeries = new List<NumericTimeSeries>();

			// Create empty series for each CP in dataset
			if (IsCPChart)
			{
				for (int j = 0; j < dataset.Tables.Count; j++)
				{
					_dataSeries.Add(new NumericSeries());
					_rateSeries.Add(new NumericTimeSeries());
					// An empty table adds an empty label rather than nothing, so _labels stays
					// index-aligned with the series.
					if (dataset.Tables[j].Rows.Count > 0 && IsCPChart)
					{
						_labels.Add(Convert.ToString(dataset.Tables[j].Rows[0][_labelColumnName]));
					}
					else
					{
						if (IsCPChart)
						{
							_labels.Add(string.Empty);
						}
					}
				}
            }
            else
            {
            // Create empty series for each statistic being charted
                for (int j = 0; j < ChartSubsets.Count; j++)
                {
                    _dataSeries.Add(new NumericSeries());
                    _rateSeries.Add(new NumericTimeSeries());
                }
            }

			// In CP mode this is the first reshaped table, so its timestamps are the shared list
			// used for the axis range.
			_dataTable = dataset.Tables[0];

			// Runs before any data source is bound, because it creates the axes and layers that
			// the bound series are drawn on.
			SetupChartLayers();

			// Fixed table names are passed; the overload binds series by index, not by these
			// names.
			DataBind(dataset, "Percentile", "History");
		}

		/// <summary>
		/// Attaches each series to its table and then starts binding, which raises OnDataBinding to
		/// pad the axis and place the flat lines. Call it after DataBind(DataSet), since it indexes
		/// the series lists that method builds.
		/// </summary>
		public void DataBind(DataSet dataset, string percentileTableName, string historyTableName)
		{
			DataTable dtCpData = dataset.Tables[percentileTableName];

			if(IsCPChart)
			{
				// Series k is bound to table k; both lists were built with one entry per table.
				for (int k = 0; k < _rateSeries.Count; k++)
				{
					_rateSeries[k].Data.DataSource = dataset.Tables[k];
				}

				for (int k = 0; k < _dataSeries.Count; k++)
				{
					_dataSeries[k].Data.DataSource = dataset.Tables[k];
				}
			}
			else
			{
				// Outside CP mode every series reads the first table; ValueColumn picks the subset
				// field within it.
				for (int i = 0; i < ChartSubsets.Count; i++)
				{
					// Only those series assigned dataset are bound
					if (dataset.Tables.Count != 0)
					{
						_rateSeries[i].Data.DataSource = dataset.Tables[0];
						_dataSeries[i].Data.DataSource = dataset.Tables[0];
					}
				}
			}

			// Then call on the base class to bind with this single dataset (time
			// spent on a base method that doesn't iterate isn't wasted)
			base.DataBind();
		}

		#endregion

	
		#region public Properties
		/// <summary>
		/// Overwrites the accumulator, which ParseDataSet can only push upward. A value preset here
		/// to 100, with data that peaks at 50, keeps the Y axis maximum at 100. It has no effect
		/// once DataBind has run.
		/// </summary>
		public double YRangeMax
		{
			set
			{
				_yRangeMax = value;
			}
		}

		public double Y2RangeMax
		{
			set
			{
				_y2RangeMax = value;
			}
		}

		public double YRangeMin
		{
			set
			{
				_yRangeMin = value;
			}
		}

		public double Y2RangeMin
		{
			set
			{
				_y2RangeMin = value;
			}
		}

		/// <summary>
		/// Must be set before DataBind; it decides whether tables are reshaped and how series map
		/// to tables.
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
		public String ChartUnitText
		{
			set
			{
				UnitText.Text = value;
			}
		}

		/// <summary>
		/// Must be set before DataBind. Outside CP mode the entries are read as Y/Y2 pairs; CP mode
		/// needs at least two.
		/// </summary>
		public IList<Subset> ChartSubsets
		{
			get { return _chartSubsets; }
			set { _chartSubsets = value; }
		}

		public string DataColumnName
		{
			get { return _dataColumnName; }
			set { _dataColumnName = value; }
		}

		public string RateColumnName
		{
			get { return _rateColumnName; }
			set { _rateColumnName = value; }
		}

		/// <summary>
		/// Names the timestamp column read by ParseDataSet, GetDateAtIndex and every rate series;
		/// it defaults to "DateTime".
		/// </summary>
		public string DateTimeColumnName
		{
			get { return _dateTimeColumnName; }
			set { _dateTimeColumnName = value; }
		}

		public Color RateLineColor
		{
			get { return _rateLineColor; }
			set { _rateLineColor = value; }
		}

		public IList<double> CustomAnnotationValues
		{
			get { return _customAnnotationValues; }
			set { _customAnnotationValues = value; }
		}

		/// <summary>
		/// Needs one entry per CustomAnnotationValues item, in the same order.
		/// </summary>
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

		public Color DataBarColor
		{
			get { return _dataBarColor; }
			set { _dataBarColor = value; }
		}

		/// <summary>
		/// Must not be null; the constructor starts it as an empty list, and null would throw in
		/// the loops that count it.
		/// </summary>
		public IList<double> PercentileValue
		{
			get { return _percentileValue; }
			set { _percentileValue = value; }
		}

		/// <summary>
		/// The chart line shows only the first space-separated word; PercentileText gets the whole
		/// string.
		/// </summary>
		public string PercentileLineLabel
		{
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
				ChartTitleLeft = value;
			}
		}

		public string Y2AxisLabel
		{
			set
			{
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

		/// <summary>
		/// Stored for the Y axis built in SetupChartLayers and also applied straight to the left
		/// title colour.
		/// </summary>
		public Color YAxisLabelsColor
		{
			set
			{
				_yAxisLabelsColor = value;
				LeftTitleColor = value;
			}
		}

		public Color Y2AxisLabelsColor
		{
			set
			{
				_y2AxisLabelsColor = value;
				RightTitleColor = value;
			}
		}

		/// <summary>
		/// Read once in SetupChartLayers; SPLINE and STEP select their own layers, and any other
		/// value draws plain lines.
		/// </summary>
		public EPlotStyleII RateLayerStyle
		{
			get { return _rateLayerStyle; }
			set { _rateLayerStyle = value; }
		}
		/// <summary>
		/// Compared case-insensitively with "MS" and "%" to choose default maxima; "%" also caps
		/// the axis at 100. Must not be null, because ToUpper is called on it.
		/// </summary>
		public string YUnit
		{
			get { return _yUnit; }
			set { _yUnit = value; }
		}

		public string Y2Unit
		{
			get { return _y2Unit; }
			set { _y2Unit = value; }
		}
		#endregion
	}
}
