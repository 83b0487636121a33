// Stand-in for the chart library class TitleAppearance (third-party chart library, not available).
using System.Drawing;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// A title at one side of a chart.
	/// </summary>
	public class TitleAppearance : ChartAppearance
	{
		private TextOrientation _orientation;
		private TitleLocation _location;
		private bool _defaultOrientation = true;

		public TitleAppearance(IChartComponent component, TitleLocation location, TextOrientation orientation) : base(component)
		{
			_location = location;
			_orientation = orientation;
			Text = string.Empty;
			Visible = true;
			FontColor = Color.Black;
			HorizontalAlign = StringAlignment.Near;
		}

		public string Text { get; set; }
		public bool Visible { get; set; }
		public Font Font { get; set; }
		public Color FontColor { get; set; }
		public StringAlignment HorizontalAlign { get; set; }

		public TitleLocation Location
		{
			get { return _location; }
		}

		/// <summary>True until an orientation is set explicitly.</summary>
		public bool DefaultOrientation
		{
			get { return _defaultOrientation; }
		}

		public TextOrientation Orientation
		{
			get { return _orientation; }
			set
			{
				_orientation = value;
				_defaultOrientation = false;
			}
		}

		public void SetTitleLocation(TitleLocation location)
		{
			_location = location;
		}
	}
}
