/*
 * Names three label axis kinds: grouped by series, continuous data and date data.
 */
namespace Infragistics.UltraChart.Core.Layers
{
	public enum SetLabelAxisType
	{
		GroupBySeries,
		ContinuousData,
		DateData
	}
}
