/*
 * Lets a chart legend control give its initializer as a string.
 */
namespace ValteMex.Orion.Web.Charting.v2
{
	public interface IChartLegendControl
	{
		string LegendInitializer { get; }
	}
}
