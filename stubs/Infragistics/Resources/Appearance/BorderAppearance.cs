// Stand-in for the chart library class BorderAppearance (third-party chart library, not available).
using System.Drawing;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// The border around a chart or a legend.
	/// </summary>
	public class BorderAppearance : ChartAppearance
	{
		public BorderAppearance()
		{
			Thickness = 1;
			Color = Color.Black;
		}

		public int Thickness { get; set; }
		public Color Color { get; set; }
	}
}
