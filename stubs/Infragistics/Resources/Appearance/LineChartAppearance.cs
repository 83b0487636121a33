// Stand-in for the chart library class LineChartAppearance (third-party chart library, not available).
using System.Collections.ObjectModel;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Settings of line charts: pen, point markers, gaps and text drawn at data points.
	/// </summary>
	public class LineChartAppearance : ChartTypeAppearance
	{
		private readonly Collection<ChartTextAppearance> _chartText = new Collection<ChartTextAppearance>();

		public LineChartAppearance() : this(null)
		{
		}

		public LineChartAppearance(IChartComponent component) : base(component)
		{
			Thickness = 2;
			MidPointAnchors = true;
		}

		public int Thickness { get; set; }
		public LineDrawStyle DrawStyle { get; set; }
		public LineCapStyle StartStyle { get; set; }
		public LineCapStyle EndStyle { get; set; }
		public bool MidPointAnchors { get; set; }
		public NullHandling NullHandling { get; set; }
		public bool TreatDateTimeAsString { get; set; }

		public Collection<ChartTextAppearance> ChartText
		{
			get { return _chartText; }
		}
	}
}
