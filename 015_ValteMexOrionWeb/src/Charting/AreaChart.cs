/*
 * Renders an Infragistics composite area chart as a PNG held in memory and served through a chart
 * image pipe page. The constructor sets defaults, applies the ChartInfo through the base class and
 * configures the chart control. ChartSubsets must be set before DataBind, which reads it. DataBind
 * first adds a double-typed computed column and a time series for each subset column not already
 * typed double. It then builds the axes, the area layer and the legend in SetupChartLayers, and
 * finally binds every series to the first table of the dataset.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.WebControls;
using System.Drawing;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.UltraChart.Core.Layers;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Data.Series;
using System.Drawing.Imaging;
using System.Collections;
using ValteMex.NPM.Common.Models;

namespace ValteMex.Orion.Web.Charting
{
	public class AreaChart : ChartBase
	{
		// Const and Private Data Members
		private const int MAXLEGENDITEMSCOUNT = 30;

		private IList<double> _percentileValue;
		private double _rangeMin = Double.MaxValue;
		private double _rangeMax = Double.MinValue;
		private IList<double> _customAnnotationValues;
		private IList<string> _customAnnotationTexts;

		/// <summary>
		/// Sum of every subset's RangeMax, used as the top of the Y axis; for example, subsets with
		/// 40 and 60 give 100. An empty list gives 0, and a null ChartSubsets throws at the loop.
		/// </summary>
		public double MaxValue
		{
			get
			{
				double ret = 0;
				foreach (Subset subset in ChartSubsets)
				{
					ret += subset.RangeMax;
				}
				return ret;
			}
		}
		private IList<Subset> _chartSubsets;
		protected List<NumericTimeSeries> _percentileSeries;
		protected IList<NumericTimeSeries> _customAnnotationsSeries;

		/// <summary>
		/// Filled by ConvertDataToNumericColumns with one entry per converted column, then read by
		/// the layer, legend sizing and binding steps.
		/// </summary>
		protected IList<NumericTimeSeries> _dataSeries;
		protected List<NumericSeries> _dataBarSeries;

		protected EPlotStyle _chartType;
		protected List<string> _labels;
		protected bool _isCPChart = false;

		protected AxisItem _numericXAxis;
		protected AxisItem _columnChartXAxis;
		protected AxisItem _commonYAxis;

		private string _dateTimeColumnName;
		private string _percentileLineLabel;
		private string _unit;

		private Color _percentileLineColor;
		private Color _lineColor;
		private Color _yAxisLabelsColor;

		private ChartAxisType _axisType;

		CustomPollerAssignment _customPollerAssignment;

		// Ctor.
		public AreaChart(ChartInfo chartInfo)
		{
			_percentileSeries = new List<NumericTimeSeries>();
			_customAnnotationsSeries = new List<NumericTimeSeries>();
			_dataSeries = new List<NumericTimeSeries>();

			_customAnnotationValues = new List<double>();
			_customAnnotationTexts = new List<string>();

			_percentileLineColor = Color.DarkGray;
			PercentileValue = new List<double>();
			_unit = string.Empty;
			_dateTimeColumnName = "DateTime";
			_percentileLineLabel = string.Empty;
			_lineColor = Color.Blue;
			_yAxisLabelsColor = Color.DimGray;
			AxisType = ChartAxisType.Percent;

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
		}

		////Setup Chart's Initial State
		private void SetupChart()
		{
			// Chart basics
			_chart.Height = ChartHeight;
			_chart.Width = ChartWidth;

			// A composite chart is needed because SetupChartLayers adds its own chart area, layers
			// and legend to CompositeChart.
			_chart.ChartType = Infragistics.UltraChart.Shared.Styles.ChartType.CompositeChart;
			_chart.Border.Thickness = 0;
			_chart.BackColor = Color.White;
			_chart.EmptyChartText = string.Empty;

			_chart.ColorModel.CustomPalette = LayerColors;
			_chart.ColorModel.ModelStyle = ColorModels.CustomLinear;
			_chart.Tooltips.Display = TooltipDisplay.MouseMove;
			_chart.Data.ZeroAligned = true;
			// Creates the label table only when it is absent, so entries already present are kept.
			if (_chart.LabelHash == null)
			{
				_chart.LabelHash = new Hashtable();
			}

			GradientEffect ge = new GradientEffect();
			ge.Coloring = GradientColoringStyle.Darken;
			_chart.Effects.Effects.Add(ge);

			// The rendered PNG is held in memory and fetched through the image pipe page set
			// below.
			_chart.DeploymentScenario.Scenario = ImageDeploymentScenario.MemoryCache;
			_chart.DeploymentScenario.ImageType = ImageFormat.Png;

			_chart.ImagePipePageName = "/Orion/Controls/ChartImagePipe.aspx";
		}

		/// <summary>
		/// Builds one chart area with a numeric X axis and a Y axis from 0 to MaxValue, adds the
		/// area layer, and sizes a legend to the series count. It needs _dataSeries filled first,
		/// because the layer takes only the series present at that moment. Each call adds another
		/// area, layer and legend.
		/// </summary>
		public void SetupChartLayers()
		{
			// Setup the x axis and y axis.
			AxisItem yAxis = CreateYAxis(AxisNumber.Y_Axis, Unit, 0, (MaxValue > 0) ? MaxValue : 100, _yAxisLabelsColor);
			// When MaxValue is 0 or negative, for instance with no subsets, the axis falls back to
			// a range of 0 to 100.
			AxisItem xAxis = CreateStandardXAxis(AxisDataType.Numeric);

			// Specify the chart area to use.
			ChartArea chartArea = CreateChartArea();
			chartArea.Axes.Add(xAxis);
			chartArea.Axes.Add(yAxis);
			_chart.CompositeChart.ChartAreas.Add(chartArea);

			// Add the appropriate chart layers in the composite chart
			CreateAreaChartLayer(xAxis, yAxis, chartArea);

			// Add a third layer for a custom legend display.
			AxisItem customLegendItem = new AxisItem();
			// An extra Y2 axis with no series reserves vertical room for the legend through its
			// Extent.
			customLegendItem.axisNumber = AxisNumber.Y2_Axis;
			customLegendItem.Visible = true;
			customLegendItem.LineThickness = 1;
			customLegendItem.LineColor = SWIChartColorManager.awsLIGHTGRAY;
			chartArea.Axes.Add(customLegendItem);

			// Create the legend.
			CompositeLegend compositelegend = new CompositeLegend();
			compositelegend.Border.Thickness = 0;

			int serieCount;
			// At most MAXLEGENDITEMSCOUNT rows are sized for, so with 45 series the space is still
			// for 30 rows.
			if (_dataSeries.Count > MAXLEGENDITEMSCOUNT) serieCount = MAXLEGENDITEMSCOUNT; else serieCount = _dataSeries.Count;

			if (serieCount > 1)
			{
				// Each legend row takes 14 pixels: 3 series add 42 to the chart height and make
				// the legend 42 high.
				_chart.Height = new Unit(ChartHeight + serieCount * 14);
				customLegendItem.Extent = serieCount * 14;

				compositelegend.Bounds = new Rectangle(new Point(10, TitlesExtent), new Size(ChartWidth, serieCount * 14));
			}
			else
			{
				// Zero or one series still gets one 14-pixel row.
				compositelegend.Bounds = new Rectangle(new Point(10, TitlesExtent), new Size(ChartWidth, 14));
				customLegendItem.Extent = 14;
			}

			// The reserved space also covers the titles but is clamped at 500: 30 rows give 420,
			// and with a TitlesExtent of 100 the sum of 520 is cut to 500.
			if (customLegendItem.Extent + TitlesExtent <= 500)
				customLegendItem.Extent += TitlesExtent;
			else
				customLegendItem.Extent = 500;

			// The legend lists every layer in the composite chart, which after a single call is
			// the one area layer.
			foreach (ChartLayerAppearance layer in _chart.CompositeChart.ChartLayers)
				compositelegend.ChartLayers.Add(layer);

			_chart.CompositeChart.Legends.Add(compositelegend);
		}

		private void ConvertDataToNumericColumns(DataSet dataset)
		{
			// Shared across all tables so that successive series take successive palette colors,
			// wrapping by modulo; with five colors the sixth series reuses the first.
			int colorsIndex = 0;
			for (int i = 0; i < dataset.Tables.Count; i++)
			{
				DataTable table = dataset.Tables[i];
				foreach (Subset series in ChartSubsets)
				{
					// Only columns not typed double are converted and turned into series. A table
					// without the Field column makes the lookup return null, and the DataType
					// access then throws.
					if (table.Columns[series.Field].DataType != typeof(double))
					{
						string origName = series.Field;
						string newName = "NEW" + origName;

						// The source column is renamed so the computed column's expression can
						// read it; for a field In Bps the source becomes NEWIn Bps.
						table.Columns[origName].ColumnName = newName;
						// The new column's name keeps the square brackets, with any ] escaped as
						// \]. Its expression converts the renamed column, e.g. Convert([NEWIn
						// Bps], 'System.Double'), and ValueColumn below uses the same bracketed
						// name.
						table.Columns.Add(string.Format("[{0}]", origName.Replace("]", @"\]")), typeof(double), string.Format("Convert([{0}], 'System.Double')", newName.Replace("]", @"\]")));

						NumericTimeSeries ts = new NumericTimeSeries();
						// Label and time values both come from the DateTimeColumnName column,
						// which must exist in the bound table.
						ts.Data.LabelColumn = _dateTimeColumnName;
						ts.Data.TimeValueColumn = _dateTimeColumnName;
						ts.Data.ValueColumn = string.Format("[{0}]", origName.Replace("]", @"\]"));
						ts.Label = series.Field;

						PaintElement pe = new PaintElement(LayerColors[colorsIndex % LayerColors.Length]);
						ts.PEs.Add(pe);
						colorsIndex++;

						_dataSeries.Add(ts);
					}
				}
			}
		}

		private AxisItem CreateStandardXAxis(AxisDataType dataType)
		{
			AxisItem xAxis = new AxisItem();
			xAxis.axisNumber = AxisNumber.X_Axis;
			xAxis.DataType = dataType;
			xAxis.MajorGridLines.Visible = false;
			xAxis.Labels.SeriesLabels.Visible = false;
			xAxis.Labels.Visible = false;
			xAxis.SetLabelAxisType = Infragistics.UltraChart.Core.Layers.SetLabelAxisType.GroupBySeries;
			xAxis.TickmarkStyle = AxisTickStyle.Smart;
			xAxis.TickmarkPercentage = 20.0;
			xAxis.Extent = BottomExtent;
			xAxis.LineThickness = 1;
			return xAxis;
		}

		/// <summary>
		/// Puts every converted series into one area layer bound to the given axes and area.
		/// </summary>
		private void CreateAreaChartLayer(AxisItem xAxis, AxisItem yAxis, ChartArea chartArea)
		{
			ChartLayerAppearance layer = new ChartLayerAppearance();
			foreach (NumericTimeSeries serie in _dataSeries)
			{
				layer.Series.Add(serie);
			}
			layer.ChartType = ChartType.AreaChart;
			layer.AxisX = xAxis;
			layer.AxisY = yAxis;
			layer.ChartArea = chartArea;
			_chart.CompositeChart.ChartLayers.Add(layer);
		}

		/// <summary>
		/// Order matters: the columns and series must exist before SetupChartLayers copies
		/// _dataSeries into the layer, and binding comes last. Every series binds to Tables[0].
		/// </summary>
		public override void DataBind(DataSet dataset)
		{
			ConvertDataToNumericColumns(dataset);
			SetupChartLayers();

			//setup the data source for the series
			foreach (NumericTimeSeries serie in _dataSeries)
			{
				serie.Data.DataSource = dataset.Tables[0];
				serie.DataBind();
			}
			base.DataBind();
		}

		public double RangeMax
		{
			set { _rangeMax = value; }
		}

		public double RangeMin
		{
			set { _rangeMin = value; }
		}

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
			set { _customAnnotationValues = value; }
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
			set { _percentileValue = value; }
		}

		public string PercentileLineLabel
		{
			get { return _percentileLineLabel; }
			set { _percentileLineLabel = value; }
		}

		public string Title
		{
			set { ChartTitle.Text = value; }
		}

		public string Subtitle
		{
			set { ChartSubTitle.Text = value; }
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

		public Color YAxisLabelsColor
		{
			// SetupChartLayers reads this color, so it must be set before DataBind to reach the
			// axis labels; it also colors the left title.
			set { _yAxisLabelsColor = value; LeftTitleColor = value; }
		}

		public string Unit
		{
			get { return _unit; }
			set { _unit = value; }
		}
	}
}
