/*
 * Declares internal delegates: one returns a chart type, one handles chart-type-change events.
 */
namespace Infragistics.WebUI.UltraWebChart
{
	
	internal delegate Infragistics.UltraChart.Shared.Styles.ChartType ChartTypeAccessor();
	internal delegate void ChartTypeChangedEventHandler( object sender, System.EventArgs e );

}
