// Stand-in for the chart library delegate ChartDataInvalidEventHandler (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Events
{
	/// <summary>Handles the InvalidDataReceived event.</summary>
	public delegate void ChartDataInvalidEventHandler(object sender, ChartDataInvalidEventArgs e);
}
