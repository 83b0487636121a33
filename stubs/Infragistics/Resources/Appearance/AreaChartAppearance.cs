// Stand-in for the chart library class AreaChartAppearance (third-party chart library, not available).
using System.Collections.ObjectModel;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Settings of area charts.
	/// </summary>
	public class AreaChartAppearance : ChartTypeAppearance
	{
		private readonly Collection<ChartTextAppearance> _chartText = new Collection<ChartTextAppearance>();

		public AreaChartAppearance() : this(null)
		{
		}

		public AreaChartAppearance(IChartComponent component) : base(component)
		{
		}

		public bool MidPointAnchors { get; set; }
		public NullHandling NullHandling { get; set; }
		public bool TreatDateTimeAsString { get; set; }

		public Collection<ChartTextAppearance> ChartText
		{
			get { return _chartText; }
		}
	}
}
