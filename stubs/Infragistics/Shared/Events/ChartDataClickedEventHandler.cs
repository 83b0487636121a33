// Stand-in for the chart library delegate ChartDataClickedEventHandler (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Events
{
	/// <summary>Handles clicks on data points.</summary>
	public delegate void ChartDataClickedEventHandler(object sender, ChartDataEventArgs e);
}
