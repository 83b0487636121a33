// Stand-in for the chart library base class Annotation (third-party chart library, not available).
namespace Infragistics.UltraChart.Core.Annotations
{
	/// <summary>
	/// A note placed on a chart.
	/// </summary>
	public abstract class Annotation
	{
	}
}
