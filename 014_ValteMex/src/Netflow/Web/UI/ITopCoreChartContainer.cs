/*
 * Declares the chart and message controls of a chart container, plus its owning resource.
 */
using System.Web.UI;

namespace ValteMex.Netflow.Web.UI
{
	public interface ITopCoreChartContainer
	{
		TopResourceCoreChartBase OwnerResource { get; set; }
		Control ChartContainer { get; }
		Control MessageContainer { get; }
	}
}
