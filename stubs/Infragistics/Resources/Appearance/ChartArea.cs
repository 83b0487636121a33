// Stand-in for the chart library class ChartArea (third-party chart library, not available).
using System.Collections.ObjectModel;
using System.Drawing;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// A plot area of a composite chart and its axes; empty bounds mean the whole chart.
	/// </summary>
	public class ChartArea : ChartAppearance
	{
		private readonly Collection<AxisItem> _axes = new Collection<AxisItem>();

		public ChartArea()
		{
			Visible = true;
		}

		public Collection<AxisItem> Axes
		{
			get { return _axes; }
		}

		public bool Visible { get; set; }
		public Rectangle Bounds { get; set; }
	}
}
