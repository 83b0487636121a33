// Stand-in for the chart library class BoxChartAppearance (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Settings of box charts.
	/// </summary>
	public class BoxChartAppearance : ChartTypeAppearance
	{
		public BoxChartAppearance() : this(null)
		{
		}

		public BoxChartAppearance(IChartComponent component) : base(component)
		{
			BoxWidthFactor = 0.5;
		}

		/// <summary>Width of a box as a share of the room of its point.</summary>
		public double BoxWidthFactor { get; set; }
	}
}
