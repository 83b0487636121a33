// Stand-in for the chart library enum RenderingType (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>Output a web chart is rendered to.</summary>
	public enum RenderingType
	{
		Image,
		Svg,
		Flash
	}
}
