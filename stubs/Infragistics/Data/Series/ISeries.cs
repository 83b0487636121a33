// Stand-in for the chart library interface ISeries (third-party chart library, not available).
using Infragistics.UltraChart.Resources.Appearance;

namespace Infragistics.UltraChart.Data.Series
{
	/// <summary>
	/// A series of points drawn by a chart layer.
	/// </summary>
	public interface ISeries
	{
		string Key { get; set; }
		string Label { get; set; }
		bool Visible { get; set; }
		PaintElementCollection PEs { get; }
		IProvideDataPoints ProvidePoints();
	}
}
