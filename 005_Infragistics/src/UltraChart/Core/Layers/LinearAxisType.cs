/*
 * Chooses between numeric values and row or column item labels along an axis.
 */
namespace Infragistics.UltraChart.Core.Layers
{
	public enum LinearAxisType
	{
		NumericData,
		ItemRowLabeling,
		ItemColumnLabeling
	}
}
