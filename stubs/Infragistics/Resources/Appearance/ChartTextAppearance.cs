// Stand-in for the chart library class ChartTextAppearance (third-party chart library, not available).
using System.Drawing;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Text drawn at the data points of a row and column (-2 for every row or column).
	/// </summary>
	public class ChartTextAppearance : ChartAppearance
	{
		public ChartTextAppearance()
		{
			Row = -2;
			Column = -2;
			ItemFormatString = "<DATA_VALUE:00.##>";
			FontColor = Color.Black;
			HorizontalAlign = StringAlignment.Center;
			VerticalAlign = StringAlignment.Far;
		}

		public int Row { get; set; }
		public int Column { get; set; }
		public bool Visible { get; set; }
		public string ItemFormatString { get; set; }
		public Font ChartTextFont { get; set; }
		public Color FontColor { get; set; }
		public StringAlignment HorizontalAlign { get; set; }
		public StringAlignment VerticalAlign { get; set; }
	}
}
