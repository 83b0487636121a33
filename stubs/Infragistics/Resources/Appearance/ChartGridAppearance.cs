// Stand-in for the chart library class ChartGridAppearance (third-party chart library, not available).
using System.Drawing;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// The axes of a (non-composite) chart.
	/// </summary>
	public class ChartGridAppearance : ChartAppearance
	{
		private AxisAppearance _x, _y, _x2, _y2, _z, _z2;

		public ChartGridAppearance(IChartComponent component) : base(component)
		{
			Reset();
		}

		public AxisAppearance X { get { return _x; } }
		public AxisAppearance Y { get { return _y; } }
		public AxisAppearance X2 { get { return _x2; } }
		public AxisAppearance Y2 { get { return _y2; } }
		public AxisAppearance Z { get { return _z; } }
		public AxisAppearance Z2 { get { return _z2; } }
		public Color BackColor { get; set; }

		public override void Reset()
		{
			base.Reset();
			_x = new AxisAppearance(AxisNumber.X_Axis);
			_y = new AxisAppearance(AxisNumber.Y_Axis);
			_x2 = new AxisAppearance(AxisNumber.X2_Axis);
			_y2 = new AxisAppearance(AxisNumber.Y2_Axis);
			// The Z and Z2 axes get the X and X2 axis numbers in this stub, unlike the chart
			// library, where they carry Z_Axis and Z2_Axis.
			_z = new AxisAppearance(AxisNumber.X_Axis);
			_z2 = new AxisAppearance(AxisNumber.X2_Axis);
			_x2.Visible = _y2.Visible = _z.Visible = _z2.Visible = false;
			BackColor = Color.Empty;
		}
	}
}
