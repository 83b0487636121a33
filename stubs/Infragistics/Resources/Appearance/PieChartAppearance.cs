// Stand-in for the chart library class PieChartAppearance (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Settings of pie charts.
	/// </summary>
	public class PieChartAppearance : ChartTypeAppearance
	{
		private readonly PieLabelAppearance _labels = new PieLabelAppearance();

		public PieChartAppearance() : this(null)
		{
		}

		public PieChartAppearance(IChartComponent component) : base(component)
		{
			RadiusFactor = 90;
			PieThickness = 20;
			OthersCategoryText = "Others";
			OthersCategoryPercent = 3;
		}

		/// <summary>Radius as a percentage of the room available.</summary>
		public int RadiusFactor { get; set; }
		public int PieThickness { get; set; }
		/// <summary>Slices below this percentage are drawn together as one slice.</summary>
		public double OthersCategoryPercent { get; set; }
		public string OthersCategoryText { get; set; }

		public PieLabelAppearance Labels
		{
			get { return _labels; }
		}
	}
}
