// Stand-in for the chart library class PieLabelAppearance (third-party chart library, not available).
using System.Drawing;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Labels drawn beside pie slices; the format takes &lt;ITEM_LABEL&gt;, &lt;DATA_VALUE&gt;, &lt;PERCENT_VALUE&gt; and LabelHash tokens.
	/// </summary>
	public class PieLabelAppearance : ChartAppearance
	{
		public PieLabelAppearance()
		{
			Visible = true;
			FormatString = "<ITEM_LABEL>";
			FontColor = Color.Black;
		}

		public bool Visible { get; set; }
		public string FormatString { get; set; }
		public Font Font { get; set; }
		public Color FontColor { get; set; }
	}
}
