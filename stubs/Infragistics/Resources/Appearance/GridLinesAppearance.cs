// Stand-in for the chart library class GridLinesAppearance (third-party chart library, not available).
using System.Drawing;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Grid lines drawn across the plot at the ticks of an axis.
	/// </summary>
	public class GridLinesAppearance : ChartAppearance
	{
		public GridLinesAppearance(bool visible)
		{
			Visible = visible;
			Color = Color.Gainsboro;
			Thickness = 1;
		}

		public bool Visible { get; set; }
		public Color Color { get; set; }
		public int Thickness { get; set; }
	}
}
