// Stand-in for the chart library class AxisAppearance (third-party chart library, not available).
using System.Drawing;
using Infragistics.UltraChart.Core.Layers;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// One axis: line, range, tick marks, grid lines and labels.
	/// </summary>
	public class AxisAppearance : ChartAppearance
	{
		private readonly AxisLabelAppearance _labels = new AxisLabelAppearance();
		private readonly GridLinesAppearance _majorGridLines = new GridLinesAppearance(true);
		private readonly GridLinesAppearance _minorGridLines = new GridLinesAppearance(false);
		private readonly ScrollScaleAppearance _scrollScale = new ScrollScaleAppearance();
		private readonly AxisMarginsAppearance _margin = new AxisMarginsAppearance();

		/// <summary>Which axis this is; public as in the library, where layers set it directly.</summary>
		public AxisNumber axisNumber;

		public AxisAppearance() : this(AxisNumber.X_Axis)
		{
		}

		public AxisAppearance(AxisNumber number)
		{
			axisNumber = number;
			Visible = true;
			Extent = 40;
			LineThickness = 1;
			LineColor = Color.Gray;
			TickmarkStyle = AxisTickStyle.Smart;
			TickmarkPercentage = 10;
		}

		public bool Visible { get; set; }
		/// <summary>Room, in pixels, taken by the axis and its labels at its side of the chart.</summary>
		public int Extent { get; set; }
		public int LineThickness { get; set; }
		public Color LineColor { get; set; }
		public AxisDataType DataType { get; set; }
		public SetLabelAxisType SetLabelAxisType { get; set; }
		public AxisRangeType RangeType { get; set; }
		public double RangeMin { get; set; }
		public double RangeMax { get; set; }
		public AxisTickStyle TickmarkStyle { get; set; }
		public double TickmarkInterval { get; set; }
		public AxisIntervalType TickmarkIntervalType { get; set; }
		public double TickmarkPercentage { get; set; }

		public AxisLabelAppearance Labels { get { return _labels; } }
		public GridLinesAppearance MajorGridLines { get { return _majorGridLines; } }
		public GridLinesAppearance MinorGridLines { get { return _minorGridLines; } }
		public ScrollScaleAppearance ScrollScale { get { return _scrollScale; } }
		public AxisMarginsAppearance Margin { get { return _margin; } }
	}
}
