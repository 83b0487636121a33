// Stand-in for the chart library class SplineAreaChartAppearance (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Settings of spline area charts.
	/// </summary>
	public class SplineAreaChartAppearance : AreaChartAppearance
	{
		public SplineAreaChartAppearance() : this(null)
		{
		}

		public SplineAreaChartAppearance(IChartComponent component) : base(component)
		{
			SplineTension = 0.5f;
		}

		public float SplineTension { get; set; }
	}
}
