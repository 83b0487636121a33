// Stand-in for the chart library class ChartTypeAppearance (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Settings of one kind of chart. Kinds without settings of their own use this class as it is.
	/// </summary>
	public class ChartTypeAppearance : ChartAppearance
	{
		public ChartTypeAppearance()
		{
		}

		public ChartTypeAppearance(IChartComponent component) : base(component)
		{
		}

		/// <summary>
		/// Shows chart settings as an expandable set of properties in a designer.
		/// </summary>
		public class ChartTypeAppearanceConverter : System.ComponentModel.ExpandableObjectConverter
		{
		}
	}
}
