// Stand-in for the chart library class CompositeChartAppearance (third-party chart library, not available).
using System.Collections.ObjectModel;
using Infragistics.UltraChart.Data.Series;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// A composite chart: its areas, layers, legends and the series the layers draw.
	/// </summary>
	public class CompositeChartAppearance : ChartTypeAppearance
	{
		private readonly Collection<ChartArea> _chartAreas = new Collection<ChartArea>();
		private readonly Collection<ChartLayerAppearance> _chartLayers = new Collection<ChartLayerAppearance>();
		private readonly Collection<CompositeLegend> _legends = new Collection<CompositeLegend>();
		private readonly SeriesCollection _series = new SeriesCollection();

		public CompositeChartAppearance() : this(null)
		{
		}

		public CompositeChartAppearance(IChartComponent component) : base(component)
		{
		}

		public Collection<ChartArea> ChartAreas { get { return _chartAreas; } }
		public Collection<ChartLayerAppearance> ChartLayers { get { return _chartLayers; } }
		public Collection<CompositeLegend> Legends { get { return _legends; } }
		public SeriesCollection Series { get { return _series; } }

		public override void Reset()
		{
			base.Reset();
			_chartAreas.Clear();
			_chartLayers.Clear();
			_legends.Clear();
			_series.Clear();
		}
	}
}
