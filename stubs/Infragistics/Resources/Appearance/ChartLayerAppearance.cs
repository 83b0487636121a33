// Stand-in for the chart library class ChartLayerAppearance (third-party chart library, not available).
using Infragistics.UltraChart.Data.Series;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// A layer of a composite chart: series of one chart type drawn on an area against two axes.
	/// </summary>
	public class ChartLayerAppearance : ChartAppearance
	{
		private readonly SeriesCollection _series = new SeriesCollection();
		private ChartType _chartType;
		private ChartTypeAppearance _chartTypeAppearance;

		public ChartLayerAppearance()
		{
			Visible = true;
		}

		public bool Visible { get; set; }
		public ChartArea ChartArea { get; set; }
		public AxisItem AxisX { get; set; }
		public AxisItem AxisY { get; set; }
		public LegendItemType LegendItem { get; set; }

		public SeriesCollection Series
		{
			get { return _series; }
		}

		/// <summary>Setting the type also makes the settings object of that type.</summary>
		public ChartType ChartType
		{
			get { return _chartType; }
			set
			{
				_chartType = value;
				_chartTypeAppearance = CreateAppearance(value);
			}
		}

		public ChartTypeAppearance ChartTypeAppearance
		{
			get
			{
				if (_chartTypeAppearance == null)
					_chartTypeAppearance = CreateAppearance(_chartType);
				return _chartTypeAppearance;
			}
		}

		private static ChartTypeAppearance CreateAppearance(ChartType type)
		{
			switch (type)
			{
				case ChartType.LineChart:
				case ChartType.StepChart:
				case ChartType.ScatterLineChart:
				case ChartType.StackLineChart:
					return new LineChartAppearance();
				case ChartType.SplineChart:
					return new SplineChartAppearance();
				case ChartType.AreaChart:
				case ChartType.StackAreaChart:
					return new AreaChartAppearance();
				case ChartType.SplineAreaChart:
				case ChartType.StackSplineAreaChart:
					return new SplineAreaChartAppearance();
				case ChartType.PieChart:
				case ChartType.PieChart3D:
					return new PieChartAppearance();
				case ChartType.BoxChart:
					return new BoxChartAppearance();
				case ChartType.ColumnChart:
				case ChartType.StackColumnChart:
					return new ColumnChartAppearance();
				default:
					return new ChartTypeAppearance();
			}
		}
	}
}
