/*
 * Names four pie forms: pie, doughnut, concentric doughnut and concentric pie.
 */
namespace Infragistics.UltraChart.Core.Layers
{
	internal enum PieType
	{
		Pie,
		Doughnut,
		ConcentricDoughnut,
		ConcentricPie
	}
}
