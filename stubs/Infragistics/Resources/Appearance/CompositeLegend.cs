// Stand-in for the chart library class CompositeLegend (third-party chart library, not available).
using System.Collections.ObjectModel;
using System.Drawing;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// A legend of a composite chart, listing the series of its layers inside its bounds.
	/// </summary>
	public class CompositeLegend : ChartAppearance
	{
		private readonly Collection<ChartLayerAppearance> _chartLayers = new Collection<ChartLayerAppearance>();
		private readonly BorderAppearance _border = new BorderAppearance();

		public CompositeLegend()
		{
			Visible = true;
			FontColor = Color.Black;
		}

		public bool Visible { get; set; }
		public Rectangle Bounds { get; set; }
		public Font Font { get; set; }
		public Color FontColor { get; set; }

		public BorderAppearance Border
		{
			get { return _border; }
		}

		public Collection<ChartLayerAppearance> ChartLayers
		{
			get { return _chartLayers; }
		}
	}
}
