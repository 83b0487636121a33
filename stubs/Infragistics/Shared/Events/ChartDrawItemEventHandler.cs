// Stand-in for the chart library delegate ChartDrawItemEventHandler (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Events
{
	/// <summary>Handles the ChartDrawItem event.</summary>
	public delegate void ChartDrawItemEventHandler(object sender, ChartDrawItemEventArgs e);
}
