// Stand-in for the chart library class SplineChartAppearance (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Settings of spline charts: a line chart drawn through a curve.
	/// </summary>
	public class SplineChartAppearance : LineChartAppearance
	{
		public SplineChartAppearance() : this(null)
		{
		}

		public SplineChartAppearance(IChartComponent component) : base(component)
		{
			SplineTension = 0.5f;
		}

		public float SplineTension { get; set; }
	}
}
