// Stand-in for the chart library enum RulerGenre (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>Kind of values a ruler maps.</summary>
	public enum RulerGenre
	{
		Continuous,
		Discrete
	}
}
