// Stand-in for the chart library label settings base class (third-party chart library, not available).
using System.Drawing;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Font, colour, alignment and direction of axis labels.
	/// </summary>
	public abstract class AxisLabelBase : ChartAppearance
	{
		protected AxisLabelBase()
		{
			Visible = true;
			FontColor = Color.Black;
			HorizontalAlign = StringAlignment.Near;
			VerticalAlign = StringAlignment.Center;
		}

		public bool Visible { get; set; }
		public Font Font { get; set; }
		public Color FontColor { get; set; }
		public StringAlignment HorizontalAlign { get; set; }
		public StringAlignment VerticalAlign { get; set; }
		public TextOrientation Orientation { get; set; }
	}
}
