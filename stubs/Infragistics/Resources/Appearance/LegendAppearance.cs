// Stand-in for the chart library class LegendAppearance (third-party chart library, not available).
using System.Drawing;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// The legend of a (non-composite) chart.
	/// </summary>
	public class LegendAppearance : ChartAppearance
	{
		private readonly Margins _margins = new Margins();

		public LegendAppearance(IChartComponent component) : base(component)
		{
			Location = LegendLocation.Right;
			SpanPercentage = 25;
			BorderThickness = 1;
			BorderColor = Color.Navy;
			BackgroundColor = Color.FloralWhite;
			FontColor = Color.Black;
		}

		public bool Visible { get; set; }
		public LegendLocation Location { get; set; }
		/// <summary>Share of the chart, in percent, the legend takes.</summary>
		public int SpanPercentage { get; set; }
		public int BorderThickness { get; set; }
		public Color BorderColor { get; set; }
		public Color BackgroundColor { get; set; }
		public Font Font { get; set; }
		public Color FontColor { get; set; }

		public Margins Margins
		{
			get { return _margins; }
		}
	}
}
